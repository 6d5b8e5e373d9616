/*
 * Re-expresses an intensity distribution in another system of planes without resampling. Between A
 * and B systems, or between C and B systems in either direction, the source polar angles become
 * the new circular angle list, the azimuth angles become the new polar list, and the intensity
 * matrix is transposed. Every other pairing, including A with C or a system with itself, keeps
 * both angle lists in their roles and passes the intensity array through as is. Any exception is
 * swallowed and null is returned.
 */
namespace ELVIFEN.GeneralPhotometry.Operators
{
    using System;
    using System.Reflection;

    using ELVIFEN.Tools.Data;

    using log4net;

    public static class ChangeCoordinateSystemOperator
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public static IntensityDistribution ChangeCoordinateSystem(
            IntensityDistribution source,
            ISystemOfPlanes newsystem)
        {
            IntensityDistribution newdistribution = null;

            try
            {
                var oldsystem = source.CoordinateSystem;

                var isdifferentsystem = false;

                // Each test only sets the flag, so their order does not matter.
                if (oldsystem is AAlphaSystem && newsystem is BBetaSystem)
                {
                    isdifferentsystem = true;
                }

                if (oldsystem is BBetaSystem && newsystem is AAlphaSystem)
                {
                    isdifferentsystem = true;
                }

                if (oldsystem is CGammaSystem && newsystem is BBetaSystem)
                {
                    isdifferentsystem = true;
                }

                if (oldsystem is BBetaSystem && newsystem is CGammaSystem)
                {
                    isdifferentsystem = true;
                }

                if (isdifferentsystem)
                {
                    newdistribution = new IntensityDistribution(
                        newsystem,
                        new CircularAngleList(source.PolarAngles.Angles, true),
                        new AngleList(source.AzimuthAngles.Angles),
                        Arrays.Transpose(source.DIntensities));
                }
                else
                {
                    newdistribution = new IntensityDistribution(
                        newsystem,
                        new CircularAngleList(source.AzimuthAngles.Angles, true),
                        new AngleList(source.PolarAngles.Angles),
                        source.DIntensities);
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return newdistribution;
        }
    }
}
