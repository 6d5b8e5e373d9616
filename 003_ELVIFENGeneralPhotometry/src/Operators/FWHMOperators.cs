/*
 * Finds the polar angles at which an intensity distribution's planes cross a fraction of a
 * reference intensity, and turns them into beam-width angles. GetPercentileAngles picks a
 * reference level for each azimuth plane. FindPrecentileCandidates then interpolates every rising
 * or falling crossing of that level into a PrecentileCandidate. CalcFWHMAngles combines these
 * candidates into a six-value result: in a C-gamma system it pairs opposite principal planes
 * through AnalyseAngles, and otherwise it averages across all planes. ComputeFWHMAngles takes a
 * separate path over raw plane columns through FindAngles, which uses fwtm_decision_factor to
 * choose between two falling crossings. The only static state is the logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ELVIFEN.GeneralPhotometry.Enums;
using ELVIFEN.Tools;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math.Interpolations;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class FWHMOperators
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Used by FindAngles when a column has exactly two falling crossings. If the highest
        /// sample between them divided by the search level exceeds this factor, the last crossing
        /// pair is taken; otherwise the first. Example: level 50 and an in-between peak of 120 give
        /// 2.4 &gt; 2, so the last pair is taken.
        /// </summary>
        public const double fwtm_decision_factor = 2.0;
        /// <summary>
        /// Calculates the full-width-half-maximum angles of a distribution
        /// </summary>
        /// <param name="distribution">the distribution</param>
        /// <param name="percentile">the percentile to calc the angles for, default is full-width-half-maximum</param>
        /// <param name="maximumDefinition">the definition of the maximum</param>
        /// <returns>the fwhm angles</returns>
        public static double[] CalcFWHMAngles(IntensityDistribution distribution,
            double percentile = 0.5,
            MaximumDefinition maximumDefinition = MaximumDefinition.WithinEachPlane)
        {
            // Slots 0, 2 and 4 hold the first edge, second edge and width of the 0/180 plane pair;
            // slots 1, 3 and 5 hold the same for 90/270. Any slot that no branch assigns stays 0.
            double[] fwhm_angles = new double[6];
            // Holds one candidate array per full azimuth angle, in azimuth order; the argument
            // order matches GetPercentileAngles, whose maximum comes before percentile.
            var fwtm_angles_temp = GetPercentileAngles(distribution, maximumDefinition, percentile);
            if (distribution.CoordinateSystem is CGammaSystem)
            {
                // The paired analysis runs only when all four principal planes exist; any other
                // plane set falls through to the reduced handling below.
                if (distribution.AzimuthAngles.FullAngles.Contains(0) &&
                    distribution.AzimuthAngles.FullAngles.Contains(90) &&
                    distribution.AzimuthAngles.FullAngles.Contains(180) &&
                    distribution.AzimuthAngles.FullAngles.Contains(270))
                {
                    // These positions index fwtm_angles_temp, which has exactly one entry per full
                    // azimuth angle.
                    int[] indices = new int[] {
                        distribution.AzimuthAngles.GetIndex(0.0),
                        distribution.AzimuthAngles.GetIndex(90.0),
                        distribution.AzimuthAngles.GetIndex(180.0),
                        distribution.AzimuthAngles.GetIndex(270.0)};
                    var angles0 = fwtm_angles_temp[indices[0]];
                    var angles90 = fwtm_angles_temp[indices[1]];
                    var angles180 = fwtm_angles_temp[indices[2]];
                    var angles270 = fwtm_angles_temp[indices[3]];

                    var array_0_180 = angles0.Reverse().Concat(angles180).ToArray();

                    var array_90_270 = angles90.Reverse().Concat(angles270).ToArray();

                    // Each opposite pair yields [first edge, second edge, absolute difference],
                    // taken from the crossing directions found on each side.
                    double[] result_0_180 = AnalyseAngles(angles0, angles180, distribution.Direction);
                    double[] result_90_270 = AnalyseAngles(angles90, angles270, distribution.Direction);

                    // Interleaves the two plane pairs so that even slots belong to 0/180 and odd
                    // slots to 90/270.
                    fwhm_angles[0] = result_0_180[0];
                    fwhm_angles[2] = result_0_180[1];
                    fwhm_angles[4] = result_0_180[2];
                    fwhm_angles[1] = result_90_270[0];
                    fwhm_angles[3] = result_90_270[1];
                    fwhm_angles[5] = result_90_270[2];

                    return fwhm_angles;
                }
                else
                {
                    if (!distribution.AzimuthAngles.FullAngles.Contains(0))
                        _log.Info("distribution does not contain 0°");
                    if (!distribution.AzimuthAngles.FullAngles.Contains(90))
                        _log.Info("distribution does not contain 90°");
                    if (!distribution.AzimuthAngles.FullAngles.Contains(180))
                        _log.Info("distribution does not contain 180°");
                    if (!distribution.AzimuthAngles.FullAngles.Contains(270))
                        _log.Info("distribution does not contain 270°");
                    // Collects the first candidate of every plane that has at least one crossing.
                    List<PrecentileCandidate> cand_sum = new List<PrecentileCandidate>();
                    for (int i = 0; i < fwtm_angles_temp.Length; i++)
                    {
                        if (fwtm_angles_temp[i] != null && fwtm_angles_temp[i].Length > 0)
                            cand_sum.Add(fwtm_angles_temp[i].First());
                    }
                    // Proceeds only if every plane contributed a candidate; a single plane without
                    // crossings makes the method return null.
                    if (cand_sum.Count == fwtm_angles_temp.Length)
                    {
                        // Arithmetic mean of the first-candidate angles, e.g. 20 and 22 give 21.
                        double median = Arrays.Mean(cand_sum.Cast<PrecentileCandidate>().Select(pc => pc.Angle).ToArray());
                        // Special case for a distribution holding 0 and 180 but neither 90 nor
                        // 270. It reads entries 0 and 1 directly and reports the doubled mean as
                        // the width, e.g. {a, 0, n, 0, 42, 0} for a mean of 21.
                        if (distribution.AzimuthAngles.FullAngles.Contains(0) &&
                            !distribution.AzimuthAngles.FullAngles.Contains(90) &&
                            distribution.AzimuthAngles.FullAngles.Contains(180) &&
                            !distribution.AzimuthAngles.FullAngles.Contains(270))
                        {
                            // If indexing or First fails here, the exception is caught and
                            // fwhm_angles stays the zero-filled array.
                            try
                            {
                                fwhm_angles = new double[]
                                {
                                fwtm_angles_temp[0].First().Angle,
                                0,
                                fwtm_angles_temp[1].First().NegativeAngle,
                                0,
                                2.0*median,
                                0,
                                };
                            }
                            catch (Exception e)
                            {
                                string msg = e.Message;
                            }
                        }
                        // Plane sets other than the 0/180 special case return the zero-filled
                        // array.
                        return fwhm_angles;
                    }
                    else
                        return null;
                }
            }
            else
            {
                // Outside C-gamma systems, inner (rising) and outer (falling) edge angles are
                // summed over all planes and then averaged.
                double angle0 = 0;
                double angle90 = 0;
                double sum_indices = 0;
                for (int i = 0; i < fwtm_angles_temp.Length; i++)
                {
                    var item = fwtm_angles_temp[i];
                    // A single falling crossing counts as the outer edge and a single rising
                    // crossing as the inner edge. A single Static candidate is neither summed nor
                    // counted.
                    if (item.Length == 1)
                    {
                        if (item[0].Direction == ValueDirections.Decreasing)
                        {
                            angle90 += item.Last().Angle;
                            sum_indices++;
                            continue;
                        }
                        else if (item[0].Direction == ValueDirections.Increasing)
                        {
                            angle0 += item.Last().Angle;
                            sum_indices++;
                            continue;
                        }
                    }
                    else if (item.Length == 2)
                    {
                        // With two crossings, the first is taken as the inner edge and the last as
                        // the outer edge.
                        angle0 += item.First().Angle;
                        angle90 += item.Last().Angle;
                        sum_indices++;
                    }
                    else
                    {
                        // Planes with no crossings or more than two crossings are logged and left
                        // out of the average.
                        _log.Warn(string.Format("Candidates.Length={0}", item.Length));
                    }
                }
                // If no plane was counted, sum_indices is 0 and both averages become NaN (0/0);
                // both tests below then fail and the zero array is returned.
                angle0 = angle0 / sum_indices;
                angle90 = angle90 / sum_indices;
                // A positive inner and outer edge give a ring-shaped beam whose width is their
                // difference, e.g. 10 and 30 give {10,10,30,30,20,20}.
                if (angle0 > 0 && angle90 > 0)
                {
                    fwhm_angles = new double[] { angle0, angle0, angle90, angle90, angle90 - angle0, angle90 - angle0 };
                }
                else if (angle0 == 0 && angle90 > 0)
                {
                    // With no inner edge, the beam is treated as symmetric about the axis, e.g. 25
                    // gives {25,25,-25,-25,50,50}. Any other combination leaves zeros.
                    fwhm_angles = new double[] { angle90, angle90, -angle90, -angle90, 2 * angle90, 2 * angle90 };
                }
                return fwhm_angles;
            }
        }
        /// <summary>
        /// Analyses the angles of the distribution for x and y azimuth, if there is only left or right value of the maximum
        /// </summary>
        /// <param name="angles0">left values at x azimuth</param>
        /// <param name="angles180">right values at x azimuth</param>
        private static double[] AnalyseAngles(PrecentileCandidate[] angles0, PrecentileCandidate[] angles180, LVKDirections direction)
        {
            // Slot 0 is the first edge, slot 1 the second edge, and slot 2 their absolute
            // difference.
            double[] fwhm_angles = new double[3];
            // When one side has no crossings, both edges come from the other side;
            // FirstOrDefault/LastOrDefault return the default candidate when none of that direction exists,
            // so that edge is then taken as zero.
            if (angles180.Length == 0)
            {
                // First rising crossing on the 0 side.
                fwhm_angles[0] = angles0.Select(c => c).Where(delegate (PrecentileCandidate c)
                {
                    return c.Direction == ValueDirections.Increasing;
                }).Select(c => c).FirstOrDefault().Angle;
                // Last falling crossing on the 0 side.
                fwhm_angles[1] = angles0.Select(c => c).Where(delegate (PrecentileCandidate c)
                {
                    return c.Direction == ValueDirections.Decreasing;
                }).Select(c => c).LastOrDefault().Angle;
                fwhm_angles[2] = Math.Abs(fwhm_angles[1] - fwhm_angles[0]);
            }
            else if (angles0.Length == 0)
            {
                // Only the 180 side has crossings, so both edges use its candidates'
                // NegativeAngle.
                fwhm_angles[0] = angles180.Select(c => c).Where(delegate (PrecentileCandidate c)
                {
                    return c.Direction == ValueDirections.Increasing;
                }).Select(c => c).FirstOrDefault().NegativeAngle;
                fwhm_angles[1] = angles180.Select(c => c).Where(delegate (PrecentileCandidate c)
                {
                    return c.Direction == ValueDirections.Decreasing;
                }).Select(c => c).LastOrDefault().NegativeAngle;
                fwhm_angles[2] = Math.Abs(fwhm_angles[1] - fwhm_angles[0]);
            }
            else
            {
                // This merged sequence is used only to find out which crossing directions occur
                // across both sides.
                var angles = angles0.Reverse().Concat(angles180).ToArray();
                var angles_dec = angles.Where(c => c.Direction == ValueDirections.Decreasing).ToArray();
                var angles_inc = angles.Where(c => c.Direction == ValueDirections.Increasing).ToArray();
                // Only falling crossings: the first falling crossing on the 0 side and the last
                // falling crossing on the 180 side.
                if (angles_inc.Length == 0 && angles_dec.Length != 0)
                {
                    fwhm_angles[0] = angles0.Where(c => c.Direction == ValueDirections.Decreasing).FirstOrDefault().Angle;
                    fwhm_angles[1] = angles180.Where(c => c.Direction == ValueDirections.Decreasing).LastOrDefault().NegativeAngle;
                }
                else if (angles_dec.Length == 0 && angles_inc.Length != 0)
                {
                    // Only rising crossings: the same first/last choice applied to rising
                    // candidates.
                    fwhm_angles[0] = angles0.Where(c => c.Direction == ValueDirections.Increasing).FirstOrDefault().Angle;
                    fwhm_angles[1] = angles180.Where(c => c.Direction == ValueDirections.Increasing).LastOrDefault().NegativeAngle;
                }
                else if (angles_dec.Length != 0 && angles_inc.Length != 0)
                {
                    // When both directions occur, falling crossings are preferred, as in the
                    // falling-only case. If neither occurs, both edges stay 0.
                    fwhm_angles[0] = angles0.Where(c => c.Direction == ValueDirections.Decreasing).FirstOrDefault().Angle;
                    fwhm_angles[1] = angles180.Where(c => c.Direction == ValueDirections.Decreasing).LastOrDefault().NegativeAngle;
                }
                fwhm_angles[2] = Math.Abs(fwhm_angles[1] - fwhm_angles[0]);
            }
            return fwhm_angles;
        }
        /// <summary>
        /// Returns one candidate array per full azimuth angle, never null, with empty arrays for
        /// planes that have no crossings.
        /// </summary>
        public static PrecentileCandidate[][] GetPercentileAngles(IntensityDistribution distribution, MaximumDefinition maximum = MaximumDefinition.BeamMaximum, double percentile = 0.50)
        {
            double refintensity = 0;
            // The values 0 and -1 act as sentinels resolved per plane in the loop below. A
            // BeamMaximum or CenterBeamIntensity of exactly 0 therefore also ends up using the
            // plane maximum.
            switch (maximum)
            {
                case MaximumDefinition.WithinEachPlane:
                    refintensity = 0;
                    break;
                case MaximumDefinition.BeamMaximum:
                    refintensity = distribution.Maximum;
                    break;
                case MaximumDefinition.CenterBeamIntensity:
                    refintensity = distribution.CenterBeamIntensity;
                    break;
                case MaximumDefinition.WithinOppositePlanes:
                    refintensity = -1;
                    break;
                default:
                    break;
            }
            List<PrecentileCandidate>[] foundAngles = new List<PrecentileCandidate>[distribution.AzimuthAngles.FullCount];
            double[] maxima = new double[distribution.AzimuthAngles.FullCount];

            for (int i = 0; i < foundAngles.Length; i++)
            {
                double intensityMax = refintensity;
                if (intensityMax == 0)
                    intensityMax = distribution.PlaneMaxima[i];
                if (intensityMax == -1)
                {
                    var max0 = distribution.PlaneMaxima[i];
                    double max180 = 0;
                    // Pairs plane i with plane i + n/2, or i - n/2 in the upper half. For example,
                    // with 24 planes, plane 3 pairs with plane 15.
                    if (i < foundAngles.Length / 2)
                        max180 = distribution.PlaneMaxima[i + foundAngles.Length / 2];
                    else
                        max180 = distribution.PlaneMaxima[i - foundAngles.Length / 2];
                    intensityMax = Math.Max(max0, max180);
                }
                maxima[i] = intensityMax;
                // For example, a reference of 1000 with percentile 0.5 searches for 500.
                double intensityFound = intensityMax * percentile;
                foundAngles[i] = FindPrecentileCandidates(distribution, i, intensityFound, intensityMax);
            }

            // Replaces empty lists with empty arrays so that callers can read Length without null
            // checks.
            PrecentileCandidate[][] fwhmangles = new PrecentileCandidate[foundAngles.Length][];
            for (int i = 0; i < foundAngles.Length; i++)
            {
                if (foundAngles[i].Count > 0)
                    fwhmangles[i] = foundAngles[i].ToArray();
                else
                    fwhmangles[i] = new PrecentileCandidate[0];
            }
            return fwhmangles;
        }
        private static List<PrecentileCandidate> FindPrecentileCandidates(IntensityDistribution distribution, int azimuthindex, double leveltofind, double maximum)
        {
            // The distribution's overall maximum, used only for the 10% filter at the end.
            double refrencecandela = distribution.Maximum;

            var indices = new List<(int, int)>();
            double[] columnvalues = distribution.GetAllPolarIntensities(azimuthindex);
            // If the plane never reaches the level, it has no crossings.
            if (columnvalues.Max() < leveltofind)
                return new List<PrecentileCandidate>();
            // Records each neighbouring pair that reaches or leaves the level. A sample exactly
            // equal to the level counts as having reached it.
            for (int i = 1; i < columnvalues.Length; i++)
            {
                if (columnvalues[i - 1] < leveltofind && columnvalues[i] >= leveltofind)
                {
                    indices.Add((i - 1, i));
                }
                if (columnvalues[i - 1] >= leveltofind && columnvalues[i] < leveltofind)
                {
                    indices.Add((i - 1, i));
                }
            }
            List<PrecentileCandidate> candidates = new List<PrecentileCandidate>();
            for (int i = 0; i < indices.Count; i++)
            {
                // Assumes the column's sample i belongs to PolarAngles[i].
                double startOfCandidate = distribution.PolarAngles[indices[i].Item1];
                double endOfCandidate = distribution.PolarAngles[indices[i].Item2];
                double value1 = distribution[azimuthindex, indices[i].Item1];
                double value2 = distribution[azimuthindex, indices[i].Item2];
                // The crossing angle is interpolated from the two samples that bracket the level.
                double newAngle = LinearInterpolation.Interpolate(leveltofind, value1, value2, startOfCandidate, endOfCandidate);
                ValueDirections direction = ValueDirections.Static;
                if (value1 < leveltofind && value2 >= leveltofind)
                {
                    direction = ValueDirections.Increasing;
                }
                else if (value1 >= leveltofind && value2 < leveltofind)
                {
                    direction = ValueDirections.Decreasing;
                }
                PrecentileCandidate candidate = new PrecentileCandidate()
                {
                    StartAngle = startOfCandidate,
                    EndAngle = endOfCandidate,
                    Angle = newAngle,
                    Direction = direction,
                    FindLevel = leveltofind,
                    Maximum = maximum,
                };
                // A plane keeps its candidates only if its reference intensity exceeds 10% of the
                // distribution maximum. For a maximum of 1000, the reference must exceed 100, so a
                // weak plane returns an empty list.
                if (candidate.Maximum > refrencecandela * 0.1) candidates.Add(candidate);
            }
            return candidates;
        }
        /// <summary>
        /// Halbwertsbreite je Ebene
        /// </summary>
        public static double[] ComputeFWHMAngles(IntensityDistribution distribution, MaximumDefinition maximum = MaximumDefinition.BeamMaximum, double relintensity = 0.5)
        {
            // Runtime is measured and logged at Info level.
            Stopwatch sw = Stopwatch.StartNew();

            double[] result = new double[distribution.AzimuthAngles.FullCount];
            double[][] hwhm = new double[distribution.AzimuthAngles.FullCount][];
            // The default level is relintensity times the beam maximum. CenterBeamIntensity mode
            // replaces it, and WithinEachPlane mode recomputes it per plane.
            double candela = relintensity * distribution.Maximum;

            if (maximum == MaximumDefinition.CenterBeamIntensity)
            {
                candela = relintensity * distribution.CenterBeamIntensity;
                // A non-positive center-beam level falls back to the beam maximum.
                if (candela <= 0)
                {
                    _log.Error($"The CenterBeamIntensity is {candela} so the maximum is taken");
                    candela = relintensity * distribution.Maximum;
                }
            }
            for (int i = 0; i < distribution.AzimuthAngles.FullCount; i++)
            {
                if (maximum == MaximumDefinition.WithinEachPlane)
                    candela = relintensity * distribution.PlaneMaxima[i];
                hwhm[i] = ComputeFWHMAngles(distribution, i, candela);
                // Each plane's result is the first angle FindAngles returns; it stays 0 when
                // FindAngles gives null or nothing.
                if (hwhm[i] != null && hwhm[i].Length > 0)
                    result[i] = hwhm[i].First();
            }
            sw.Stop();
            _log.Info($"ComputeFWHMAngles needed {sw.ElapsedMilliseconds}ms");
            return result;
        }
        /// <summary>
        /// Returns 0 for null or for more than two angles. With two angles, returnfirst chooses
        /// which one is returned.
        /// </summary>
        [Obsolete("Old but working method")]
        public static double ComputeFWHMAngle(IntensityDistribution distribution,
            int azimuthindex,
            double intensitytofind,
            bool returnfirst = true)
        {
            double result = 0;
            var fwhms = ComputeFWHMAngles(distribution, azimuthindex, intensitytofind);
            if (fwhms == null)
                return 0;
            if (fwhms.Length == 1)
                result = fwhms[0];
            else if (fwhms.Length == 2)
            {
                if (returnfirst)
                    result = fwhms[0];
                else
                    result = fwhms[1];
            }

            return result;
        }
        /// <summary>
        /// Returns null when FindAngles finds no crossing or when an exception is raised and caught
        /// here.
        /// </summary>
        public static double[] ComputeFWHMAngles(IntensityDistribution distribution, int azimuthindex, double intensitytofind)
        {
            double[] result = null;
            try
            {
                var angles = distribution.PolarAngles.ToArray();
                double[] columnvalues = distribution.GetAllPolarIntensities(azimuthindex);

                result = FindAngles(distribution, columnvalues, intensitytofind);
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns a single falling-edge angle, or -1 when there is no crossing or only rising
        /// crossings.
        /// </summary>
        public static double FindAngle(IntensityDistribution distribution, double[] columnvalues, double leveltofind)
        {
            double result = 0;
            var angles = distribution.PolarAngles.ToArray();
            // A column of 2n-1 samples is treated as mirrored through 0. For example, PolarAngles
            // 0, 5, 10 become the axis -10, -5, 0, 5, 10.
            if (columnvalues.Length != angles.Length && columnvalues.Length == (angles.Length * 2 - 1))
            {
                angles = new double[columnvalues.Length];
                for (int i = 0; i < distribution.PolarAngles.Count; i++)
                {
                    double angle = distribution.PolarAngles[distribution.PolarAngles.Count - 1 - i];
                    angles[i] = -angle;
                    angles[columnvalues.Length - 1 - i] = angle;
                }
            }
            List<int[]> indexlow = new List<int[]>();
            List<double[]> anglelow = new List<double[]>();
            List<double[]> valueslow = new List<double[]>();
            List<int[]> indexhigh = new List<int[]>();
            List<double[]> anglehigh = new List<double[]>();
            List<double[]> valueshigh = new List<double[]>();
            try
            {
                // Strict comparisons are used here, so a sample exactly at the level starts no
                // crossing.
                for (int i = 0; i < columnvalues.Length - 1; i++)
                {
                    if (columnvalues[i] < leveltofind && columnvalues[i + 1] > leveltofind)
                    {
                        indexlow.Add(new int[] { i, i + 1 });
                        anglelow.Add(new double[] { angles[i], angles[i + 1] });
                        valueslow.Add(new double[] { columnvalues[i], columnvalues[i + 1] });
                    }
                    if (columnvalues[i] > leveltofind && columnvalues[i + 1] < leveltofind)
                    {
                        indexhigh.Add(new int[] { i, i + 1 });
                        anglehigh.Add(new double[] { angles[i], angles[i + 1] });
                        valueshigh.Add(new double[] { columnvalues[i], columnvalues[i + 1] });
                    }
                }
                List<double> percentilsLow = new List<double>();
                List<double> resultAnglesLow = new List<double>();
                if (indexlow.Count > 0)
                {
                    for (int i = 0; i < indexlow.Count; i++)
                    {
                        // Linear interpolation: values 600 to 400 at angles 10 to 15 with level
                        // 500 give t = (500-600)/(400-600) = 0.5 and angle 12.5.
                        double percentil = (leveltofind - valueslow[i][0]) / (valueslow[i][1] - valueslow[i][0]);
                        double angleresult = anglelow[i][0] + ((anglelow[i][1] - anglelow[i][0]) * percentil);
                        percentilsLow.Add(percentil);
                        resultAnglesLow.Add(angleresult);
                    }
                }
                List<double> percentilsHigh = new List<double>();
                List<double> resultAnglesHigh = new List<double>();
                if (indexhigh.Count > 0)
                {
                    for (int i = 0; i < indexhigh.Count; i++)
                    {
                        double percentil = ((leveltofind - valueshigh[i][0]) / (valueshigh[i][1] - valueshigh[i][0]));
                        double angleresult = anglehigh[i][0] + ((anglehigh[i][1] - anglehigh[i][0]) * percentil);
                        percentilsHigh.Add(percentil);
                        resultAnglesHigh.Add(angleresult);
                    }
                }
                if (indexlow.Count == 0 && indexhigh.Count == 0)
                {
                    return -1;
                }
                if (resultAnglesHigh == null || resultAnglesHigh.Count == 0)
                {
                    result = -1;
                }
                else if (resultAnglesHigh.Count == 1)
                {
                    result = resultAnglesHigh[0];
                }
                else
                {
                    // The peak is searched from the start of the first falling pair up to, but not
                    // including, the end index of the last pair. The literal 2 here is the same
                    // threshold as fwtm_decision_factor.
                    if (resultAnglesHigh.Count == 2)
                    {
                        int minIndex = indexhigh.First()[0];
                        int maxIndex = indexhigh.Last()[1];
                        double maxValue = 0;
                        for (int i = minIndex; i < maxIndex; i++)
                        {
                            if (columnvalues[i] > maxValue)
                                maxValue = columnvalues[i];
                        }
                        if ((maxValue / leveltofind) > 2)
                            result = resultAnglesHigh.Last();
                        else
                            result = resultAnglesHigh.First();
                    }
                    // When the result is still 0 (more than two falling crossings, or a chosen
                    // angle of exactly 0), the last falling crossing is used.
                    if (result == 0)
                        result = resultAnglesHigh.Last();
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return result;
        }
        /// <summary>
        /// Returns rising and falling crossing angles. When both kinds occur, the result is
        /// [rising, falling]; it is null when there are no crossings, and any exception leaves it
        /// as it stood.
        /// </summary>
        public static double[] FindAngles(IntensityDistribution distribution, double[] columnvalues, double leveltofind)
        {
            double[] result = null;
            var angles = distribution.PolarAngles.ToArray();
            // Mirrors the axis like FindAngle, but with the sign reversed: PolarAngles 0, 5, 10
            // become 10, 5, 0, -5, -10.
            if (columnvalues.Length != angles.Length && columnvalues.Length == (angles.Length * 2 - 1))
            {
                angles = new double[columnvalues.Length];
                for (int i = 0; i < distribution.PolarAngles.Count; i++)
                {
                    double angle = distribution.PolarAngles[distribution.PolarAngles.Count - 1 - i];
                    angles[i] = angle;
                    angles[columnvalues.Length - 1 - i] = -angle;
                }
            }
            List<int[]> indexlow = new List<int[]>();
            List<double[]> anglelow = new List<double[]>();
            List<double[]> valueslow = new List<double[]>();
            List<int[]> indexhigh = new List<int[]>();
            List<double[]> anglehigh = new List<double[]>();
            List<double[]> valueshigh = new List<double[]>();
            try
            {
                for (int i = 0; i < columnvalues.Length - 1; i++)
                {
                    // Inclusive comparisons let a sample at the level count as both rising and
                    // falling. Two neighbours that both equal the level make the interpolation
                    // below 0/0, which gives NaN.
                    if (columnvalues[i] <= leveltofind && columnvalues[i + 1] >= leveltofind)
                    {
                        indexlow.Add(new int[] { i, i + 1 });
                        anglelow.Add(new double[] { angles[i], angles[i + 1] });
                        valueslow.Add(new double[] { columnvalues[i], columnvalues[i + 1] });
                    }
                    if (columnvalues[i] >= leveltofind && columnvalues[i + 1] <= leveltofind)
                    {
                        indexhigh.Add(new int[] { i, i + 1 });
                        anglehigh.Add(new double[] { angles[i], angles[i + 1] });
                        valueshigh.Add(new double[] { columnvalues[i], columnvalues[i + 1] });
                    }
                }
                List<double> percentilsLow = new List<double>();
                List<double> resultAnglesLow = new List<double>();
                if (indexlow.Count > 0)
                {
                    for (int i = 0; i < indexlow.Count; i++)
                    {
                        double percentil = (leveltofind - valueslow[i][0]) / (valueslow[i][1] - valueslow[i][0]);
                        double angleresult = anglelow[i][0] + ((anglelow[i][1] - anglelow[i][0]) * percentil);
                        percentilsLow.Add(percentil);
                        resultAnglesLow.Add(angleresult);
                    }
                }
                List<double> percentilsHigh = new List<double>();
                List<double> resultAnglesHigh = new List<double>();
                if (indexhigh.Count > 0)
                {
                    for (int i = 0; i < indexhigh.Count; i++)
                    {
                        double percentil = (leveltofind - valueshigh[i][0]) / (valueshigh[i][1] - valueshigh[i][0]);
                        double angleresult = anglehigh[i][0] + ((anglehigh[i][1] - anglehigh[i][0]) * percentil);
                        percentilsHigh.Add(percentil);
                        resultAnglesHigh.Add(angleresult);
                    }
                }
                _log.Debug(string.Format("FindAngles found {0} increasing and {1} decreasing positions", indexlow.Count, indexhigh.Count));
                if (indexlow.Count == 0 && indexhigh.Count == 0)
                {
                    return null;
                }
                // With only rising crossings, all rising angles are returned.
                if (resultAnglesHigh == null || resultAnglesHigh.Count == 0)
                {
                    if (resultAnglesLow != null && resultAnglesLow.Count > 0)
                    {
                        result = resultAnglesLow.ToArray();
                        return result;
                    }
                }
                // With only falling crossings, all falling angles are returned.
                if (resultAnglesHigh != null && resultAnglesHigh.Count > 0)
                {
                    if (resultAnglesLow == null || resultAnglesLow.Count == 0)
                    {
                        result = resultAnglesHigh.ToArray();
                        return result;
                    }
                }
                // One crossing of each direction gives [rising, falling].
                if (resultAnglesHigh.Count == 1 && resultAnglesLow.Count == 1)
                {
                    result = new double[] { resultAnglesLow[0], resultAnglesHigh[0] };
                }
                else
                {
                    // With two falling crossings, the in-between peak is compared with the level.
                    // For example, a peak of 120 at level 50 gives a ratio of 2.4, above
                    // fwtm_decision_factor, so the last rising and last falling angles are paired;
                    // otherwise the first ones are.
                    if (resultAnglesHigh.Count == 2)
                    {
                        int minIndex = indexhigh.First()[0];
                        int maxIndex = indexhigh.Last()[1];
                        double maxValue = 0;
                        for (int i = minIndex; i < maxIndex; i++)
                        {
                            if (columnvalues[i] > maxValue)
                                maxValue = columnvalues[i];
                        }
                        if ((maxValue / leveltofind) > fwtm_decision_factor)
                            result = new double[] { resultAnglesLow.Last(), resultAnglesHigh.Last() };
                        else
                            result = new double[] { resultAnglesLow.First(), resultAnglesHigh.First() };
                    }
                    else
                        result = new double[] { resultAnglesLow[0], resultAnglesHigh[0] };
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return result;
        }
    }
}
