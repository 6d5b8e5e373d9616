/*
 * Exposes spectral evaluation of a measured spectrum, given as wavelength and energy arrays, to
 * COM. The library object lives in the base m_WrappedObject, built here from arrays and a distance
 * or passed in ready-made, and nearly every member forwards to it on each access. Results are
 * reshaped for COM: tuples become out parameters, color fidelity results are wrapped in new
 * CFIResult objects, and TM-30 is computed on demand from the spectral histogram.
 */
using System;
using System.Runtime.InteropServices;

using Tools.Lighting.Colorimetry;
using Tools.Lighting.Colorimetry.ColorFidelity;

namespace SYREREX
{
    [Guid("82CA34FF-B399-419F-ADCD-1481116BAED5")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ISpectralEvaluation))]
    public sealed class SpectralEvaluation : AOBase, ISpectralEvaluation
    {
        internal Tools.Lighting.Colorimetry.SpectralEvaluation m_SpectralEvaluation
        {
            get => (Tools.Lighting.Colorimetry.SpectralEvaluation)m_WrappedObject;
            set => m_WrappedObject = value;
        }
        /// <summary>
        /// The arrays are passed by ref but only read and handed to the library constructor, so the
        /// caller's references stay unchanged.
        /// </summary>
        internal SpectralEvaluation(ref double[] wavelength, ref double[] energy, int mmDistanceMillimeter)
        {
            m_SpectralEvaluation = new Tools.Lighting.Colorimetry.SpectralEvaluation(wavelength, energy, mmDistanceMillimeter);
        }

        internal SpectralEvaluation(Tools.Lighting.Colorimetry.SpectralEvaluation spectralEvaluation)
        {
            m_SpectralEvaluation = spectralEvaluation;
        }

        public double Peak => m_SpectralEvaluation.Peak;
        public double LCenter => m_SpectralEvaluation.LCenter;
        public double DomWavelength => m_SpectralEvaluation.DomWavelength;
        public float ColormetricStart => m_SpectralEvaluation.ColormetricStart;
        public float ColormetricStop => m_SpectralEvaluation.ColormetricStop;
        public float ColormetricStep => m_SpectralEvaluation.ColormetricStep;

        /// <summary>
        /// Reads the same library property as ColorTemperature; LastDeltaUV likewise matches
        /// DeltaUV.
        /// </summary>
        public double LastColorTemperature => m_SpectralEvaluation.ColorTemperature;
        
        public double[] Ri => m_SpectralEvaluation.Ri;
        public double[] Qi => m_SpectralEvaluation.Qi;
        public double CIE1951ScotopicV => m_SpectralEvaluation.CIE1951ScotopicV;
        public double BS5489_1_2013_SPRatio => m_SpectralEvaluation.BS5489_1_2013_SPRatio;
        public double LastDeltaUV =>  m_SpectralEvaluation.DeltaUV;

        /// <summary>
        /// Builds a new CFIResult wrapper on every read, so two reads return different COM objects.
        /// </summary>
        public CFIResult CIE224 => new CFIResult(m_SpectralEvaluation.CIE224);
        /// <summary>
        /// Returns null after logging when the library has no spectral histogram, so COM callers
        /// must check for null; otherwise TM30.Calculate runs again on each call.
        /// </summary>
        public CFIResult TM30_xx(TM30Version tm30Version) 
        {
            var spectralHistogram = m_SpectralEvaluation.SpectralHistogram;
            if (spectralHistogram == null) 
            {
                Logger.Log.Error("SpectralEvaluation.TM30xx - Data not valid");
                return null;
            } 
            
            var tm30Result = Tools.Lighting.Colorimetry.ColorFidelity.TM30.Calculate(spectralHistogram, tm30Version);
            return new CFIResult(tm30Result);
        }
        /// <summary>
        /// TM30 is an alias for the 2020 version and gives the same result as TM30_20.
        /// </summary>
        public CFIResult TM30 => TM30_xx(TM30Version.TM30_20);
        public CFIResult TM30_20 => TM30_xx(TM30Version.TM30_20);
        public CFIResult TM30_15 => TM30_xx(TM30Version.TM30_15);
        
        /// <summary>
        /// Only this property logs the stack trace before rethrowing; the other members let library
        /// exceptions pass through unlogged.
        /// </summary>
        public double Purity
        {
            get
            {
                try
                {
                    return m_SpectralEvaluation.Purity;
                }
                catch (Exception ex)
                {
                    Logger.Log.Error($"{ex.GetType()} - {ex.Message}:\n{ex.StackTrace}");
                    throw;
                }
            }
        }

        public double Ra => m_SpectralEvaluation.Ra;
        /// <summary>
        /// Returns the same four values as HCLE_PAR, read from the same tuple, with Item1 to Item4
        /// in parameter order.
        /// </summary>
        public void HCLE(out float Total400_700,out float Total400_500,out float Total500_600,out float Total600_700)
        {
            var value = m_SpectralEvaluation.HCLE_PAR;
            Total400_700 = value.Item1;
            Total400_500 = value.Item2;
            Total500_600 = value.Item3;
            Total600_700 = value.Item4;
        }
        public double ColorTemperature => m_SpectralEvaluation.ColorTemperature;
        public double DeltaUV => m_SpectralEvaluation.DeltaUV;
        public double RadiantIntensity => m_SpectralEvaluation.RadiantIntensity;
        public double Irradiance => m_SpectralEvaluation.Irradiance;
        /// <summary>
        /// Only the Qa member of the library's TLCI result is exposed.
        /// </summary>
        public double TLCI2012 => m_SpectralEvaluation.TLCI2012.Qa;
        public string CQSVersion => m_SpectralEvaluation.CQSVersion;

        public double HCLE_PPID => m_SpectralEvaluation.HCLE_PPID;

        public void HCLE_PAR(out float Total400_700, out float Total400_500, out float Total500_600, out float Total600_700)
        {
            var value = m_SpectralEvaluation.HCLE_PAR;
            Total400_700 = value.Item1;
            Total400_500 = value.Item2;
            Total500_600 = value.Item3;
            Total600_700 = value.Item4;
        }
        /// <summary>
        /// Same tuple-to-out unpacking as HCLE_PAR, but from the HCLE_PPF result; Item1 to Item4
        /// map to the four parameters in order.
        /// </summary>
        public void HCLE_PPF(out float Phi400_700, out float Phi400_500, out float Phi500_600, out float Phi600_700)
        {
            var value = m_SpectralEvaluation.HCLE_PPF;
            Phi400_700 = value.Item1;
            Phi400_500 = value.Item2;
            Phi500_600 = value.Item3;
            Phi600_700 = value.Item4;
        }

        /// <summary>
        /// Unpacks the four UNECE tuple values into k1, k2, kRed and kUV in tuple order.
        /// </summary>
        public void UNECE(out float k1, out float k2, out float kRed, out float kUV)
        {
            var value = m_SpectralEvaluation.UNECE;
            k1 = value.Item1;
            k2 = value.Item2;
            kRed = value.Item3;
            kUV = value.Item4;
        }
    }
}
