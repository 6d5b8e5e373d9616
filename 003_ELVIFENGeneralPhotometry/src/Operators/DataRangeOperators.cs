/*
 * Moves intensity matrices, indexed [azimuth, polar], onto new angle grids. GetNewDataRange copies
 * a distribution without symmetry onto a requested azimuth and polar window that keeps the source
 * step sizes; target cells outside the source get zero. CorrectDataRange uses VerifyAzimuth and
 * VerifyPolar to test raw angle arrays against the limits of an ISystemOfPlanes. When any angle is
 * outside them, it builds a grid that spans those limits and moves each sample into it through
 * EnsureRange.
 */
using System;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class DataRangeOperators : OperatorBase
    {
        public static IntensityDistribution GetNewDataRange(IntensityDistribution intensityDistribution,
            float targetazimuthminimum, float targetazimuthmaximum, float targetpolarminimum, float targetpolarmaximum, int rounddecimals = 8)
        {
            IntensityDistribution result = null;

            try
            {
                // Only NoSymmetry is accepted. Any other symmetry logs an error and returns null.
                if (intensityDistribution.Symmetry != Symmetries.NoSymmetry)
                {
                    OperatorBase.Log.Error(string.Format("NoSymmetry expected, but is: {0}", intensityDistribution.Symmetry));
                    return null;
                }
                // The target grids reuse the source step sizes, so target angles on the same grid
                // find matching source indices. rounddecimals trims float noise from the generated
                // angles.
                var targetpolarangles = new AngleList((double)targetpolarminimum, (double)targetpolarmaximum,
                intensityDistribution.PolarAngles.StepSize, rounddecimals);
                var targetazimuthangles = new CircularAngleList((float)targetazimuthminimum, (float)targetazimuthmaximum,
                (float)intensityDistribution.AzimuthAngles.StepSize, rounddecimals);

                // Maps each target azimuth position to its source column, or to -1 when the angle
                // lies outside the source minimum and maximum.
                int[] length2index = new int[targetazimuthangles.FullCount];
                for (int i1 = 0; i1 < length2index.Length; i1++)
                {
                    var targetazimuth = targetazimuthangles[i1];
                    if (targetazimuth < intensityDistribution.AzimuthAngles.Min
                        || targetazimuth > intensityDistribution.AzimuthAngles.Max)
                    {
                        length2index[i1] = -1;
                    }
                    else
                    {
                        length2index[i1] = intensityDistribution.AzimuthAngles.GetIndex(targetazimuth);
                    }
                }

                // Same mapping for polar positions. Example: source 0 to 90 in steps of 5 and
                // target 0 to 180 send the positions for 95 to 180 to -1.
                int[] height2index = new int[targetpolarangles.Count];
                for (int i1 = 0; i1 < height2index.Length; i1++)
                {
                    var targetheight = targetpolarangles[i1];
                    if (targetheight < intensityDistribution.PolarAngles.Min
                        || targetheight > intensityDistribution.PolarAngles.Max)
                    {
                        height2index[i1] = -1;
                    }
                    else
                    {
                        height2index[i1] = intensityDistribution.PolarAngles.GetIndex(targetheight);
                    }
                }

                var newintensities = new double[targetazimuthangles.FullCount, targetpolarangles.Count];
                int l = -1; int h = -1;
                for (int w = 0; w < newintensities.GetLength(0); w++)
                {
                    for (int z = 0; z < newintensities.GetLength(1); z++)
                    {
                        try
                        {
                            l = length2index[w];
                            h = height2index[z];
                            // Any negative index gives 0. This covers targets outside the source
                            // range and a negative GetIndex result for an off-grid angle.
                            if (l > -1 && h > -1) //Do not interpolate with data from out of range; but with 0 instead
                            {
                                newintensities[w, z] = intensityDistribution.DIntensities[l, h];
                            }
                            else
                            {
                                newintensities[w, z] = 0;
                            }

                        }
                        catch (Exception ex)
                        {
                            // A cell that throws keeps the array default of 0.
                            var ms = ex.Message;
                        }
                    } // for polar
                } // for azimuth
                result = new IntensityDistribution(intensityDistribution.CoordinateSystem, targetazimuthangles, targetpolarangles, newintensities, true);
            }
            catch (Exception ex)
            {
                // Any failure outside the cell loop leaves the result null.
                var m = ex.Message;

            }
            return result;
        }

        /// <param name="azimuth_angles">all angles between azimuth_minangle and azimuth_maxangle</param>
        /// <param name="polar_angles">all angles between polar_minangle and polar_maxangle</param>
        /// <param name="values">matrix beginning with angle polar_angles[0] in vertical axis and 
        /// azimuth_angles[0] in horizonal axis
        /// </param>
        public static bool CorrectDataRange(double[] azimuth_angles, double[] polar_angles, double[,] values, ISystemOfPlanes coordinatesystem,
                                                            out double[] result_azimuth_angles,
                                                            out double[] result_polar_angles,
                                                            out double[,] newvalues)
        {
            var correctdata = false;

            // The outputs default to the inputs, which are returned unchanged when every angle is
            // already in range.
            result_azimuth_angles = azimuth_angles;
            result_polar_angles = polar_angles;
            newvalues = values;


            var csaedata_azimuth_angles = new CircularAngleList(azimuth_angles, true);
            var csaedata_polar_angles = new AngleList(polar_angles);
            var okazimuth = DataRangeOperators.VerifyAzimuth(csaedata_azimuth_angles, coordinatesystem);
            var okpolar = DataRangeOperators.VerifyPolar(csaedata_polar_angles, coordinatesystem);

            correctdata = okazimuth && okpolar;
            OperatorBase.Log.Debug(string.Format("DataRangeOperators.CorrectDataRange: correctdata={0}", correctdata));

            if (!correctdata)
            {
                // The new grid runs from the system's minimum to its maximum with the data's own
                // step sizes, rounded to 5 decimals.
                var correct_azimuth_angles = new CircularAngleList(
                    coordinatesystem.AzimuthAngleMinimum,
                    coordinatesystem.AzimuthAngleMaximum,
                    csaedata_azimuth_angles.StepSize,
                    5);

                var correct_polar_angles = new AngleList(
                    coordinatesystem.PolarAngleMinimum,
                    coordinatesystem.PolarAngleMaximum,
                    csaedata_polar_angles.StepSize, 5);

                newvalues = new double[correct_azimuth_angles.FullCount, correct_polar_angles.Count];
                var validvalues = new bool[correct_azimuth_angles.FullCount, correct_polar_angles.Count];

                // Each input cell is mapped through EnsureRange to an in-range angle pair. Grid
                // cells that no sample reaches keep 0, and a later sample mapping to the same cell
                // overwrites an earlier one.
                for (int i = 0; i < csaedata_azimuth_angles.FullCount; i++)
                {
                    var csaedata_azimuthangle = csaedata_azimuth_angles[i];
                    for (int j = 0; j < csaedata_polar_angles.Count; j++)
                    {
                        try
                        {
                            var csaedata_polarangle = csaedata_polar_angles[j];
                            var luminance = values[i, j];

                            var okazimuthangle = csaedata_azimuthangle;
                            var okpolarangle = csaedata_polarangle;


                            coordinatesystem.EnsureRange(ref okazimuthangle, ref okpolarangle);

                            // Negative values are clamped to 0 before storing.
                            if (luminance < 0.0) luminance = 0.0;

                            // A mapped angle that is not on the new grid gets a negative index.
                            // The write below then throws, and the catch logs it, so that sample
                            // is dropped.
                            int okazimuthindex = correct_azimuth_angles.GetIndex(okazimuthangle);
                            int okpolarindex = correct_polar_angles.GetIndex(okpolarangle);

                            // Samples that land exactly on the azimuth minimum or maximum are
                            // stored like all others; a missing index for them is logged first.
                            if ((okazimuthangle == coordinatesystem.AzimuthAngleMinimum) | (okazimuthangle == coordinatesystem.AzimuthAngleMaximum))
                            {
                                if (okazimuthindex < 0)
                                {
                                    OperatorBase.Log.Debug(string.Format("azimuth angle {0} not found in {1}", okazimuthangle, correct_azimuth_angles));
                                }
                                if (okpolarindex < 0)
                                {
                                    OperatorBase.Log.Debug(string.Format("polar angle {0} not found in {1}", okpolarangle, correct_polar_angles));
                                }
                            }
                            newvalues[okazimuthindex, okpolarindex] = luminance;
                            validvalues[okazimuthindex, okpolarindex] = true;

                        }
                        catch (Exception ex)
                        {
                            OperatorBase.Log.Error(ex.Message + Environment.NewLine + ex.StackTrace, ex);
                        }
                    }
                }

                // The returned arrays are read back from this distribution.
                var correctedintensitydistribution = new IntensityDistribution(coordinatesystem, correct_azimuth_angles, correct_polar_angles, newvalues, true);


                if (correctedintensitydistribution != null)
                {
                    result_azimuth_angles = correctedintensitydistribution.AzimuthAngles.FullAngles;
                    result_polar_angles = correctedintensitydistribution.PolarAngles.ToArray();
                    newvalues = correctedintensitydistribution.DIntensities;
                    return true;
                }
                else
                {
                    OperatorBase.Log.Error(string.Format(@"IntensityDistribution must not be null"));
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true only when every polar angle lies within PolarAngleMinimum and
        /// PolarAngleMaximum, bounds included. Each violation is logged, and an empty list passes.
        /// </summary>
        public static bool VerifyPolar(AngleList polarangles, ISystemOfPlanes coordinateSystem)
        {
            bool errorpresent = true;
            double[] angles = polarangles.ToArray();
            bool invalid = false;

            for (int i = 0; i < angles.Length; i++)
            {
                var angle = polarangles[i];

                if (angle < coordinateSystem.PolarAngleMinimum)
                {
                    invalid |= errorpresent;
                    OperatorBase.Log.Debug(string.Format("angle < PolarAngleMinimum: {0} < {1}", angle, coordinateSystem.PolarAngleMinimum));
                }
                if (angle > coordinateSystem.PolarAngleMaximum)
                {
                    invalid |= errorpresent;
                    OperatorBase.Log.Debug(string.Format("angle > PolarAngleMaximum: {0} > {1}", angle, coordinateSystem.PolarAngleMaximum));
                }

            }
            return !invalid;
        }

        /// <summary>
        /// Returns true only when every azimuth angle lies within AzimuthAngleMinimum and
        /// AzimuthAngleMaximum, bounds included. Each violation is logged, and an empty list
        /// passes.
        /// </summary>
        public static bool VerifyAzimuth(CircularAngleList azimuthangles, ISystemOfPlanes coordinateSystem)
        {

            bool errorpresent = true;
            double[] angles = azimuthangles.ToArray();
            bool invalid = false;

            for (int i = 0; i < angles.Length; i++)
            {
                var angle = azimuthangles[i];

                if (angle < coordinateSystem.AzimuthAngleMinimum)
                {
                    invalid |= errorpresent;
                    OperatorBase.Log.Debug(string.Format("angle < AzimuthAngleMinimum: {0} < {1}", angle, coordinateSystem.AzimuthAngleMinimum));
                }
                if (angle > coordinateSystem.AzimuthAngleMaximum)
                {
                    invalid |= errorpresent;
                    OperatorBase.Log.Debug(string.Format("angle > AzimuthAngleMaximum: {0} > {1}", angle, coordinateSystem.AzimuthAngleMaximum));
                }
            }
            return !invalid;
        }




    }
}
