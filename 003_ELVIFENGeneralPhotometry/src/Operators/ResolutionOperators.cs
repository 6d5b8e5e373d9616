/*
 * Resamples an intensity distribution onto new angle steps while keeping its coordinate system.
 * The interpolating paths build an azimuth grid with AzimuthGrid and evaluate the source at every
 * grid direction in Resample. They can then rescale with Scale so that the total flux matches the
 * source. The raw path copies every step-th measured azimuth plane instead, so it is allowed only
 * when CanChangeRawAzimuthResolution holds.
 */
using System;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Changes the angular steps of a distribution within its own system: by interpolation onto a
    /// new grid, or raw, by keeping every n-th measured plane.
    /// </summary>
    public static class ResolutionOperators
    {
        public static IntensityDistribution ChangeResolution(IntensityDistribution distribution, double azimuthdelta, double polardelta,
            bool luminousfluxcorrection, bool correctPolarZeroToMean)
        {
            // The new polar grid spans the source's smallest to largest polar angle in polardelta
            // steps.
            var polars = new AngleList(distribution.PolarAngles.Min, distribution.PolarAngles.Max, polardelta);
            return Resample(distribution, AzimuthGrid(distribution.AzimuthAngles, azimuthdelta), polars, luminousfluxcorrection, correctPolarZeroToMean);
        }

        /// <summary>Interpolates onto new azimuth steps; the polar angles stay.</summary>
        public static IntensityDistribution ChangeAzimuthResolution(IntensityDistribution distribution, double azimuthdelta, bool luminousfluxcorrection)
        {
            // Builds a fresh list holding the same polar angles. Only the azimuth steps change,
            // and the polar-zero correction is always requested.
            var polars = new AngleList(distribution.PolarAngles.Angles.ToArray());
            return Resample(distribution, AzimuthGrid(distribution.AzimuthAngles, azimuthdelta), polars, luminousfluxcorrection, true);
        }

        /// <summary>
        /// A raw change keeps measured planes only: the azimuth steps must be regular and the new
        /// step a whole multiple of the old one that also divides the full circle.
        /// </summary>
        public static bool CanChangeRawAzimuthResolution(IntensityDistribution distribution, double azimuthdelta)
        {
            var azimuths = distribution.AzimuthAngles;
            if (!azimuths.Equidistant || azimuthdelta <= 0) return false;
            // Example: with a 5° step and delta 15, 15/5 = 3 and 360/15 = 24 are both whole, so
            // the result is true. With delta 25, 25/5 = 5 is whole but 360/25 = 14.4 is not, so
            // the result is false.
            return BaseSystem.IsWhole(azimuthdelta / azimuths.StepSize) && BaseSystem.IsWhole(360 / azimuthdelta);
        }

        public static IntensityDistribution ChangeRawAzimuthResolution(IntensityDistribution distribution, double azimuthdelta, bool luminousfluxcorrection)
        {
            if (!CanChangeRawAzimuthResolution(distribution, azimuthdelta))
                throw new ArgumentException($"{azimuthdelta}° is no whole multiple of the azimuth step {distribution.AzimuthAngles.StepSize}°");
            // The ratio is rounded to an integer, for example 15/5 = 3.
            int step = (int)Math.Round(azimuthdelta / distribution.AzimuthAngles.StepSize);
            double[] full = distribution.AzimuthAngles.FullAngles;
            // Keeps indices 0, step, 2·step and so on of the full angle list, so the first plane
            // always stays.
            int[] keep = Enumerable.Range(0, full.Length).Where(i => i % step == 0).ToArray();
            double[,] values = new double[keep.Length, distribution.PolarAngles.Count];
            for (int i = 0; i < keep.Length; i++)
                for (int p = 0; p < distribution.PolarAngles.Count; p++)
                    values[i, p] = distribution.DIntensities[keep[i], p];
            var result = new IntensityDistribution(distribution.CoordinateSystem, new CircularAngleList(keep.Select(i => full[i]).ToArray(), true),
                new AngleList(distribution.PolarAngles.Angles.ToArray()), values);
            // Flux correction multiplies every value by source flux / result flux. For example, a
            // 1000 lm source and a 950 lm result give a factor of about 1.053.
            return luminousfluxcorrection ? Scale(result, distribution.TotalFlux / result.TotalFlux) : result;
        }

        static CircularAngleList AzimuthGrid(CircularAngleList azimuths, double azimuthdelta)
        {
            double first = azimuths.FullAngles.First();
            // On a full circle the grid stops one step short of first + 360 so that the start is
            // not repeated. For example, first 0 with delta 10 gives 0…350. Otherwise the grid
            // ends at the last measured azimuth.
            double last = azimuths.IsFullCircle ? first + 360 - azimuthdelta : azimuths.FullAngles.Last();
            return new CircularAngleList(first, last, azimuthdelta);
        }

        static IntensityDistribution Resample(IntensityDistribution distribution, CircularAngleList azimuths, AngleList polars,
            bool luminousfluxcorrection, bool correctPolarZeroToMean)
        {
            double[] full = azimuths.FullAngles;
            double[,] values = new double[full.Length, polars.Count];
            for (int a = 0; a < full.Length; a++)
                for (int p = 0; p < polars.Count; p++)
                    values[a, p] = distribution.Interpolate(new Tuple<double, double>(full[a], polars[p]));
            var result = new IntensityDistribution(distribution.CoordinateSystem, azimuths, polars, values, correctPolarZeroToMean);
            return luminousfluxcorrection ? Scale(result, distribution.TotalFlux / result.TotalFlux) : result;
        }

        static IntensityDistribution Scale(IntensityDistribution distribution, double factor)
        {
            // Builds a new distribution on the same grids with every value multiplied by factor,
            // and passes false for the final constructor flag.
            var result = new IntensityDistribution(distribution.CoordinateSystem, distribution.AzimuthAngles, distribution.PolarAngles,
                ELVIFEN.Tools.Data.Arrays.ScaleArray(distribution.DIntensities, factor), false);
            // The name is copied over explicitly, so the scaled result keeps the source's name.
            result.Name = distribution.Name;
            return result;
        }
    }
}
