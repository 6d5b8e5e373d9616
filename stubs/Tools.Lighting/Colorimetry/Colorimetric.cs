// Stand-in for internals of the maker's Tools.Lighting library (not in the repo): CIE 1960 UCS,
// the Planckian and daylight radiators, correlated colour temperature and the spectrum locus, all
// computed from the CIE data in colord-data (see StandardData.cs).
// CCT: the temperature whose Planckian radiator (c2 = 1.4388e-2 m·K, CIE 15) lies nearest in the
// CIE 1960 (u, v) diagram, found by direct minimisation over the reciprocal temperature (the
// definition that Robertson's table approximates). Duv: that distance, positive above the locus.
using System;

namespace Tools.Lighting.Colorimetry
{
    internal static class Colorimetric
    {
        internal const double C2 = 1.4388e-2;

        internal static void UV1960(double X, double Y, double Z, out double u, out double v)
        {
            double d = X + 15 * Y + 3 * Z;
            u = 4 * X / d;
            v = 6 * Y / d;
        }

        /// <summary>Relative spectral radiance of a Planckian radiator at wl (nm).</summary>
        internal static double Planck(double wlNm, double T)
        {
            double l = wlNm * 1e-9;
            return 1.0 / (Math.Pow(l, 5) * (Math.Exp(C2 / (l * T)) - 1.0));
        }

        /// <summary>CIE daylight illuminant of (nominal) temperature T on the S0/S1/S2 grid (CIE 15 formula).</summary>
        internal static double Daylight(double wlNm, double T)
        {
            double xD = T <= 7000
                ? -4.6070e9 / (T * T * T) + 2.9678e6 / (T * T) + 0.09911e3 / T + 0.244063
                : -2.0064e9 / (T * T * T) + 1.9018e6 / (T * T) + 0.24748e3 / T + 0.237040;
            double yD = -3.000 * xD * xD + 2.870 * xD - 0.275;
            double m = 0.0241 + 0.2562 * xD - 0.7341 * yD;
            double m1 = (-1.3515 - 1.7703 * xD + 5.9114 * yD) / m;
            double m2 = (0.0300 - 31.4424 * xD + 30.0717 * yD) / m;
            var d = StandardData.Daylight;
            return SpectralHistogram.Interpolate(d.Wavelength, d.Rows[0], wlNm, InterpolationMethod.Linear)
                + m1 * SpectralHistogram.Interpolate(d.Wavelength, d.Rows[1], wlNm, InterpolationMethod.Linear)
                + m2 * SpectralHistogram.Interpolate(d.Wavelength, d.Rows[2], wlNm, InterpolationMethod.Linear);
        }

        /// <summary>Relative XYZ of spd on the 5 nm CIE 1931 grid.</summary>
        internal static double[] XYZ(Func<double, double> spd)
        {
            var t = StandardData.Cmf1931;
            var r = new double[3];
            for (int i = 0; i < t.Wavelength.Length; i++)
            {
                double s = spd(t.Wavelength[i]);
                for (int c = 0; c < 3; c++) r[c] += s * t.Rows[c][i];
            }
            return r;
        }

        static double PlanckDistance(double u, double v, double T, out double sign)
        {
            var p = XYZ(wl => Planck(wl, T));
            UV1960(p[0], p[1], p[2], out double up, out double vp);
            sign = v >= vp ? 1 : -1;
            return Math.Sqrt((u - up) * (u - up) + (v - vp) * (v - vp));
        }

