/*
 * Crops an intensity distribution to a polar range, or to an azimuth and polar window, and wraps
 * the result in a new IntensityDistribution with the same coordinate system. Each method finds
 * grid indices for the requested bounds, filters the angle lists to match, and slices DIntensities
 * with GetRange between those indices. CropAzimuthAndPolar can also pad the window with
 * zero-valued angle steps, so the output reaches bounds that lie beyond the measured data.
 * Failures give null instead of an exception, except in the first CropPolar, which has no try
 * block.
 */
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class CropOperators : OperatorBase
    {
        /// <summary>
        /// Keeps the polar angles up to polarmaximum. Returns null when the largest polar angle is
        /// below polarmaximum.
        /// </summary>
        public static IntensityDistribution CropPolar(IntensityDistribution intensityDistribution, double polarmaximum)
        {
            IntensityDistribution result = null;
            if (intensityDistribution.PolarAngles.Max >= polarmaximum)
            {
                var polarangles = new AngleList(intensityDistribution.PolarAngles.Angles
                    .Where(a => a <= polarmaximum).Select(a => a).ToArray());

                // The slice takes the first polarangles.Count polar positions, ending at Count - 1
                // as an inclusive index. These match the filtered angles only when the polar list
                // is ascending.
                var newintensities = intensityDistribution.DIntensities
                    .GetRange(0, intensityDistribution.AzimuthAngles.FullCount - 1, 0, polarangles.Count - 1);

                result = new IntensityDistribution(intensityDistribution.CoordinateSystem, intensityDistribution.AzimuthAngles, polarangles, newintensities, true);

            }
            return result;
        }

        /// <summary>
        /// Both bounds should be grid angles, because their GetIndex results go straight into
        /// GetRange with no fallback. Any exception leaves the result null.
        /// </summary>
        public static IntensityDistribution CropPolar(IntensityDistribution intensityDistribution, double polarminimum, double polarmaximum)
        {
            IntensityDistribution result = null;
            try
            {
                var polarangles = new AngleList(intensityDistribution.PolarAngles.Angles
                    .Where(a => a >= polarminimum && a <= polarmaximum).Select(a => a).ToArray());
                var indexmin = intensityDistribution.PolarAngles.GetIndex(polarminimum);
                var indexmax = intensityDistribution.PolarAngles.GetIndex(polarmaximum);

                var newintensities = intensityDistribution.DIntensities
                    .GetRange(0, intensityDistribution.AzimuthAngles.FullCount - 1, indexmin, indexmax);

                result = new IntensityDistribution(intensityDistribution.CoordinateSystem, intensityDistribution.AzimuthAngles, polarangles, newintensities, true);
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
            return result;
        }


        /// <summary>
        /// Without fill, the result holds only the measured cells between the snapped bounds. With
        /// fillwithZeroifdatarangetoosmall, the angle lists are extended step by step until they
        /// cover the requested bounds, and the added cells are zero.
        /// </summary>
        public static IntensityDistribution CropAzimuthAndPolar(IntensityDistribution intensityDistribution,
            double azimuthminimum, double azimuthmaximum, double polarminimum, double polarmaximum, bool fillwithZeroifdatarangetoosmall = false)
        {
            IntensityDistribution result = null;
            try
            {


                // If the requested bound is not a grid angle, the grid angle on its left is used
                // instead (for an upper bound with zero fill, the one on its right), so the
                // crop always starts and ends on measured angles.
                int containing_ymin_index = intensityDistribution.PolarAngles.GetIndex(polarminimum);
                if (containing_ymin_index < 0)
                {
                    containing_ymin_index =
                        AngleList.LeftSegmentIndex(intensityDistribution.PolarAngles.Angles, polarminimum);
                }
                var containing_polarminimum = intensityDistribution.PolarAngles[containing_ymin_index];


                int containing_ymax_index = intensityDistribution.PolarAngles.GetIndex(polarmaximum);
                if (containing_ymax_index < 0)
                {
                    containing_ymax_index =
                        AngleList.LeftSegmentIndex(intensityDistribution.PolarAngles.Angles, polarmaximum);
                }
                // Both sides of the comparison are rounded to the step size's significant digit
                // count, so float noise such as 9.9999999 against 10 does not move the index.
                var ymaxrounding = Rounding.GetSignificantDigitCount(intensityDistribution.PolarAngles.StepSize);
                // Example: polar grid 0, 5, 10 with polarmaximum 7. The index points at 5, 5 < 7
                // and a next angle exists, so the index moves to 10. The Count check stops the
                // move when the index is already at the last angle.
                if (fillwithZeroifdatarangetoosmall && containing_ymax_index >= 0
                    && containing_ymax_index + 1 < intensityDistribution.PolarAngles.Count
                    && Math.Round(intensityDistribution.PolarAngles[containing_ymax_index], ymaxrounding) < Math.Round(polarmaximum, ymaxrounding))
                {
                    containing_ymax_index += 1;
                }
                var containing_polarmaximum = intensityDistribution.PolarAngles[containing_ymax_index];


                int containing_xmin_index = intensityDistribution.AzimuthAngles.GetIndex(azimuthminimum);
                if (containing_xmin_index < 0)
                {
                    containing_xmin_index =
                        AngleList.LeftSegmentIndex(intensityDistribution.AzimuthAngles.FullAngles, azimuthminimum);
                }
                var containing_azimuthminimum = intensityDistribution.AzimuthAngles.FullAngles[containing_xmin_index];


                // The azimuth bounds are snapped the same way as the polar bounds, using
                // FullAngles.
                int clostest_xmax_index = intensityDistribution.AzimuthAngles.GetIndex(azimuthmaximum);
                if (clostest_xmax_index < 0)
                {
                    clostest_xmax_index =
                        AngleList.LeftSegmentIndex(intensityDistribution.AzimuthAngles.FullAngles, azimuthmaximum);
                }
                var xmaxrounding = Rounding.GetSignificantDigitCount(intensityDistribution.AzimuthAngles.StepSize);
                if (fillwithZeroifdatarangetoosmall && clostest_xmax_index >= 0
                    && clostest_xmax_index + 1 < intensityDistribution.AzimuthAngles.FullCount
                    && Math.Round(intensityDistribution.AzimuthAngles.FullAngles[clostest_xmax_index], xmaxrounding) < Math.Round(azimuthmaximum, xmaxrounding))
                {
                    clostest_xmax_index += 1;
                }
                var containing_azimuthmaximum = intensityDistribution.AzimuthAngles.FullAngles[clostest_xmax_index];


                // This first pass only yields the step size of the cropped polar angles. The list
                // is then rebuilt with each angle rounded to that step's digit count.
                var polarangles = intensityDistribution.PolarAngles.Angles.Where(p => p >= containing_polarminimum && p <= containing_polarmaximum)
                    .Select(p => p)
                    .ToList();

                var extendedpolarangles = new AngleList(polarangles);
                var polarrounding = Rounding.GetSignificantDigitCount(extendedpolarangles.StepSize);
                OperatorBase.Log.Debug(string.Format("azimuthrounding with {0} steps = {1}", extendedpolarangles.StepSize, polarrounding));

                polarangles = intensityDistribution.PolarAngles.Angles.Where(p => p >= containing_polarminimum && p <= containing_polarmaximum)
                    .Select(p => Math.Round(p, polarrounding))
                    .ToList();

                // rounding is necessary otherwise there are rounding errors due to unprecise double values in different notations
                // like 110.000000000000001 vs. 110.0 where Math.Round( ,13) removes one rounding tack el 110.00000000000001 
                // inserted in row above

                //if fillwithZeroifdatarangetoosmall is true create new min angle and max angle to fill
                //eventually with zeros the surroundings

                int polarminadded = 0;
                int polarmaxadded = 0;

                if (fillwithZeroifdatarangetoosmall)
                {
                    // Example: angles 10 to 40 in steps of 10 with polarminimum -5. First 0 is
                    // inserted; 0 > -5 still holds, so -10 follows and polarminadded ends at 2. A
                    // bound that is off the step grid is therefore overshot by up to one step.
                    while (Math.Round(polarangles.First(), polarrounding) > Math.Round(polarminimum, polarrounding))
                    {
                        var newmin = Math.Round(polarangles.First() - extendedpolarangles.StepSize, polarrounding);
                        polarangles.Insert(0, newmin);
                        polarminadded += 1;
                    }

                    while (Math.Round(polarangles.Last(), polarrounding) < Math.Round(polarmaximum, polarrounding))
                    {
                        var newmax = Math.Round(polarangles.Last() + extendedpolarangles.StepSize, polarrounding);
                        polarangles.Add(newmax);
                        polarmaxadded += 1;
                    }

                    // The list is rebuilt after padding so that Count and StepSize include the
                    // added angles, which size the output matrix below.
                    if (polarminadded + polarmaxadded > 0)
                    {
                        extendedpolarangles = new AngleList(polarangles);
                    }
                }
                OperatorBase.Log.Debug(string.Format("polarminadded={0}", polarminadded));
                OperatorBase.Log.Debug(string.Format("polarmaxadded={0}", polarmaxadded));

                // The azimuth window is filtered between the snapped bounds, then rounded and
                // padded exactly like the polar angles.
                var azimuthangles = intensityDistribution.AzimuthAngles.Angles
                    .Where(a => a >= containing_azimuthminimum && a <= containing_azimuthmaximum)
                    .Select(a => a)
                    .ToList();

                var extendedazimuthangles = new CircularAngleList(azimuthangles, true);
                var azimuthrounding = Rounding.GetSignificantDigitCount(extendedazimuthangles.StepSize);
                OperatorBase.Log.Debug(string.Format("azimuthrounding with {0} steps = {1}", extendedazimuthangles.StepSize, azimuthrounding));

                azimuthangles = intensityDistribution.AzimuthAngles.Angles
                    .Where(a => a >= containing_azimuthminimum && a <= containing_azimuthmaximum)
                    .Select(a => Math.Round(a, azimuthrounding))
                    .ToList();
                // rounding is necessary otherwise there are rounding errors due to unprecise double values in different notations
                // like 110.000000000000001 vs. 110.0 where Math.Round( ,13) removes one rounding tack el 110.00000000000001 
                // inserted in row above

                //if fillwithZeroifdatarangetoosmall is true create new min angle and max angle to fill
                //eventually with zeros the surroundings

                int azimuthminadded = 0;
                int azimuthmaxadded = 0;

                if (fillwithZeroifdatarangetoosmall)
                {
                    while (Math.Round(azimuthangles.First(), azimuthrounding) > Math.Round(azimuthminimum, azimuthrounding))
                    {
                        var newmin = Math.Round(azimuthangles.First() - extendedazimuthangles.StepSize, azimuthrounding);
                        azimuthangles.Insert(0, newmin);
                        azimuthminadded += 1;
                    }

                    while (Math.Round(azimuthangles.Last(), azimuthrounding) < Math.Round(azimuthmaximum, azimuthrounding))
                    {
                        var newmax = Math.Round(azimuthangles.Last() + extendedazimuthangles.StepSize, azimuthrounding);
                        azimuthangles.Add(newmax);
                        azimuthmaxadded += 1;
                    }

                    // The circular list is rebuilt only when padding changed it, for the same
                    // reason as the polar list.
                    if (azimuthminadded + azimuthmaxadded > 0)
                    {
                        extendedazimuthangles = new CircularAngleList(azimuthangles, true);
                    }
                }
                OperatorBase.Log.Debug(string.Format("azimuthminadded={0}", azimuthminadded));
                OperatorBase.Log.Debug(string.Format("azimuthmaxadded={0}", azimuthmaxadded));

                // Example: 10 to 40 degrees in steps of 10 gives (40-10)/10 + 1 = 4 columns. The
                // azimuth cast truncates, so a quotient just under a whole number loses one; the
                // polar quotient is rounded before the cast.
                var containing_xcount = (int)((containing_azimuthmaximum - containing_azimuthminimum) / extendedazimuthangles.StepSize) + 1;
                var containing_ycount = (int)Math.Round((containing_polarmaximum - containing_polarminimum) / extendedpolarangles.StepSize) + 1;
                // The output size comes from the extended lists. The containing counts cover only
                // measured cells, so the difference is the zero padding.
                var new_xcount = extendedazimuthangles.FullCount;
                var new_ycount = extendedpolarangles.Count;
                OperatorBase.Log.Debug(string.Format("containing_xcount={0}", containing_xcount));
                OperatorBase.Log.Debug(string.Format("containing_ycount={0}", containing_ycount));
                OperatorBase.Log.Debug(string.Format("new_xcount={0}", new_xcount));
                OperatorBase.Log.Debug(string.Format("new_ycount={0}", new_ycount));

                // Measured block between the snapped indices, inclusive on both pairs and indexed
                // [azimuth, polar].
                double[,] containingintensitymatrix = intensityDistribution.DIntensities.GetRange(containing_xmin_index, clostest_xmax_index, containing_ymin_index, containing_ymax_index);

                double[,] extendednewintensities = null;
                double[] row = null;
                double[] newrow = null;

                if (fillwithZeroifdatarangetoosmall)
                {
                    // A new array starts all zero, and that zero is the fill for padded cells.
                    extendednewintensities = new double[new_xcount, new_ycount];
                    OperatorBase.Log.Debug(string.Format("extendednewintensities = new double[{0}, {1}]", new_xcount, new_ycount));

                    // Each r is a polar position of the measured block. Its azimuth values are
                    // copied into an array of new_xcount values shifted by azimuthminadded, then
                    // stored at polar position r + polarminadded. Example: azimuthminadded 1 and
                    // polarminadded 2 put measured cell (0, 0) at (1, 2).
                    for (int r = 0; r < containing_ycount; r++)
                    {
                        try
                        {
                            row = containingintensitymatrix.GetRow(r);
                            newrow = new double[new_xcount];
                            row.CopyTo(newrow, azimuthminadded);
                            extendednewintensities.SetRow(newrow, r + polarminadded);
                        }
                        catch (Exception ex)
                        {
                            OperatorBase.Log.Error("Error in SettingRange" + Environment.NewLine
                                + string.Format("GetRow({0}) with Length={1}", r, row.Length) + Environment.NewLine
                                + string.Format("newrow=new double[{0}]", new_xcount) + Environment.NewLine
                                + string.Format("row.CopyTo({0}, {1})", newrow, azimuthminadded) + Environment.NewLine
                                + string.Format("extendednewintensities.SetRow({0}, {1} + {2})", newrow, r, polarminadded) + Environment.NewLine
                                + ex.Message, ex);
                        }
                    }

                    result = new IntensityDistribution(intensityDistribution.CoordinateSystem,
                        extendedazimuthangles, extendedpolarangles, extendednewintensities, true);

                }
                else
                {
                    // Without fill, no padding ran, so the extended lists equal the filtered ones
                    // and the measured block fits them.
                    result = new IntensityDistribution(intensityDistribution.CoordinateSystem,
                        extendedazimuthangles, extendedpolarangles, containingintensitymatrix, true);
                }
            }
            catch (Exception ex)
            {
                // Any failure during the crop is logged, and the method returns null.
                OperatorBase.Log.Error(ex.Message, ex);
            }

            return result;
        }
    }
}
