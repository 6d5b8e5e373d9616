using MathNet.Numerics;

using System;
using System.Diagnostics;
using ELVIFEN.Tools.Data;


namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Takes any IntensityDistribution and converts it into an absolute one. The total flux will be certain (lampflux), and the
    /// LORs (ULOR, DLOR, LightOutputRatio) are calculated from the lampflux.
    /// If generated from an existing instance of IntensityDistribution, the DIntensities array will however stay without a further unit out, 
    /// as unit conversion is not supported. In this case the scaling of the flux happens using scalefactor = this.TotalFlux / id.TotalFlux, and all DIntensities are multiplied
    /// with that number.
    /// If a relative Intensitydistribution is used as an input, the DIntensities are scaled by the factor lampflux / 1000, resulting a in a absolute id with unit [cd]
    /// </summary>
	public class ScaledIntensityDistribution : IntensityDistribution
	{
        /// <summary>
        /// A fraction, not a percentage: 0.005 means a LightOutputRatio outside 0.995 to 1.005 is
        /// reported.
        /// </summary>
        const double maxscaleerrorpercentage = 0.005;
        /// <summary>Unit: Lumen. Has to be provided in every constructor either as a parameter or calulated when using a RelativeIntensityDistribution as input.</summary>
        public double LampFlux
		{
			get { return _lampFlux; }
			private set { _lampFlux = value; }
        }
        private double _lampFlux = -1;
		private double? _lightOutputRatio;
		private bool _fromRelative;

        public override object Clone()
        {
            // A clone is made by the same constructor that made this instance.
            if (_fromRelative)
                return new ScaledIntensityDistribution(RelativeIntensityDistribution, this.LampFlux);
            return new ScaledIntensityDistribution((IntensityDistribution)RelativeIntensityDistribution.AbsoluteDistribution.Clone(), this.LampFlux);
        }

        /// <summary>Unit: none. Total flux / LampFlux.</summary>
        public override double LightOutputRatio
        {
            get
            {
                // Computed once and cached; LampFlux has a private setter and is set only in the
                // constructors, so the cached value stays valid.
                if (!this._lightOutputRatio.HasValue)
				{
					this._lightOutputRatio = TotalFlux / LampFlux;
					// A deviation beyond the limit only writes a debug message; the ratio is still
					// cached and returned.
					if (Math.Abs(_lightOutputRatio.Value - 1) > maxscaleerrorpercentage)
					{
						double totalFlux = TotalFlux;
						double rtflux = this.RelativeIntensityDistribution.TotalFlux;
                        Debug.Print("LOR == "+_lightOutputRatio.Value * 100 + "%");
                    }
                }

                return this._lightOutputRatio.Value;
            }
        }
        /// <summary>Unit: none. Total flux downward / Total flux = LampFlux = 1</summary>
        public double DLOR { get { return this.DownwardFluxFraction * this.LightOutputRatio; } }
        /// <summary>Unit: none. Total flux upward / Total flux = LampFlux = 1</summary>
        public double ULOR { get { return this.UpwardFluxFraction * this.LightOutputRatio; } }

        private double _totalFlux = -1;
        /// <summary>Lamp flux scaled by the total flux of the relative distribution.</summary>
        public override double TotalFlux
        {
            get
            {
                // A value of zero or below counts as not yet computed, so a real flux of zero is
                // computed again on every read.
                if (_totalFlux <= 0)
                {
                    // The relative distribution is normalized to 1000, so lamp flux 2000 with
                    // relative flux 900 gives 1800.
                    _totalFlux = LampFlux * RelativeIntensityDistribution.TotalFlux / 1000;
                }
                return _totalFlux;
            }
        }
        /// <summary>Linearly interpolates the flux for a single angle</summary>
        /// <param name="angle">Angle at which to get the flux</param>
        /// <returns>Flux at the angle</returns>
        public override double InterpolatePartialFlux(double angle)
        {
            // Rescales the base partial flux by this.TotalFlux / base.TotalFlux, so the shares of
            // the stored intensities are kept while the sum matches the scaled total.
            return base.InterpolatePartialFlux(angle) / base.TotalFlux * this.TotalFlux;
        }
        /// <summary> Returns a new IntensityDistribution of type absolute, containing this scaled ID divided by its total flux and multiplied by the lampflux.</summary>
        /// <returns>An absolutely normalized instance of IntensityDistribution</returns>
        public IntensityDistribution GetAbsoluteIntensityDistribution(int round = 5)
        {
            double totalflux = TotalFlux;
            double lampflux = LampFlux;
            double[,] d = DIntensities;
            // Scales by lampflux / totalflux, so the resulting distribution's flux equals
            // LampFlux, e.g. 1000 / 800 = 1.25.
            double factor = lampflux / totalflux;

            d = ELVIFEN.Tools.Data.Arrays.ArrayMultiply(d, factor, round);
            return new IntensityDistribution(this.CoordinateSystem, this.AzimuthAngles, this.PolarAngles, d, true);
        }
        public IntensityDistribution GetRelativeIntensityDistribution(double normalizedflux = 1000, int round = 5)
        {
            double totalflux = this.TotalFlux;
            double lampflux = this.LampFlux;
            double[,] d = this.DIntensities;
            // With normalizedflux 1000 and LampFlux 2000, intensities are halved; the local
            // totalflux is not used.
            double factor = normalizedflux / lampflux;

            d = ELVIFEN.Tools.Data.Arrays.ArrayMultiply(d, factor, round);
            return new IntensityDistribution(this.CoordinateSystem, this.AzimuthAngles, this.PolarAngles, d, true);
        }
        public override string ToString()
        {
            return "ScaledID from \"" + RelativeIntensityDistribution.ToString() + "\" and " + LampFlux.ToString("f2") + "lm lamp";
        }

        /// <summary>The normalized id instance that was instanciated using the constructor's first parameter.</summary>
        public RelativeIntensityDistribution RelativeIntensityDistribution
		{
			get { return _relativeIntensityDistribution; }
			private set { _relativeIntensityDistribution = value; }
		}
		private RelativeIntensityDistribution _relativeIntensityDistribution;

		public ScaledIntensityDistribution(IntensityDistribution absolutedistribution, double lampflux)
			: base(absolutedistribution.CoordinateSystem, absolutedistribution.AzimuthAngles, absolutedistribution.PolarAngles, absolutedistribution.DIntensities, true)
		{
			// LampFlux must be set before any read of TotalFlux or LightOutputRatio, since both
			// are derived from it.
			this.LampFlux = lampflux;

			// Normalizing to the input's own flux makes the relative distribution's total flux
			// come out at 1000.
			this.RelativeIntensityDistribution = new RelativeIntensityDistribution(absolutedistribution, absolutedistribution.TotalFlux);
            var toteststotalflux = this.RelativeIntensityDistribution.TotalFlux;
		}
		/// <summary>
		/// Intensities become AbsoluteDistribution intensities times lampflux / NormalizedTo, so
		/// the result is in the unit of the absolute data scaled to this lamp.
		/// </summary>
		public ScaledIntensityDistribution(RelativeIntensityDistribution relativedistribution, double lampflux)
			: base(relativedistribution.CoordinateSystem, relativedistribution.AzimuthAngles, relativedistribution.PolarAngles, ELVIFEN.Tools.Data.Arrays.ScaleArray(relativedistribution.AbsoluteDistribution.DIntensities, lampflux / relativedistribution.NormalizedTo), true)
		{
			this.LampFlux = lampflux;

			this.RelativeIntensityDistribution = relativedistribution;
			this._fromRelative = true;
		}
	}
}
