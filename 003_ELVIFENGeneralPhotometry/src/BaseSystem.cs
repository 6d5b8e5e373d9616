using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Spatial.Euclidean;
using ELVIFEN.Mathnet.Numerics;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Common implementation of a system of planes. A system is fixed by three unit vectors in the
    /// photometric frame (x lateral, y up, z forward): the axis the planes turn about
    /// (AzimuthVector), the direction at azimuth 0 / polar 0 (ZeroPolarVector) and the direction at
    /// azimuth 0 / polar 90 (NinetyPolarVector). A direction is cos(p)·zero + sin(p)·ninety turned
    /// by the azimuth about the axis (right hand rule). Fluxes are sums of I·ΔΩ over the grid.
    /// </summary>
    public abstract class BaseSystem : ISystemOfPlanes
    {
        public abstract string Name { get; }
        public abstract string SimpleName { get; }
        public abstract string PlaneAngleName { get; }
        public abstract string PolarAngleName { get; }
        public abstract CoordinateSystems CoordinateSystem { get; }
        public abstract double AzimuthAngleMinimum { get; }
        public abstract double AzimuthAngleMaximum { get; }
        public abstract double PolarAngleMinimum { get; }
        public abstract double PolarAngleMaximum { get; }
        public abstract Vector<double> AzimuthVector { get; }
        public abstract Vector<double> ZeroPolarVector { get; }
        public abstract Vector<double> NinetyPolarVector { get; }

        public double AzimuthAngleRange => AzimuthAngleMaximum - AzimuthAngleMinimum;
        public double PolarAngleRange => PolarAngleMaximum - PolarAngleMinimum;
        public virtual bool RightHanded => true;
        public bool LeftHanded => !RightHanded;
        /// <summary>Azimuth runs along the x axis of tables and images (A-α, C-γ).</summary>
        public virtual bool AzimuthX => true;
        public virtual bool XInverted => false;
        /// <summary>Table rows run from the last angle to the first (A-α, B-β).</summary>
        public virtual bool YInverted => false;

        public LuminousFluxComputations FluxComputation { get; set; } = LuminousFluxComputations.DINEN13032;

        public override string ToString() => Name;

        #region angles, vectors, quaternions

        public virtual Vector<double> GetVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1)
        {
            double p = polarangle * Conversions.Deg2Rad;
            Vector<double> v = ZeroPolarVector * Math.Cos(p) + NinetyPolarVector * Math.Sin(p);
            return v.Rotate(AzimuthVector.BuildFreeRad(azimuthangle * Conversions.Deg2Rad)) * Math.Pow(r, exponent);
        }

        public virtual Vector3D GetSpatialVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1)
        {
            var v = GetVector(azimuthangle, polarangle, r, exponent);
            return new Vector3D(v[0], v[1], v[2]);
        }

        public virtual Tuple<double, double> GetAngles(Vector<double> v)
        {
            Vector<double> a = AzimuthVector.Normalize(2);
            Vector<double> u = v.Normalize(2);
            // e1: the part of the azimuth-0 plane at right angles to the axis; e2 = a × e1.
            Vector<double> e1 = ZeroPolarVector - a * ZeroPolarVector.DotProduct(a);
            if (e1.L2Norm() < 1e-9) e1 = NinetyPolarVector - a * NinetyPolarVector.DotProduct(a);
            e1 = e1.Normalize(2);
            Vector<double> e2 = a.CrossProduct(e1);
            double ue1 = u.DotProduct(e1), ue2 = u.DotProduct(e2);
            double az = Math.Abs(ue1) < 1e-12 && Math.Abs(ue2) < 1e-12 ? 0 : Math.Atan2(ue2, ue1);
            Vector<double> w = u.Rotate(a.BuildFreeRad(-az));
            double pol = Math.Atan2(w.DotProduct(NinetyPolarVector), w.DotProduct(ZeroPolarVector));
            // Rounded to 9 decimals so that floating residue does not push a grid angle off the grid.
            double azimuth = Math.Round(az / Conversions.Deg2Rad, 9);
            double polar = Math.Round(pol / Conversions.Deg2Rad, 9);
            EnsureRange(ref azimuth, ref polar);
            return new Tuple<double, double>(azimuth, polar);
        }

        /// <summary>
        /// The real part carries the intensity (r^exponent), the imaginary part the unit direction.
        /// </summary>
        public virtual Quaternion GetQuaternion(double azimuthangle, double polarangle, double r = 1, double exponent = 1)
        {
            var v = GetVector(azimuthangle, polarangle, 1, 1);
            return new Quaternion(Math.Pow(r, exponent), v[0], v[1], v[2]);
        }

        public virtual Tuple<double, double> GetAngles(Quaternion q)
        {
            return GetAngles(new DenseVector(new[] { q.ImagX, q.ImagY, q.ImagZ }));
        }

        public Tuple<double, double> GetAAlphaAngles(Tuple<double, double> isystemangles) => new AAlphaSystem().GetAngles(GetVector(isystemangles.Item1, isystemangles.Item2));
        public Tuple<double, double> GetBBetaAngles(Tuple<double, double> isystemangles) => new BBetaSystem().GetAngles(GetVector(isystemangles.Item1, isystemangles.Item2));
        public Tuple<double, double> GetCGammaAngles(Tuple<double, double> isystemangles) => new CGammaSystem().GetAngles(GetVector(isystemangles.Item1, isystemangles.Item2));

        /// <summary>
        /// Raw conversion only reorders the grid, so it is possible within one family of systems
        /// (same geometry, other names), e.g. B-β and V/H, C-γ and L/V.
        /// </summary>
        public virtual bool CanDoRawConvert(ISystemOfPlanes targetsystem)
        {
            return targetsystem.GetType().IsAssignableFrom(GetType()) || GetType().IsAssignableFrom(targetsystem.GetType());
        }

        /// <summary>
        /// A polar angle beyond a pole is mirrored back over the pole (the azimuth turns by 180°),
        /// then the azimuth is wrapped into [minimum, maximum).
        /// </summary>
        public void EnsureRange(ref double azimuthangle, ref double polarangle)
        {
            polarangle = Math.IEEERemainder(polarangle, 360);
            if (polarangle > PolarAngleMaximum) { polarangle = 2 * PolarAngleMaximum - polarangle; azimuthangle += 180; }
            if (polarangle < PolarAngleMinimum) { polarangle = 2 * PolarAngleMinimum - polarangle; azimuthangle += 180; }
            while (azimuthangle < AzimuthAngleMinimum) azimuthangle += 360;
            while (azimuthangle >= AzimuthAngleMaximum) azimuthangle -= 360;
        }

        public void EnsureRange(ref Tuple<double, double> azimuthAndpolarAngle)
        {
            double a = azimuthAndpolarAngle.Item1, p = azimuthAndpolarAngle.Item2;
            EnsureRange(ref a, ref p);
            azimuthAndpolarAngle = new Tuple<double, double>(a, p);
        }

        public bool IsInRange(Tuple<double, double> azimuthAndPolarAngle)
        {
            return azimuthAndPolarAngle.Item1 >= AzimuthAngleMinimum && azimuthAndPolarAngle.Item1 <= AzimuthAngleMaximum
                && azimuthAndPolarAngle.Item2 >= PolarAngleMinimum && azimuthAndPolarAngle.Item2 <= PolarAngleMaximum;
        }

        /// <summary>
        /// A delta is valid when it divides the system's range; with mustincludemean the polar grid
        /// must also hit the middle of the polar range (90° in C-γ, 0° in A-α and B-β).
        /// </summary>
        public bool IsValidDelta(double azimuthdelta, double polardelta, bool mustincludemean = false)
        {
            if (azimuthdelta <= 0 || polardelta <= 0) return false;
            bool valid = IsWhole(AzimuthAngleRange / azimuthdelta) && IsWhole(PolarAngleRange / polardelta);
            if (mustincludemean) valid &= IsWhole(PolarAngleRange / 2 / polardelta);
            return valid;
        }

        internal static bool IsWhole(double x) => Math.Abs(x - Math.Round(x)) < 1e-9;

        #endregion

        #region flux

        public double ComputeTotalFlux(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities)
        {
            return ComputeFlux(FluxComputation, azimuthangles, polarangles, intensities);
        }

        public double ComputeFlux(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities)
        {
            double sum = 0;
            foreach (double f in ComputeFluxes(fluxcomputation, azimuthangles, polarangles, intensities, out _)) sum += f;
            return sum;
        }

        public double[,] ComputeFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles)
        {
            return fluxcomputation == LuminousFluxComputations.DIN5032
                ? ComputeFluxes_DIN5032(azimuthangles, polarangles, intensities, out partialFluxAngles)
                : ComputeFluxes_DINEN13032(azimuthangles, polarangles, intensities, out partialFluxAngles);
        }

        /// <summary>
        /// Each grid value stands for the cell reaching half way to its neighbours (DIN EN 13032-1).
        /// partialFluxAngles holds the upper polar border of each cell.
        /// </summary>
        public double[,] ComputeFluxes_DINEN13032(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles)
        {
            int na = intensities.GetLength(0), np = intensities.GetLength(1);
            double[,] fluxes = new double[na, np];
            partialFluxAngles = new double[np];
            for (int p = 0; p < np; p++)
            {
                double solidpolar = ComputeSolidPolarAngle_DINEN13032(polarangles, p, PolarAngleMinimum, PolarAngleMaximum, out partialFluxAngles[p]);
                for (int a = 0; a < na; a++)
                    fluxes[a, p] = intensities[a, p] * solidpolar * ComputeSolidAzimuthAngle_DINEN13032(azimuthangles, a, AzimuthAngleMinimum, AzimuthAngleMaximum, out _);
            }
            return fluxes;
        }

        /// <summary>
        /// Zones between neighbouring grid angles carry the mean of their four corner values
        /// (DIN 5032). Zone p ends at polar angle p, so the first zone is empty and
        /// partialFluxAngles equals the polar angles.
        /// </summary>
        public double[,] ComputeFluxes_DIN5032(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles)
        {
            int na = intensities.GetLength(0), np = intensities.GetLength(1);
            double[,] fluxes = new double[na, np];
            partialFluxAngles = new double[np];
            for (int p = 0; p < np; p++)
            {
                double solidpolar = ComputeSolidPolarAngle_DIN5032(polarangles, p, PolarAngleMinimum, PolarAngleMaximum, out partialFluxAngles[p]);
                if (p == 0) continue;
                for (int a = 0; a < na; a++)
                {
                    double solidazimuth = ComputeSolidAzimuthAngle_DIN5032(azimuthangles, a, AzimuthAngleMinimum, AzimuthAngleMaximum, out _);
                    int next = (a + 1) % na;
                    double mean = (intensities[a, p - 1] + intensities[a, p] + intensities[next, p - 1] + intensities[next, p]) / 4;
                    fluxes[a, p] = mean * solidazimuth * solidpolar;
                }
            }
            return fluxes;
        }

        public double[] ComputePartialAzimuthFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities)
        {
            var fluxes = ComputeFluxes(fluxcomputation, azimuthangles, polarangles, intensities, out _);
            double[] result = new double[fluxes.GetLength(0)];
            for (int a = 0; a < fluxes.GetLength(0); a++)
                for (int p = 0; p < fluxes.GetLength(1); p++) result[a] += fluxes[a, p];
            return result;
        }

        public double[] ComputePartialPolarFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles)
        {
            var fluxes = ComputeFluxes(fluxcomputation, azimuthangles, polarangles, intensities, out partialFluxAngles);
            double[] result = new double[fluxes.GetLength(1)];
            for (int a = 0; a < fluxes.GetLength(0); a++)
                for (int p = 0; p < fluxes.GetLength(1); p++) result[p] += fluxes[a, p];
            return result;
        }

        public double ComputeSolidAngle(CircularAngleList azimuthangles, int a, AngleList polarangles, int p)
        {
            return ComputeSolidAzimuthAngle_DINEN13032(azimuthangles, a, AzimuthAngleMinimum, AzimuthAngleMaximum, out _)
                * ComputeSolidPolarAngle_DINEN13032(polarangles, p, PolarAngleMinimum, PolarAngleMaximum, out _);
        }

        /// <summary>
        /// Width (radians) of the azimuth zone from plane a to the next plane; on an open list the
        /// last plane has no zone.
        /// </summary>
        public double ComputeSolidAzimuthAngle_DIN5032(CircularAngleList azimuthangles, int a, double azimuthangleMinimum, double azimuthangleMaximum, out double endintegrationangle)
        {
            double[] az = azimuthangles.FullAngles;
            if (az.Length == 1) { endintegrationangle = az[0] + 360; return 2 * Math.PI; }
            if (a < az.Length - 1) endintegrationangle = az[a + 1];
            else endintegrationangle = azimuthangles.IsFullCircle ? az[0] + 360 : az[a];
            return (endintegrationangle - az[a]) * Conversions.Deg2Rad;
        }

        /// <summary>
        /// Width (radians) of the cell around plane a, half way to both neighbours, wrapped on a
        /// full circle and limited to the given range otherwise.
        /// </summary>
        public double ComputeSolidAzimuthAngle_DINEN13032(CircularAngleList azimuthangles, int a, double azimuthangleMinimum, double azimuthangleMaximum, out double endintegrationangle)
        {
            double[] az = azimuthangles.FullAngles;
            int n = az.Length;
            if (n == 1) { endintegrationangle = azimuthangleMaximum; return (azimuthangleMaximum - azimuthangleMinimum) * Conversions.Deg2Rad; }
            bool full = azimuthangles.IsFullCircle;
            double lower = a > 0 ? (az[a - 1] + az[a]) / 2 : full ? (az[n - 1] - 360 + az[0]) / 2 : Math.Max(az[0] - (az[1] - az[0]) / 2, azimuthangleMinimum);
            double upper = a < n - 1 ? (az[a] + az[a + 1]) / 2 : full ? (az[n - 1] + az[0] + 360) / 2 : Math.Min(az[n - 1] + (az[n - 1] - az[n - 2]) / 2, azimuthangleMaximum);
            endintegrationangle = upper;
            return (upper - lower) * Conversions.Deg2Rad;
        }

        public double ComputeSolidPolarAngle_DIN5032(AngleList polarangles, int p, double polarangleMinimum, double polarangleMaximum, out double endintegrationangle)
        {
            endintegrationangle = polarangles[p];
            return p == 0 ? 0 : PolarWeight(polarangles[p - 1], polarangles[p]);
        }

        public double ComputeSolidPolarAngle_DINEN13032(AngleList polarangles, int p, double polarangleMinimum, double polarangleMaximum, out double endintegrationangle)
        {
            int n = polarangles.Count;
            double lower = polarangleMinimum, upper = polarangleMaximum;
            if (n > 1)
            {
                lower = p > 0 ? (polarangles[p - 1] + polarangles[p]) / 2 : Math.Max(polarangles[0] - (polarangles[1] - polarangles[0]) / 2, polarangleMinimum);
                upper = p < n - 1 ? (polarangles[p] + polarangles[p + 1]) / 2 : Math.Min(polarangles[n - 1] + (polarangles[n - 1] - polarangles[n - 2]) / 2, polarangleMaximum);
            }
            endintegrationangle = upper;
            return PolarWeight(lower, upper);
        }

        /// <summary>
        /// ∫ sin(angle to the axis) dp between two polar angles: cos p1 − cos p2 when polar 0 lies
        /// on the axis (C-γ), sin p2 − sin p1 when polar 0 lies on the equator (A-α, B-β).
        /// </summary>
        double PolarWeight(double p1, double p2)
        {
            bool poleatzero = Math.Abs(ZeroPolarVector.DotProduct(AzimuthVector)) > 0.5;
            p1 *= Conversions.Deg2Rad; p2 *= Conversions.Deg2Rad;
            return poleatzero ? Math.Cos(p1) - Math.Cos(p2) : Math.Sin(p2) - Math.Sin(p1);
        }

        #endregion

        #region vector helpers

        protected static Vector<double> V(double x, double y, double z) => new DenseVector(new[] { x, y, z });

        #endregion
    }
}
