/*
 * Detects and evens out small plane-to-plane scale differences in measured intensity tables. For
 * double tables, CorrectCPlanes asks CheckMeanValue about the rows at the coordinate system's
 * minimum and maximum polar angle. When that check returns false, CheckMeanValueCorrect rescales
 * the table in place with factors taken from those rows, and the result is wrapped in a new
 * IntensityDistribution. Quaternion tables have their own overloads that read only real parts:
 * there the per-row check itself rescales the table, and the per-row correction overwrites real
 * parts with the row mean. All checks share the two static tolerance fields.
 */
namespace ELVIFEN.GeneralPhotometry.Operators
{
    using System;
    using System.Linq;

    using ELVIFEN.Tools.Data;

    /// <summary>
    /// Every member is static, so the tolerance fields below are shared by all callers, and
    /// changing them alters every later check.
    /// </summary>
    public class CPlaneCorrectionOperators : OperatorBase
    {
        /// <summary>
        /// Fractional upper bound with two uses: the allowed relative deviation of each value from
        /// its row mean, and the exclusive limit on the largest |mean/value − 1| that still counts
        /// as correctable.
        /// </summary>
        public static double uppertolerance = 0.05;

        /// <summary>
        /// Exclusive lower bound on the largest |mean/value − 1|. A row whose deviations all stay
        /// at or below 0.001 counts as uniform and is not rescaled.
        /// </summary>
        public static double lowertolerance = 0.001;

