/*
 * Merges two intensity distributions, each covering part of the polar range, into one distribution
 * spanning both. The public entry first removes symmetry and requires evenly spaced azimuth
 * angles. It then aligns the azimuth step sizes and works out which part faces down and which
 * faces up from their polar ranges. Next it flips one part so both share one orientation. The
 * private merge builds the combined polar angle list and fills each angle from the lower part
 * below the overlap, from the upper part above it, and from a weighted blend inside it. Exceptions
 * are caught inside these methods, and rejected inputs give a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using ELVIFEN.GeneralPhotometry.Operators;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Interpolations;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Holds only static methods and writes its diagnostics to the Log inherited from OperatorBase.
    /// </summary>
    public class MergeOperators : OperatorBase
    {
        /// <summary>
        /// only for testing purposes
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <param name="upperpartflip"></param>
        /// <param name="interpolateToHigherResolution"></param>
        /// <param name="correctPolarZeroToMean"></param>
        /// <returns></returns>
        public static Tuple<int, string, IntensityDistribution> TestMergeIntensityDistributions(
            IntensityDistribution lower,
            IntensityDistribution upper,
            FlipTypes upperpartflip = FlipTypes.C90_C270,
            bool interpolateToHigherResolution = false,
            bool correctPolarZeroToMean = true)
        {
            // Stays null if the merge call throws, so the caller then gets null instead of a
            // tuple.
            Tuple<int, string, IntensityDistribution> res = null;
            try
            {
                var easyrgb = MergeIntensityDistributions(lower, upper, upperpartflip, interpolateToHigherResolution, correctPolarZeroToMean);
                // The tuple carries code 0 and an empty message whether or not a distribution was
                // produced; a failed merge shows only as a null third item.
                var errorcode = 0;
                if (easyrgb != null)
                {
                    errorcode = 0;
                }
                res = new Tuple<int, string, IntensityDistribution>(errorcode, "", easyrgb);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return res;
        }


        /// <summary>
        /// Mergen von oberem und unterem Teil, wobei zwingend ein flip angelegt werden sollte,
        /// da sonst die überlappenden Teile nicht zusammen passen
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        /// <param name="upperpartflip"></param>
        /// <param name="interpolateToHigherResolution">Wenn false wird versucht das LCM bei raw kleinmachen zu finden</param>
        /// <param name="correctPolarZeroToMean"></param>
        /// <returns></returns>
        public static IntensityDistribution MergeIntensityDistributions(IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false, bool correctPolarZeroToMean = true)
        {
            // Every early exit below returns this as null, for example for uneven azimuth spacing
            // or an unsupported pair of directions.
            IntensityDistribution rgb = null;

            try
            {
                IntensityDistribution upper_corrected = null;
                IntensityDistribution lower_corrected = null;
                // Both parts are unsymmetrized so that the flips and the azimuth count check later
                // compare full data sets.
                if (lower.Symmetry != Symmetries.NoSymmetry) { lower = SymmetryOperators.Unsymmetrize(lower); }
                if (upper.Symmetry != Symmetries.NoSymmetry) { upper = SymmetryOperators.Unsymmetrize(upper); }
                // Both azimuth lists must be equidistant because the alignment below relies on a
                // single StepSize per part.
                if (!lower.AzimuthAngles.Equidistant || !upper.AzimuthAngles.Equidistant)
                {
                    return rgb;
                }
                var lower_resolution = lower.AzimuthAngles.StepSize;
                var upper_resolution = upper.AzimuthAngles.StepSize;
                // A differing start azimuth is only logged; only a differing step size leads to a
                // resolution change.
                if ((lower_resolution != upper_resolution)
                    || (lower.AzimuthAngles.Min != upper.AzimuthAngles.Min))
                {
                    if (lower.AzimuthAngles.Min != upper.AzimuthAngles.Min)
                    {
                        Log.Info("Die Startpunkte der Azimutwinkel passen nicht zusammen");
                    }
                    if (lower_resolution != upper_resolution)
                    {
                        Log.Info(string.Format("Resolutions do not match {0}° vs. {1}°", lower.AzimuthAngles.StepSize, upper.AzimuthAngles.StepSize));
                        var min_resolution = System.Math.Min(lower.AzimuthAngles.StepSize, upper.AzimuthAngles.StepSize);
                        var max_resolution = System.Math.Max(lower.AzimuthAngles.StepSize, upper.AzimuthAngles.StepSize);

                        // Interpolation moves the coarser part to the finer step: lower 5° and
                        // upper 15° give min_resolution 5°, so only upper is resampled to 5°.
                        if (interpolateToHigherResolution)
                        {
                            if (lower.AzimuthAngles.StepSize > min_resolution)
                            {
                                Log.Info(string.Format("changing lower resolution to {0}°", min_resolution));
                                lower = ResolutionOperators.ChangeAzimuthResolution(lower, min_resolution, true);
                            }
                            if (upper.AzimuthAngles.StepSize > min_resolution)
                            {
                                Log.Info(string.Format("changing upper resolution to {0}°", min_resolution));
                                upper = ResolutionOperators.ChangeAzimuthResolution(upper, min_resolution, true);
                            }
                        }
                        else
                        {

                            // Without interpolation, each part whose step is below le is coarsened
                            // to le from raw data if CanChangeRawAzimuthResolution allows it.
                            // Otherwise the mismatch stays, and the azimuth count check in
                            // MergeCorrectedData can later reject the pair.
                            var le = Tools.Math.Algebra.LCM(lower.AzimuthAngles.StepSize, upper.AzimuthAngles.StepSize);

                            if (lower.AzimuthAngles.StepSize < le)
                            {
                                Log.Info(string.Format("changing lower resolution to {0}°", le));
                                if (ResolutionOperators.CanChangeRawAzimuthResolution(lower, le))
                                {
                                    lower = ResolutionOperators.ChangeRawAzimuthResolution(
                                        lower,
                                        le,
                                        true);
                                }
                                else
                                {
                                    Log.Info(string.Format("Can't change raw resolution from {0} to {1}",
                                        lower.AzimuthAngles.StepSize, le));
                                }
                            }
                            if (upper.AzimuthAngles.StepSize < le)
                            {
                                Log.Info(string.Format("changing upper resolution to {0}°", le));
                                if (ResolutionOperators.CanChangeRawAzimuthResolution(upper, le))
                                {
                                    upper = ResolutionOperators.ChangeRawAzimuthResolution(
                                        upper,
                                        le,
                                        true);
                                }
                                else
                                {
                                    Log.Debug(string.Format("Can't change raw resolution from {0} to {1}",
                                        upper.AzimuthAngles.StepSize, le));
                                }
                            }
                        }
                    }
                }
                // A part marked UpDn is reclassified from its polar range. Starting at 0° and
                // ending below 180° makes it Down, and starting above 0° and ending at 180° makes
                // it Up. A part spanning 0° to 180° keeps UpDn. When lower or upper still refers
                // to the caller's argument, the caller sees the changed Direction.
                if (lower.Direction == LVKDirections.UpDn && upper.Direction == LVKDirections.UpDn)
                {
                    Log.Debug("lower.Direction == LVKDirections.UpDn && upper.Direction == LVKDirections.UpDn");
                    var lowpanglemin = lower.PolarAngles.Min;
                    var lowpanglemax = lower.PolarAngles.Max;
                    var uppanglemin = upper.PolarAngles.Min;
                    var uppanglemax = upper.PolarAngles.Max;
                    if (lowpanglemin == 0 && lowpanglemax < 180)
                    {
                        lower.Direction = LVKDirections.Down;
                    }
                    if (lowpanglemin > 0 && lowpanglemax == 180)
                    {
                        lower.Direction = LVKDirections.Up;
                    }
                    if (uppanglemin == 0 && uppanglemax < 180)
                    {
                        upper.Direction = LVKDirections.Down;
                    }
                    if (uppanglemin > 0 && uppanglemax == 180)
                    {
                        upper.Direction = LVKDirections.Up;
                    }
                }

                // With both parts facing down, the upper part gets an UpDown flip followed by the
                // upperpartflip azimuth flip, and the lower part is used as is.
                if (lower.Direction == LVKDirections.Down && upper.Direction == LVKDirections.Down)
                {
                    Log.Debug("lower.Direction == LVKDirections.Down && upper.Direction == LVKDirections.Down");
                    lower_corrected = lower;
                    upper_corrected = FlipOperators.Flip(FlipOperators.Flip(upper, FlipTypes.UpDown, correctPolarZeroToMean), upperpartflip, correctPolarZeroToMean);
                }
                else if (lower.Direction == LVKDirections.Up && upper.Direction == LVKDirections.Up)
                {
                    Log.Debug("lower.Direction == LVKDirections.Up && upper.Direction == LVKDirections.Up");
                    lower_corrected = FlipOperators.Flip(FlipOperators.Flip(lower, FlipTypes.UpDown, correctPolarZeroToMean), upperpartflip, correctPolarZeroToMean);
                    upper_corrected = upper;
                }
                else if (lower.Direction == LVKDirections.Down && upper.Direction == LVKDirections.Up)
                {
                    Log.Debug("lower.Direction == LVKDirections.Down && upper.Direction == LVKDirections.Up");
                    lower_corrected = lower;
                    upper_corrected = upper;
                }
                else if (lower.PolarAngles.Angles.Contains(0)
                     && !lower.PolarAngles.Angles.Contains(180)
                     && !upper.PolarAngles.Angles.Contains(0)
                     && upper.PolarAngles.Angles.Contains(180))
                {
                    lower_corrected = lower;
                    upper_corrected = upper;
                }
                else
                {
                    Log.Debug(string.Format("Directions state {0} and {1} not implemented", lower.Direction, upper.Direction));
                    return rgb;
                }
                // MergeCorrectedData takes the upper part first and the lower part second.
                if (upper_corrected != null && lower_corrected != null)
                {
                    rgb = MergeCorrectedData(upper_corrected, lower_corrected, correctPolarZeroToMean);
                }
                else
                {
                    Log.Debug("Die Quellverteilungen für das mergen sind nicht vorhanden");
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return rgb;
        }

        /// <summary>
        /// Combines two oriented parts into a new distribution over the union of their polar
        /// angles, with dn_corrected supplying the angles below the overlap and up_corrected those
        /// above it. Azimuth angles and the coordinate system are taken from dn_corrected.
        /// </summary>
        private static IntensityDistribution MergeCorrectedData(IntensityDistribution up_corrected,
            IntensityDistribution dn_corrected, bool correctPolarZeroToMean = true)
        {
            IntensityDistribution rgb = null;
            try
            {
                // Rows are combined by index, so both parts need the same number of azimuth
                // angles; otherwise null is returned.
                if (up_corrected.AzimuthAngles.Count != dn_corrected.AzimuthAngles.Count)
                {
                    Log.Debug("AzimuthAngles do not match");
                    return rgb;
                }
                // These are the polar angles present in both parts. The doubles are compared
                // exactly, so 85.0 and 85.0000001 would not count as shared.
                var schnitt = dn_corrected.PolarAngles.Angles.Intersect(up_corrected.PolarAngles.Angles).ToList();

                // An empty intersection makes Min throw, and the outer catch turns that into a
                // null result.
                var intersectionstart = schnitt.Min(); // 85°
                var intersectionend = schnitt.Max();  // 90°

                // Example: dn at 0°..90° and up at 85°..180° in 5° steps give schnitt 85° and 90°.
                // The merged list is then 0°..80°, 85°, 90°, 95°..180°, with each angle once.
                List<double> mypanglelist = new List<double>();
                mypanglelist.AddRange(dn_corrected.PolarAngles.Angles.Where(a => a < intersectionstart));
                mypanglelist.AddRange(schnitt);
                mypanglelist.AddRange(up_corrected.PolarAngles.Angles.Where(a => a > intersectionend));
                var mypanglelistAsc = new AngleList(mypanglelist);
                if (schnitt == null || schnitt.Count == 0)
                {
                    Log.Debug("No overlap in polar angles");
                }
                // A single shared angle is a seam rather than a band. Below it rows come from dn,
                // above it from up, and at the seam the two rows are compared by their sums.
                if (schnitt.Count == 1) // Knoten zwischen diesem Index und dem kleineren
                {
                    var index = schnitt.First();
                    int low_index = dn_corrected.PolarAngles.GetIndex(index);
                    int high_index = up_corrected.PolarAngles.GetIndex(index);
                    var low_row = dn_corrected.DIntensities.GetRow(low_index);
                    var high_row = up_corrected.DIntensities.GetRow(high_index);
                    var n_low = low_row.Sum();
                    var n_high = high_row.Sum();
                    var di = new double[dn_corrected.AzimuthAngles.Count, mypanglelistAsc.Count];
                    // With equal sums the seam keeps the dn row, because pangle > index is false
                    // there, and nothing is averaged.
                    if (n_low == n_high)
                    {
                        for (var i = 0; i < mypanglelistAsc.Count; i++) // je ein Wert pro Polar Winkel
                        {
                            // An exception for one polar angle is swallowed so the remaining
                            // angles are still filled.
                            try
                            {
                                var pangle = mypanglelistAsc[i];
                                int dn_index = dn_corrected.PolarAngles.GetIndex(pangle);
                                int up_index = up_corrected.PolarAngles.GetIndex(pangle);
                                double[] dnrow = null;
                                double[] uprow = null;
                                if (dn_index >= 0)
                                {
                                    dnrow = dn_corrected.DIntensities.GetRow(dn_index);
                                }
                                if (up_index >= 0)
                                {
                                    uprow = up_corrected.DIntensities.GetRow(up_index);
                                }
                                var sourcerow = dnrow;
                                if (pangle > index) { sourcerow = uprow; }
                                di.SetRow(sourcerow, i);
                            }
                            catch (Exception ex)
                            {
                                ex.Message.ToString();
                            }
                        }
                        // Azimuth angles come from dn_corrected, wrapped as a circular list, and
                        // correctPolarZeroToMean is passed on to the constructor.
                        rgb = new IntensityDistribution(
                            dn_corrected.CoordinateSystem,
                            new CircularAngleList(dn_corrected.AzimuthAngles.Angles, true),
                            mypanglelistAsc,
                            di,
                            correctPolarZeroToMean);
                        return rgb;
                    }
                    // With different sums the seam gets the mean of both rows: values 100 and 120
                    // at one azimuth give 0.5*100 + 0.5*120 = 110.
                    Log.Debug("Intensities from upper and lower part do not match! Mean intensity will be computed.");
                    for (var i = 0; i < mypanglelistAsc.Count; i++) // je ein Wert pro Polar Winkel
                    {
                        // An exception for one polar angle is swallowed so the remaining angles
                        // are still filled.
                        try
                        {
                            var pangle = mypanglelistAsc[i];
                            int dn_index = dn_corrected.PolarAngles.GetIndex(pangle);
                            int up_index = up_corrected.PolarAngles.GetIndex(pangle);
                            double[] dnrow = null;
                            double[] uprow = null;
                            if (dn_index >= 0)
                            {
                                dnrow = dn_corrected.DIntensities.GetRow(dn_index);
                            }
                            if (up_index >= 0)
                            {
                                uprow = up_corrected.DIntensities.GetRow(up_index);
                            }
                            var sourcerow = dnrow;
                            if (pangle < index)
                            {
                                sourcerow = dnrow;
                            }
                            else if (pangle == index)
                            {
                                sourcerow = low_row.ArrayMultiply(0.5).ArrayAdd(high_row.ArrayMultiply(0.5));
                            }
                            else
                            {
                                sourcerow = uprow;
                            }
                            di.SetRow(sourcerow, i);
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                        }
                    }
                    rgb = new IntensityDistribution(
                        dn_corrected.CoordinateSystem,
                        new CircularAngleList(dn_corrected.AzimuthAngles.Angles, true),
                        mypanglelistAsc,
                        di,
                        correctPolarZeroToMean);
                    return rgb;
                }
                Log.Debug(string.Format("Data overlap between intensitydistributions from {0}° to {1}°", 
                    schnitt.First(), schnitt.Last()));
                // These are the overlap band bounds. Angles on or between them are blended, and
                // angles outside come from one part only.
                var dn_Range = schnitt.First();  // 85°
                var up_Range = schnitt.Last();
                var diMerged = new double[dn_corrected.AzimuthAngles.Count, mypanglelistAsc.Count];
                for (int i = 0; i < mypanglelistAsc.Count; i++) // je ein Wert pro Polar Winkel
                {
                    try
                    {
                        var pangle = mypanglelistAsc[i];

                        double[] rowout = null;
                        int dn_index = dn_corrected.PolarAngles.GetIndex(pangle);
                        int up_index = up_corrected.PolarAngles.GetIndex(pangle);
                        double[] dnrow = null;
                        double[] uprow = null;
                        // A row is fetched only when its index lies inside that part's polar list;
                        // otherwise it stays null.
                        if (dn_index >= 0 && dn_index < dn_corrected.PolarAngles.Count)
                        {
                            dnrow = dn_corrected.DIntensities.GetRow(dn_index);
                        }
                        if (up_index >= 0 && up_index < up_corrected.PolarAngles.Count)
                        {
                            uprow = up_corrected.DIntensities.GetRow(up_index);
                        }
                        // Below the band only dn supplies data, and above it only up does. Every
                        // angle in the band comes from schnitt, so both rows exist there.
                        if (pangle < dn_Range)
                        {
                            rowout = dnrow;
                        }
                        else if (pangle > up_Range)
                        {
                            rowout = uprow;
                        }
                        else
                        {
                            try
                            {
                                double left_portion = 0;
                                double right_portion = 0;
                                // The weights are linear across the band. With dn_Range 85° and
                                // up_Range 90°, the angle 87.5° gives left 0.5 and right 0.5, 85°
                                // takes all of dn and 90° all of up.
                                ComputeTransition(pangle, dn_Range, up_Range, out left_portion, out right_portion,
                                    Tools.Math.Interpolations.InterpolationTypes.linear);
                                var a = dnrow.ArrayMultiply(left_portion);
                                var b = uprow.ArrayMultiply(right_portion);
                                rowout = a.ArrayAdd(b);
                            }
                            catch (Exception ex)
                            {
                                ex.Message.ToString();
                            }
                        }

                        diMerged.SetRow(rowout, i);
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                    }
                }
                rgb = new IntensityDistribution(
                    dn_corrected.CoordinateSystem,
                    new CircularAngleList(dn_corrected.AzimuthAngles.Angles, true),
                    mypanglelistAsc,
                    diMerged,
                    correctPolarZeroToMean);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
            return rgb;
        }

        /// <summary>
        /// Splits a position x between xstart and xend into two weights that sum to 1, left for the
        /// start side and right for the end side. For example, x 86 with start 85 and end 90 gives
        /// pportion 0.2, so left is 0.8 and right is 0.2.
        /// </summary>
        private static void ComputeTransition(double x, double xstart, double xend, out double left_portion, out double right_portion, Tools.Math.Interpolations.InterpolationTypes interpolation)
        {
            // MergeCorrectedData handles a one-angle overlap separately, so here xend is greater
            // than xstart.
            var pportion = (x - xstart) / (xend - xstart);
            // An out-of-range position is only logged and the weights are still computed, so
            // linear with 1.2 gives left -0.2 and right 1.2.
            if (pportion > 1 || pportion < 0)
            {
                Log.Debug(string.Format("Portion of {0} is not betweee {1} and {2}", x, xstart, xend));
            }
            switch (interpolation)
            {
                case InterpolationTypes.flat:
                {
                    // Flat picks one side fully: pportion 0.44 rounds to 0.4 and keeps the start
                    // side, while 0.46 rounds to 0.5 and takes the end side.
                    if (System.Math.Round(pportion, 1) < 0.5)
                    {
                        left_portion = 1; right_portion = 0;
                    }
                    else { left_portion = 0; right_portion = 1; };
                    break;
                }
                case InterpolationTypes.linear:
                {
                    left_portion = 1 - pportion; right_portion = pportion;
                    break;
                }
                // Quadratic and every other type use the same linear weights.
                case InterpolationTypes.quadratic:
                {
                    left_portion = 1 - pportion; right_portion = pportion;
                    break;
                }
                default:
                {
                    left_portion = 1 - pportion; right_portion = pportion;
                    break;
                }
            }
        }
    }
}