        /// <summary>
        /// CCT between tMin and tMax (K); NaN when the nearest Planckian point lies at an end of that
        /// range (the CCT is outside it). duv gets the signed distance.
        /// </summary>
        internal static double CCT(double X, double Y, double Z, double tMin, double tMax, out double duv)
        {
            duv = double.NaN;
            if (!(X + 15 * Y + 3 * Z > 0) || !(tMax > tMin) || !(tMin > 0)) return double.NaN;
            UV1960(X, Y, Z, out double u, out double v);
            double mLo = 1e6 / tMax, mHi = 1e6 / tMin;
            const int n = 200;
            int best = 0;
            double bestD = double.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                double d = PlanckDistance(u, v, 1e6 / (mLo + (mHi - mLo) * i / n), out _);
                if (d < bestD) { bestD = d; best = i; }
            }
            double step = (mHi - mLo) / n;
            double a = mLo + Math.Max(0, best - 1) * step, b = mLo + Math.Min(n, best + 1) * step;
            double g = (Math.Sqrt(5) - 1) / 2;
            double c1 = b - g * (b - a), c2 = a + g * (b - a);
            double f1 = PlanckDistance(u, v, 1e6 / c1, out _), f2 = PlanckDistance(u, v, 1e6 / c2, out _);
            while (b - a > 1e-7)
            {
                if (f1 < f2) { b = c2; c2 = c1; f2 = f1; c1 = b - g * (b - a); f1 = PlanckDistance(u, v, 1e6 / c1, out _); }
                else { a = c1; c1 = c2; f1 = f2; c2 = a + g * (b - a); f2 = PlanckDistance(u, v, 1e6 / c2, out _); }
            }
            double m = (a + b) / 2;
            if (m - mLo < 2 * 1e-7 + 1e-9 || mHi - m < 2 * 1e-7 + 1e-9) return double.NaN;
            double dist = PlanckDistance(u, v, 1e6 / m, out double sgn);
            duv = sgn * dist;
            return 1e6 / m;
        }

        internal static double DistanceFromE(double x, double y) => Math.Sqrt((x - 1.0 / 3) * (x - 1.0 / 3) + (y - 1.0 / 3) * (y - 1.0 / 3));

        /// <summary>
        /// Where the ray from the equal-energy point E (1/3, 1/3) through (x, y) meets the boundary
        /// of the CIE 1931 chromaticity diagram (spectrum locus 380-780 nm closed by the purple
        /// line). wavelength gets the locus wavelength (NaN on the purple line), bx/by the point.
        /// </summary>
        internal static void Boundary(double x, double y, out double wavelength, out double bx, out double by)
        {
            var t = StandardData.Cmf1931;
            int i0 = Array.IndexOf(t.Wavelength, 380.0), i1 = Array.IndexOf(t.Wavelength, 780.0);
            int n = i1 - i0 + 1;
            var px = new double[n];
            var py = new double[n];
            for (int i = 0; i < n; i++)
            {
                double s = t.Rows[0][i0 + i] + t.Rows[1][i0 + i] + t.Rows[2][i0 + i];
                px[i] = t.Rows[0][i0 + i] / s;
                py[i] = t.Rows[1][i0 + i] / s;
            }
            const double wx = 1.0 / 3, wy = 1.0 / 3;
            double dx = x - wx, dy = y - wy;
            double bestT = double.MaxValue;
            wavelength = double.NaN;
            bx = by = double.NaN;
            for (int i = 0; i < n; i++)
            {
                int j = i == n - 1 ? 0 : i + 1; // last segment: purple line 780 -> 380
                double ex = px[j] - px[i], ey = py[j] - py[i];
                double den = dx * ey - dy * ex;
                if (Math.Abs(den) < 1e-15) continue;
                double tt = ((px[i] - wx) * ey - (py[i] - wy) * ex) / den;
                double s = ((px[i] - wx) * dy - (py[i] - wy) * dx) / den;
                if (tt <= 0 || s < 0 || s > 1 || tt >= bestT) continue;
                bestT = tt;
                bx = wx + tt * dx;
                by = wy + tt * dy;
                wavelength = j == 0 ? double.NaN : t.Wavelength[i0 + i] + s * (t.Wavelength[i0 + j] - t.Wavelength[i0 + i]);
            }
        }
    }
}