        /// <summary>
        /// Returns the input object itself when CheckMeanValue reports true, and a new distribution
        /// over the corrected array when it reports false. It returns null if anything throws,
        /// because the exception is swallowed before newdistribution is assigned.
        /// </summary>
        public static IntensityDistribution CorrectCPlanes(
            IntensityDistribution distribution,
            CPlaneCorrection correctionmethod = CPlaneCorrection.Mean)
        {
            IntensityDistribution newdistribution = null;

            try
            {
                // CheckMeanValueCorrect scales this array's elements in place rather than building
                // a new one. The same array is then handed to the new distribution.
                var newintensites = distribution.DIntensities;

                // Correction runs only when at least one checked row reports false, meaning that
                // row shows a small correctable spread.
                if (!CheckMeanValue(
                        newintensites,
                        distribution.AzimuthAngles,
                        distribution.PolarAngles,
                        distribution.CoordinateSystem))
                {
                    CheckMeanValueCorrect(
                        ref newintensites,
                        distribution.AzimuthAngles,
                        distribution.PolarAngles,
                        distribution.CoordinateSystem,
                        correctionmethod);

                    newdistribution = new IntensityDistribution(
                        distribution.CoordinateSystem,
                        distribution.AzimuthAngles,
                        distribution.PolarAngles,
                        newintensites);
                }
                else
                {
                    newdistribution = distribution;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return newdistribution;
        }

        /// <summary>
        ///     Prüft ob die Mittelwerte der Phi-ebenen (bei Theta = 0° und 90°) für jede Phi-Ebene der gleichen Größenordnung
        ///     entsprechen.
        /// </summary>
        public static bool CheckMeanValue(
            double[,] intensities,
            CircularAngleList azimuthangles,
            AngleList polarangles,
            ISystemOfPlanes system)
        {
            // Starts true and is ANDed with each row result. It stays true when neither angle is
            // found or both rows report true, and turns false if either found row reports false.
            var mean_is_wrong = true;

            try
            {
                // A negative index means the angle is absent from polarangles, and that row is
                // skipped.
                var angleindex0 = polarangles.GetIndex(system.PolarAngleMinimum);
                var angleindex90 = polarangles.GetIndex(system.PolarAngleMaximum);

                if (angleindex0 >= 0)
                {
                    mean_is_wrong &= CheckMeanValue(intensities, angleindex0, system);
                }

                if (angleindex90 >= 0)
                {
                    mean_is_wrong &= CheckMeanValue(intensities, angleindex90, system);
                }
            }
            catch (Exception ex)
            {
                // An exception rethrown by the per-row check, such as the one for an empty row, is
                // swallowed here, and the value accumulated so far is returned.
                ex.Message.ToString();
            }

            return mean_is_wrong;
        }

        /// <summary>
        ///     Korrigiert die Winkelabhängigkeit des Lichtstärkeverteilungskörpers, der durch fehlerhafte Messung entstanden ist.
        ///     Die Winkelabhängigkeit in Theta und in beide Richtungen (phi =0° und phi =180° wird auf den Mittelwert der
        ///     Werte bei Theta  = 0° und Theta =90° korrigiert.
        /// </summary>
        /// <param name="intensities">Lichtstärkewerte</param>
        /// <param name="azimuthangles">Azimuwinkel</param>
        /// <param name="polarangles">Polarwinkel</param>
        /// <param name="system">Koordinatensystem der Ebenen</param>
        /// <returns>wurde etwas korrigiert</returns>
        public static bool CheckMeanValueCorrect(
            ref double[,] intensities,
            CircularAngleList azimuthangles,
            AngleList polarangles,
            ISystemOfPlanes system,
            CPlaneCorrection correctionmethod = CPlaneCorrection.Mean)
        {
            var witch_correction = false;

            try
            {
                var angleindex0 = polarangles.GetIndex(system.PolarAngleMinimum);
                var angleindex90 = polarangles.GetIndex(system.PolarAngleMaximum);

                if (angleindex0 >= 0)
                {
                    // Both rows are handled in turn on the same array. If both qualify, the table
                    // is scaled twice, and the second factors come from data the first pass
                    // already scaled.
                    witch_correction |= CheckMeanValueCorrect(ref intensities, angleindex0, system, correctionmethod);
                }

                if (angleindex90 >= 0)
                {
                    witch_correction |= CheckMeanValueCorrect(ref intensities, angleindex90, system, correctionmethod);
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return witch_correction;
        }

        /// <summary>
        /// Returns false only for a correctable row: every value is at least
        /// nocorrectionlowermaxpercentage of the table maximum, every value lies within
        /// uppertolerance of the row mean, and the largest |mean/value − 1| lies strictly between
        /// the two tolerances. Example: row [100, 102, 98] has mean 100, factors 1, 0.98039…,
        /// 1.02041… and a largest deviation of ≈0.0204, so it returns false. Row [100, 100, 100]
        /// has deviation 0 and returns true.
        /// </summary>
        private static bool CheckMeanValue(
            double[,] intensities,
            int index,
            ISystemOfPlanes system,
            double nocorrectionlowermaxpercentage = 0.1)
        {
            var mean_is_wrong = true;

            try
            {
                // The low-value threshold is taken from the whole table, not this row. With the
                // default 0.1 and a table maximum of 500, any row value below 50 keeps the result
                // true.
                var maxOfIntensities = Arrays.Max2D(intensities);

                var values = Arrays.GetRow(intensities, index);

                var exitLoop = false;

                for (var ii = 0; ii < values.Length; ii++)
                {
                    if (values[ii] < maxOfIntensities * nocorrectionlowermaxpercentage)
                    {
                        exitLoop = true;
                        break;
                    }
                }

                // For an empty row this is 0/0 = NaN, and the later Max over an empty array
                // throws; that exception is wrapped and rethrown below.
                var mean = values.Sum() / values.Length;

                var followsTolerance = FollowsMeanTolerance(mean, values, uppertolerance);
                if (!exitLoop && followsTolerance)
                {
                    var corrections = new double[values.Length];
                    var corrections1 = new double[values.Length];

                    for (var ii = 0; ii < values.Length; ii++)
                    {

                        // A zero mean or value gets factor 1 and deviation 0 instead of a division
                        // by zero.
                        if (mean == 0 || values[ii] == 0)
                        {
                            corrections[ii] = 1;
                            corrections1[ii] = 0;
                        }
                        else
                        {
                            // Rounding to 13 decimals makes ratios that differ from 1 only by
                            // floating-point noise come out as exactly 1.
                            corrections[ii] = Math.Round(mean / values[ii], 13);
                            corrections1[ii] = Math.Abs(corrections[ii] - 1);
                        }
                    }

                    var max_correction = corrections1.Max();
                    if (max_correction < uppertolerance && max_correction > lowertolerance)
                    {
                        mean_is_wrong = false;
                    }
                    else
                    {
                        mean_is_wrong = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return mean_is_wrong;
        }

        /// <summary>
        /// Stops at the first value with |value − mean| / mean &gt; meantolerance. With mean 100
        /// and tolerance 0.05, 106 fails and 95 passes. With a zero mean the quotient is NaN for a
        /// zero value, which passes, and infinite for a nonzero value, which fails.
        /// </summary>
        private static bool FollowsMeanTolerance(double mean, double[] values, double meantolerance)
        {
            var meaningoodtendency = true;

            for (var ii = 0; ii < values.Length; ii++)
            {
                if (Math.Abs((values[ii] - mean) / mean) > meantolerance)
                {
                    meaningoodtendency = false;
                    break;
                }
            }

            return meaningoodtendency;
        }

        /// <summary>
        ///     Prüft ob die Mittelwerte der Phi-ebenen (bei Theta = 0° und 90°) für jede Phi-Ebene der gleichen Größenordnung
        ///     entsprechen.
        ///     Falls nicht, so werden beide Phi-ebenen in den zugehörigen Theta-Winkelverteilungen an diese angepasst.
        /// </summary>
        /// <param name="intensities">Lichtstärkewerte</param>
        /// <param name="system">Koordinatensystem der Ebenen</param>
        /// <returns>wurde etwas korrigiert</returns>
        public static bool CheckMeanValueCorrect(
            ref double[,] intensities,
            int index,
            ISystemOfPlanes system,
            CPlaneCorrection correctionmethod = CPlaneCorrection.Mean)
        {
            var witch_correction = false;

            try
            {
                // A false result guarantees the row holds no zero, since every value is then at
                // least 10 % of the table maximum. So the divisions below are defined.
                if (!CheckMeanValue(intensities, index, system))
                {
                    var values = Arrays.GetRow(intensities, index);
                    var corrections = new double[values.Length];
                    var corrections1 = new double[values.Length];

                    var mean = Arrays.Mean(values);
                    var minimum = values.Min();
                    var maximum = values.Max();

                    for (var ii = 0; ii < values.Length; ii++)
                    {
                        // Each factor maps the value at ii onto the chosen target. For row [100,
                        // 102, 98], Minimum gives 0.98, 0.96078…, 1 and Maximum gives 1.02, 1,
                        // 1.04082…. Mean divides the Arrays.Mean result by each value, and None
                        // gives 1. An enum value matched by no case leaves the factor at 0.
                        switch (correctionmethod)
                        {
                            case CPlaneCorrection.None:
                                corrections[ii] = 1;
                                break;
                            case CPlaneCorrection.Mean:
                                corrections[ii] = Math.Round(mean / values[ii], 13);
                                break;
                            case CPlaneCorrection.Minimum:
                                corrections[ii] = Math.Round(minimum / values[ii], 13);
                                break;
                            case CPlaneCorrection.Maximum:
                                corrections[ii] = Math.Round(maximum / values[ii], 13);
                                break;
                        }

                        corrections1[ii] = Math.Abs(corrections[ii] - 1);
                    }

                    // Factor ii multiplies every entry intensities[ii, *], so the row must have at
                    // least GetLength(0) entries. Otherwise an IndexOutOfRangeException is wrapped
                    // and rethrown.
                    for (var ii = 0; ii < intensities.GetLength(0); ii++)
                    {
                        var correction = corrections[ii];
                        for (var jj = 0; jj < intensities.GetLength(1); jj++)
                        {
                            var value = intensities[ii, jj] * correction;
                            intensities[ii, jj] = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return witch_correction;
        }

        /// <summary>
        ///     Prüft ob die Mittelwerte der Z-ebenen (bei Theta = 90° und 180°) für jede Z-Ebene der gleichen Größenordnung
        ///     entsprechen.
        /// </summary>
        public static bool CheckMeanValue(
            Quaternion[,] intensities,
            CircularAngleList polarangles,
            AngleList azimuthangles,
            ISystemOfPlanes system)
        {
            var mean_is_wrong = true;

            try
            {
                // Indices are looked up in the AngleList argument using the system's polar minimum
                // and maximum. Each per-row call may already rescale intensities, so this check
                // changes the array it is given.
                var angleindex0 = azimuthangles.GetIndex(system.PolarAngleMinimum);
                var angleindex90 = azimuthangles.GetIndex(system.PolarAngleMaximum);

                if (angleindex0 >= 0)
                {
                    mean_is_wrong &= CheckMeanValue(intensities, angleindex0);
                }

                if (angleindex90 >= 0)
                {
                    mean_is_wrong &= CheckMeanValue(intensities, angleindex90);
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return mean_is_wrong;
        }

        /// <summary>
        ///     Korrigiert die Winkelabhängigkeit des Lichtstärkeverteilungskörpers, der durch fehlerhafte Messung entstanden ist.
        ///     Die Winkelabhängigkeit in Phi und in beide Richtungen (theta = 90° und theta = 270° wird auf den Mittelwert der
        ///     Werte bei Phi = 90° korrigiert.
        /// </summary>
        /// <param name="intensities">Lichtstärkewerte</param>
        /// <param name="azimuthangles">Azimuwinkel</param>
        /// <param name="polarangles">Polarwinkel</param>
        /// <param name="system">Koordinatensystem der Ebenen</param>
        /// <returns>wurde etwas korrigiert</returns>
        public static bool CheckMeanValueCorrect(
            ref Quaternion[,] intensities,
            CircularAngleList polarangles,
            AngleList azimuthangles,
            ISystemOfPlanes system)
        {
            var witch_correction = false;

            try
            {
                // Indices come from the AngleList argument. The result is true if either found row
                // had its real parts replaced.
                var angleindex90 = azimuthangles.GetIndex(system.PolarAngleMinimum);
                var angleindex270 = azimuthangles.GetIndex(system.PolarAngleMaximum);

                if (angleindex90 >= 0)
                {
                    witch_correction |= CheckMeanValueCorrect(ref intensities, angleindex90, system);
                }

                if (angleindex270 >= 0)
                {
                    witch_correction |= CheckMeanValueCorrect(ref intensities, angleindex270, system);
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return witch_correction;
        }

        /// <summary>
        ///     Prüft ob die Mittelwerte der Theta-ebenen (bei phi = 90° und phi = 270°) für jede Theta-Ebene der gleichen
        ///     Größenordnung
        ///     entsprechen.
        /// </summary>
        public static bool CheckMeanValue(Quaternion[,] intensities, int index)
        {
            // Returns true only after rescaling, which happens when the largest |mean/value − 1|
            // over the real parts lies strictly between the tolerances. There is no low-value
            // guard or mean-tolerance test here. A zero real part with a nonzero mean gives an
            // infinite factor, which keeps the result false.
            var mean_is_wrong = false;

            try
            {
                var values = Arrays.GetRow(intensities, index);
                var corrections = new double[values.Length];
                var corrections1 = new double[values.Length];
                var mean = values.Sum(q => q.Real) / values.Length;
                var exitLoop = false;

                for (var ii = 0; ii < values.Length; ii++)
                {
                    corrections[ii] = Math.Round(mean / values[ii].Real, 13);
                    corrections1[ii] = Math.Abs(corrections[ii] - 1);
                }

                var max_correction = corrections1.Max();
                if (max_correction < uppertolerance && max_correction > lowertolerance)
                {
                    exitLoop = true;
                }

                if (exitLoop)
                {
                    mean_is_wrong = true;
                    // Slice intensities[ii, *] is multiplied by factor ii for every ii below the
                    // row length. Example: real parts [100, 102, 98] scale slices 0 to 2 by 1,
                    // 0.98039… and 1.02041….
                    for (var ii = 0; ii < values.Length; ii++)
                    {
                        for (var jj = 0; jj < intensities.GetLength(1); jj++)
                        {
                            intensities[ii, jj] *= corrections[ii];
                        }

                        var nowmean = Math.Round(intensities[ii, index].Real / mean, 10);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return mean_is_wrong;
        }

        /// <summary>
        ///     Prüft ob die Mittelwerte der Theta-ebenen (bei phi = 90° und phi = 270°) für jede Theta-Ebene der gleichen
        ///     Größenordnung
        ///     entsprechen.
        ///     Falls nicht, so werden beide Theta-ebenen in den zugehörigen Phi-Winkelverteilungen an diese angepasst.
        /// </summary>
        public static bool CheckMeanValueCorrect(ref Quaternion[,] intensities, int index, ISystemOfPlanes system)
        {
            // Any real part that differs from the mean at all triggers the correction, since no
            // tolerance applies. Real parts [2, 4] become [3, 3] and return true, while [3, 3]
            // returns false.
            var witch_correction = false;
            try
            {
                var values = Arrays.GetRow(intensities, index);
                var mean = values.Sum(q => q.Real) / values.Length;
                var do_correction = false;
                for (var ii = 0; ii < values.Length; ii++)
                {
                    if (values[ii].Real != mean)
                    {
                        do_correction = true;
                        break;
                    }
                }

                if (do_correction)
                {
                    witch_correction = true;
                    // Writes intensities[ii, index] for each ii below the row length, keeping each
                    // quaternion's imaginary parts and replacing only its real part.
                    for (var ii = 0; ii < values.Length; ii++)
                    {
                        var old = intensities[ii, index];
                        intensities[ii, index] = new Quaternion(mean, old.ImagX, old.ImagY, old.ImagZ);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return witch_correction;
        }
    }

}
