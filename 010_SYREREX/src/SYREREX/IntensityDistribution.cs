using System;
using System.Linq;
using System.Runtime.InteropServices;
using ELVIFENConv = ELVIFEN.GeneralPhotometry;

namespace SYREREX
{
    /// <summary>
    /// COM wrapper around a conversion-library intensity distribution held in the base class's
    /// wrapped object.
    /// </summary>
    [Guid("3A939A19-77D4-46FB-8A77-8774AFA64D0F")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IIntensityDistribution))]
    public class IntensityDistribution : AOBase, IIntensityDistribution
    {
        /// <summary>
        /// Casts on every access, so the wrapped object must be a conversion-library intensity
        /// distribution or this throws.
        /// </summary>
        internal new ELVIFENConv.IntensityDistribution _intensityDistribution => (ELVIFENConv.IntensityDistribution)m_WrappedObject;
        protected IntensityDistribution(){}

        internal IntensityDistribution(ELVIFENConv.IntensityDistribution intensityDistribution)
        {
            m_WrappedObject = intensityDistribution;
        }

        /// <summary>
        /// Both plane systems are resolved through the shared cached instances, so repeated
        /// conversions reuse the same system objects.
        /// </summary>
        internal static IntensityDistribution RawConvertIntensityDistribution(ref double[,] intensities,
            PlaneSystemId srcSystemId, ref double[] srcPolarangles, ref double[] srcAzimuthangles, PlaneSystemId destSystemId)
        {
            return new IntensityDistribution(ELVIFENConv.IntensityDistribution.RawConvertIntensityDistribution(intensities
                , PlaneSystem.GetSystemOfPlanes(srcSystemId).ELVIFENConversionSystemOfPlanes
                , srcAzimuthangles
                , srcPolarangles
                , PlaneSystem.GetSystemOfPlanes(destSystemId).ELVIFENConversionSystemOfPlanes));
        }

        /// <summary>
        /// Angle order here is azimuth then polar, unlike RawConvertIntensityDistribution, which
        /// takes polar before azimuth.
        /// </summary>
        internal static IntensityDistribution Create(PlaneSystemId system, ref double[] azimuthAngles, ref double[] polarAngles,
            ref double[,] intensities, bool correctPolarZeroToMean)
        {
            return new IntensityDistribution(new ELVIFENConv.IntensityDistribution(PlaneSystem.GetSystemOfPlanes(system).ELVIFENConversionSystemOfPlanes
                , azimuthAngles, polarAngles, intensities, correctPolarZeroToMean));
        }

        /// <summary>
        /// Gets the AngleList containing the AngleList to each PolarAngle.
        /// </summary>
        public AngleList PolarAngles => new AngleList(_intensityDistribution.PolarAngles);
        
        /// <summary>
        /// Gets the CircularAngleList containing the AngleList to each AzimueAngle.
        /// </summary>
        public CircularAngleList AzimuthAngles => new CircularAngleList(_intensityDistribution.AzimuthAngles);

        /// <summary>
        /// alias for the PolarAngles property
        /// </summary>
        public AngleList AnglesPolar => new AngleList(_intensityDistribution.PolarAngles);

        /// <summary>
        /// alias for the AzimuthAngles property
        /// </summary>
        public CircularAngleList AnglesAzimuth => new CircularAngleList(_intensityDistribution.AzimuthAngles);

        /// <summary>
        /// Gets the Intensities in a 2D Array with AzimuthAngle in Row and Polar Angle in Column"/>
        /// </summary>
        public double[,] DIntensities => _intensityDistribution.DIntensities;

        /// <summary>
        /// version 1.2
        /// </summary>
        public double[] CentroidVector => _intensityDistribution.CentroidVector.AsArray();

        /// <summary>
        /// version 1.2
        /// </summary>
        public double[] CentroidAngles
        {
            // Flattens the two-element tuple into an array because COM clients cannot consume
            // value tuples.
            get
            {
                var (item1, item2) = _intensityDistribution.CentroidAngles;
                return new[] { item1, item2 };
            }
        }

        /// <summary>
        /// version 1.2
        /// </summary>
        public double CentroidIntensity => _intensityDistribution.CentroidIntensity;

        /// <summary>
        /// version 1.2
        /// </summary>
        public double TotalFlux => _intensityDistribution.TotalFlux;

        /// <summary>
        /// version 1.2
        /// </summary>
        public double[] MaxAngles
        {
            get
            {
                var (item1, item2) = _intensityDistribution.MaxAngles;
                return new[] { item1, item2 };
            }
        }

        /// <summary>
        /// Gets the SystemId this IntensityDistribution is using.
        /// When the IntensityDistribution is created with Alpha, Beta or Gamma angles then the system may be different from the use input
        /// </summary>
        public PlaneSystemId SystemId
        {
            // Reverse lookup by value; throws if the wrapped coordinate system has no entry in the
            // dictionary.
            get => SYREREXSystem.PlaneSystemIdDict.First(x => x.Value == _intensityDistribution.CoordinateSystem.CoordinateSystem).Key;
        }
        /// <summary>
        /// Gets or Sets the DirectRatioComputationType used for calculating the Ks and DirectRatios
        /// </summary>
        public DirectRatioComputations DirectRatioComputation
        {
            // Reverse lookup by value; throws if the current computation type is not in the
            // dictionary.
            get => SYREREXSystem.DirectRatioComputationsDict.First(x => x.Value == _intensityDistribution.DirectRatioComputation).Key;
            // Forward lookup; throws if the value has no entry in the dictionary.
            set => _intensityDistribution.DirectRatioComputation = SYREREXSystem.DirectRatioComputationsDict[value];
        }

        /// <summary>
        /// Gets the Ratio of each Polar Angle Profile Distribution for Each Azimuth Angle by Area
        /// </summary>
        public double[] DirectRatios => _intensityDistribution.DirectRatios;

        /// <summary>
        /// Gets the Light Spreading Ks by PolarAngle
        /// </summary>
        public double[] Ks => _intensityDistribution.Ks;
    }
}
