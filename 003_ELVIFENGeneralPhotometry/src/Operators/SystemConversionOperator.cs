namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Converts a distribution into another system of planes, by resampling every target
    /// direction (ConvertSystemTo) or by reordering the grid where the systems allow it
    /// (RawConvertSystemTo).
    /// </summary>
    public static class SystemConversionOperator
    {
        /// <summary>Keeps the source step sizes (1° for irregular grids).</summary>
        public static IntensityDistribution ConvertSystemTo(IntensityDistribution distribution, ISystemOfPlanes targetsystem, bool luminousfluxcorrection)
        {
            return distribution.ConvertTo(targetsystem, luminousfluxcorrection);
        }

#pragma warning disable CS0618 // the angle-list conversion is what callers with given target angles need
        public static IntensityDistribution ConvertSystemTo(IntensityDistribution distribution, ISystemOfPlanes targetsystem,
            CircularAngleList targetazimuthangles, AngleList targetpolarangles, bool luminousfluxcorrection)
        {
            return distribution.ConvertTo(targetsystem, targetazimuthangles, targetpolarangles, luminousfluxcorrection);
        }
#pragma warning restore CS0618

        /// <summary>The target grid spans the target system's full range in the given steps.</summary>
        public static IntensityDistribution ConvertSystemTo(IntensityDistribution distribution, ISystemOfPlanes targetsystem,
            double targetazimuthangledelta, double targetpolarangledelta, bool luminousfluxcorrection)
        {
            return distribution.ConvertTo(targetsystem, (float)targetazimuthangledelta, (float)targetpolarangledelta, luminousfluxcorrection);
        }

        public static IntensityDistribution RawConvertSystemTo(IntensityDistribution distribution, ISystemOfPlanes targetsystem)
        {
            return distribution.RawConvertTo(targetsystem);
        }
    }
}
