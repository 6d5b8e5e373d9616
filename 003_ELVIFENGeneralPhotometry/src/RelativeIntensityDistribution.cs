using System;
using ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Intensities are stored scaled by 1000 / normalizedto, so a distribution whose flux equals
    /// normalizedto ends up with a total flux of 1000.
    /// </summary>
    public class RelativeIntensityDistribution : IntensityDistribution
    {
        private IntensityDistribution _absoluteDistribution;
        /// <summary>Absolute intensity distribution containing the data that was provided in the constructor</summary>
        public IntensityDistribution AbsoluteDistribution
        {
            get { return _absoluteDistribution; }
            set { _absoluteDistribution = value; }
        }

        private double _normalizedTo;
        /// <summary>Total flux we scaled this IntensityDistribution to</summary>
        public double NormalizedTo
        {
            get { return _normalizedTo; }
            private set { _normalizedTo = value; }
        }
        public override double TotalFlux
        {
            get { return base.TotalFlux; }
        }
        public override double LightOutputRatio
        {
            // Relative to the 1000 reference: a total flux of 850 gives a ratio of 0.85.
            get { return TotalFlux / 1000; }
        }
        /// <summary>Returns a description naming the absolute distribution and the flux it was normalized to</summary>
        public override string ToString()
        {
            return "RelativeID from \"" + this.AbsoluteDistribution.ToString() + "\" normalized @ " + this.NormalizedTo.ToString("f2");
        }
        /// <summary>Linearly interpolates the flux for a single angle</summary>
        /// <param name="angle">Angle at which to get the flux</param>
        /// <returns>Flux at the angle</returns>
        public override double InterpolatePartialFlux(double angle)
        {
            return base.InterpolatePartialFlux(angle);
        }
        public override object Clone()
        {
            // Rebuilds from the absolute data so the 1000 / NormalizedTo scaling is applied once,
            // not on top of the already scaled intensities.
            return new RelativeIntensityDistribution(this.AbsoluteDistribution, this.NormalizedTo);
        }
        /// <summary>
        /// With normalizedto = 500, every intensity is doubled; a zero normalizedto makes the
        /// factor infinite.
        /// </summary>
        public RelativeIntensityDistribution(IntensityDistribution id, double normalizedto = 1000)
            : base(id.CoordinateSystem, id.AzimuthAngles, id.PolarAngles, Tools.Data.Arrays.ScaleArray(id.DIntensities, 1000 / normalizedto))
        {
            this.AbsoluteDistribution = id;
            // Reads TotalFlux before NormalizedTo is set; the value is not used further here.
            double t = TotalFlux;
            this.NormalizedTo = normalizedto;
        }
        public RelativeIntensityDistribution(ISystemOfPlanes coordinatesystem, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, double normalizedto = 1000)
            : base(coordinatesystem, azimuthangles, polarangles, Tools.Data.Arrays.ScaleArray(intensities, 1000 / normalizedto))
        {
            // These values are computed only locally and are not used, so a normalizedto that
            // differs from the real flux is not rejected.
            double totalflux = TotalFlux;
            double normalized = normalizedto;
            double factor = totalflux / normalized;
            this.NormalizedTo = normalizedto;
            // Keeps the unscaled input as the absolute distribution, so AbsoluteDistribution still
            // has the original intensities.
            this.AbsoluteDistribution = new IntensityDistribution(coordinatesystem, azimuthangles, polarangles, intensities);
        }
    }
}
