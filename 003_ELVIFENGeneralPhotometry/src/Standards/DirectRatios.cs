/*
 * Computes ten direct ratios for a luminaire, one per room index, and prints them as text. The
 * QLumEdit methods pick four ten-column coefficient tables by the suspended flag and shr, then mix
 * them with four downward flux percentages. For an Eulumdat input, these percentages come from
 * downwardDFL, which integrates intensities over polar zones per C-plane, weights planes by
 * azimuth gaps according to the file's symmetry, and divides by output. The other ratio methods
 * pass the IntensityDistribution to the CIE40, DINEN13032_2 or LiTG3_5 implementations.
 */
using ELVIFEN.GeneralPhotometry.Raytracing;
using MathNet.Numerics;
using System;
using System.Linq;
using System.Text;

namespace ELVIFEN.GeneralPhotometry.Standards
{
    public static class DirectRatios
    {
        /// <summary>
        /// The same ten room-index values as LiTG3_5.Ks, in ascending order; the QLumEdit tables
        /// and results also have ten entries each.
        /// </summary>
        public static double[] ks = new double[] { 0.6, 0.8, 1, 1.25, 1.5, 2, 2.5, 3, 4, 5 };

        /// <summary>
        /// Writes one value per line with double.ToString(), which formats using the current
        /// culture; an empty array gives an empty string.
        /// </summary>
        public static string DirectRatiosToString(double[] dr)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < dr.Length; i++)
            {
                stringBuilder.AppendLine(dr[i].ToString());
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Lays out a jagged array as a table where each inner array is a column and entry i of
        /// every array shares row i. For {{1,2},{3}} with a tab separator, the rows are "1\t3\t"
        /// and "2\t\t".
        /// </summary>
        public static string DirectRatiosToString(double[][] drs, string cellseparator = "\t")
        {
            StringBuilder sb = new StringBuilder();

            // The row count is the longest inner array, so shorter arrays still keep their place
            // in the columns; an empty outer array yields no rows.
            int maxsubarraylength = 0;
            for (int i = 0; i < drs.GetLength(0); i++)
            {
                maxsubarraylength = Math.Max(drs[i].Length, maxsubarraylength);
            }

            for (int i = 0; i < maxsubarraylength; i++)
            {
                for (int j = 0; j < drs.GetLength(0); j++)
                {
                    // A missing entry becomes an empty cell, so later columns do not shift left on
                    // rows where an earlier array has already ended.
                    if (drs[j].Length > i)
                    {
                        sb.Append(drs[j][i]);
                    }
                    else
                    {
                        sb.Append("");
                    }
                    // A separator follows every cell, including the last one in a row, so each row
                    // ends with the separator before the line break.
                    sb.Append(cellseparator);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Delegates to CIE40.ComputeDirectRatios with the distribution and shr.
        /// </summary>
        public static double[] CIE40DirectRatios(IntensityDistribution distribution, bool suspended = false, double shr = 1)
        {
            return CIE40.ComputeDirectRatios(distribution, shr);
        }

        /// <summary>
        /// Delegates to DINEN13032_2.ComputeDirectRatios, passing shr and the suspended flag.
        /// </summary>
        public static double[] DIN13032DirectRatios(IntensityDistribution distribution, bool suspended = false, double shr = 1)
        {
            return DINEN13032_2.ComputeDirectRatios(distribution, shr, suspended);
        }

        /// <summary>
        /// Forms each direct ratio as a linear mix of four percentages taken from the distribution,
        /// using coefficient columns chosen by suspended and shr. Entry i of the result uses column
        /// i of each of the four tables.
        /// </summary>
        public static double[] QLumEditDirectRatios(IntensityDistribution distribution, bool suspended = false, double shr = 1)
        {
            double downwardFraction = 0.0;
            double fcl1 = 0.0;
            double fcl2 = 0.0;
            double fcl3 = 0.0;

            double[] compute41point4;
            double[] compute60;
            double[] compute75point5;
            double[] compute90;
            double[] dr = new double[10];

            // The suspended flag selects one of two families of tables, and shr then selects a set
            // within that family.
            if (!suspended)
            {
                // shr is compared with exact double equality, so a value such as 1.2500001 matches
                // none of the listed cases and falls to the final else.
                if (shr == 1.00)
                {
                    compute41point4 = new double[] { 943, 752, 636, 510, 429, 354, 286, 258, 236, 231 };
                    compute60 = new double[] { -317, -33, 121, 238, 275, 248, 190, 118, -6, -99 };
                    compute75point5 = new double[] { 145, 81, 88, 131, 202, 350, 470, 563, 684, 748 };
                    compute90 = new double[] { -27, -16, -15, -16, -18, -15, -3, 16, 60, 107 };
                }
                else if (shr == 1.25)
                {
                    compute41point4 = new double[] { 1013, 893, 692, 569, 498, 355, 317, 268, 242, 234 };
                    compute60 = new double[] { -338, -112, 151, 256, 274, 284, 184, 132, 5, -91 };
                    compute75point5 = new double[] { 144, 102, 65, 119, 197, 337, 471, 563, 685, 751 };
                    compute90 = new double[] { -26, -19, -11, -14, -17, -13, -2, 16, 61, 108 };
                }
                else if (shr == 1.50)
                {
                    compute41point4 = new double[] { 1070, 934, 774, 591, 435, 353, 293, 279, 236, 231 };
                    compute60 = new double[] { -340, -45, 168, 342, 420, 334, 254, 161, -26, -76 };
                    compute75point5 = new double[] { 133, 58, 38, 62, 141, 316, 447, 541, 679, 746 };
                    compute90 = new double[] { -24, -11, -6, -4, -9, -9, 2, 20, 62, 109 };
                }
                else if (shr == 1.75)
                {
                    // The first two columns are NaN for this set, so dr[0] and dr[1] come out NaN,
                    // because any arithmetic with NaN yields NaN.
                    compute41point4 = new double[] { double.NaN, double.NaN, 717, 529, 413, 331, 249, 238, 229, 219 };
                    compute60 = new double[] { double.NaN, double.NaN, 316, 480, 494, 386, 313, 209, 54, -51 };
                    compute75point5 = new double[] { double.NaN, double.NaN, -29, 3, 101, 292, 436, 538, 664, 737 };
                    compute90 = new double[] { double.NaN, double.NaN, 5, 5, -2, -6, 3, 21, 65, 112 };
                }
                else
                {
                    // This set is used for every shr other than 1.00, 1.25, 1.50 and 1.75,
                    // including values below 1.
                    compute41point4 = new double[] { double.NaN, double.NaN, 644, 459, 319, 217, 206, 176, 192, 204 };
                    compute60 = new double[] { double.NaN, double.NaN, 441, 588, 657, 529, 407, 319, 100, -15 };
                    compute75point5 = new double[] { double.NaN, double.NaN, -80, -32, 37, 266, 390, 491, 658, 718 };
                    compute90 = new double[] { double.NaN, double.NaN, 12, 9, 6, -4, 10, 28, 67, 114 };
                }
            }
            else
            {
                // Coefficient sets for suspended mounting, chosen by the same shr cases as the
                // unsuspended sets above.
                if (shr == 1.00)
                {
                    compute41point4 = new double[] { 124, 176, 136, 148, 134, 102, 138, 148, 156, 152 };
                    compute60 = new double[] { 753, 463, 373, 199, 125, 9, -97, -157, -222, -247 };
                    compute75point5 = new double[] { 130, 363, 475, 610, 666, 749, 765, 764, 738, 702 };
                    compute90 = new double[] { 3, 7, 30, 57, 93, 158, 219, 271, 355, 420 };
                }
                else if (shr == 1.25)
                {
                    compute41point4 = new double[] { 28, -8, 28, 23, 28, 77, 99, 118, 133, 138 };
                    compute60 = new double[] { 826, 645, 416, 276, 170, -12, -87, -166, -230, -256 };
                    compute75point5 = new double[] { 152, 360, 541, 656, 726, 797, 792, 801, 767, 723 };
                    compute90 = new double[] { -4, 0, 18, 50, 83, 153, 215, 269, 355, 421 };
                }
                else if (shr == 1.50)
                {
                    compute41point4 = new double[] { -36, -94, -71, -26, 23, 61, 91, 103, 128, 133 };
                    compute60 = new double[] { 840, 633, 422, 217, 66, -59, -144, -187, -253, -273 };
                    compute75point5 = new double[] { 205, 464, 639, 774, 841, 863, 860, 842, 796, 745 };
                    compute90 = new double[] { -16, -17, -1, 32, 76, 147, 211, 262, 354, 420 };
                }
                else if (shr == 1.75)
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, -73, -19, 23, 63, 100, 113, 127, 134 };
                    compute60 = new double[] { double.NaN, double.NaN, 322, 119, 15, -95, -195, -236, -273, -295 };
                    compute75point5 = new double[] { double.NaN, double.NaN, 750, 873, 898, 900, 901, 877, 819, 766 };
                    compute90 = new double[] { double.NaN, double.NaN, -10, 25, 69, 144, 213, 266, 351, 420 };
                }
                else
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, -56, -3, 43, 92, 108, 127, 137, 137 };
                    compute60 = new double[] { double.NaN, double.NaN, 245, 46, -91, -208, -254, -301, -315, -315 };
                    compute75point5 = new double[] { double.NaN, double.NaN, 815, 932, 990, 981, 956, 933, 849, 786 };
                    compute90 = new double[] { double.NaN, double.NaN, -13, 25, 66, 151, 209, 264, 355, 417 };
                }
            }

            // FCL1, FCL2 and FCL3 are turned into percentages of TotalFlux; a TotalFlux of zero
            // gives infinite or NaN values that carry into every ratio.
            downwardFraction = 100.0 * distribution.FCL1 / distribution.TotalFlux;
            fcl1 = 100.0 * distribution.FCL2 / distribution.TotalFlux;
            fcl2 = 100.0 * distribution.FCL3 / distribution.TotalFlux;
            // DownwardFluxFraction is already a fraction, so only the factor 100 is needed to put
            // it on the same percent scale as the other three terms.
            fcl3 = 100 * distribution.DownwardFluxFraction;

            double sum = 0.0;
            for (int i = 0; i < 10; i++)
            {
                sum = downwardFraction * compute41point4[i] + fcl1 * compute60[i] + fcl2 * compute75point5[i] + fcl3 * compute90[i];
                // Dividing by 100000 undoes both the percent scale and the table scale. With all
                // four percentages at 100, shr 1 and not suspended, dr[0] =
                // 100*(943-317+145-27)/100000 = 0.744.
                sum = sum / 100000.0;
                dr[i] = sum;
            }
            return dr;
        }

        /// <summary>
        /// Same coefficient tables as the IntensityDistribution overload, but the four percentages
        /// are integrated directly from the Eulumdat intensities.
        /// </summary>
        public static double[] QLumEditDirectRatios(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt, bool suspended = false, double shr = 1)
        {
            double downwardFraction = 0.0;
            double fcl1 = 0.0;
            double fcl2 = 0.0;
            double fcl3 = 0.0;

            double[] compute41point4;
            double[] compute60;
            double[] compute75point5;
            double[] compute90;
            double[] dr = new double[10];

            if (!suspended)
            {
                if (shr == 1.00)
                {
                    compute41point4 = new double[] { 943, 752, 636, 510, 429, 354, 286, 258, 236, 231 };
                    compute60 = new double[] { -317, -33, 121, 238, 275, 248, 190, 118, -6, -99 };
                    compute75point5 = new double[] { 145, 81, 88, 131, 202, 350, 470, 563, 684, 748 };
                    compute90 = new double[] { -27, -16, -15, -16, -18, -15, -3, 16, 60, 107 };
                }
                else if (shr == 1.25)
                {
                    compute41point4 = new double[] { 1013, 893, 692, 569, 498, 355, 317, 268, 242, 234 };
                    compute60 = new double[] { -338, -112, 151, 256, 274, 284, 184, 132, 5, -91 };
                    compute75point5 = new double[] { 144, 102, 65, 119, 197, 337, 471, 563, 685, 751 };
                    compute90 = new double[] { -26, -19, -11, -14, -17, -13, -2, 16, 61, 108 };
                }
                else if (shr == 1.50)
                {
                    compute41point4 = new double[] { 1070, 934, 774, 591, 435, 353, 293, 279, 236, 231 };
                    compute60 = new double[] { -340, -45, 168, 342, 420, 334, 254, 161, -26, -76 };
                    compute75point5 = new double[] { 133, 58, 38, 62, 141, 316, 447, 541, 679, 746 };
                    compute90 = new double[] { -24, -11, -6, -4, -9, -9, 2, 20, 62, 109 };
                }
                else if (shr == 1.75)
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, 717, 529, 413, 331, 249, 238, 229, 219 };
                    compute60 = new double[] { double.NaN, double.NaN, 316, 480, 494, 386, 313, 209, 54, -51 };
                    compute75point5 = new double[] { double.NaN, double.NaN, -29, 3, 101, 292, 436, 538, 664, 737 };
                    compute90 = new double[] { double.NaN, double.NaN, 5, 5, -2, -6, 3, 21, 65, 112 };
                }
                else
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, 644, 459, 319, 217, 206, 176, 192, 204 };
                    compute60 = new double[] { double.NaN, double.NaN, 441, 588, 657, 529, 407, 319, 100, -15 };
                    compute75point5 = new double[] { double.NaN, double.NaN, -80, -32, 37, 266, 390, 491, 658, 718 };
                    compute90 = new double[] { double.NaN, double.NaN, 12, 9, 6, -4, 10, 28, 67, 114 };
                }
            }
            else
            {
                if (shr == 1.00)
                {
                    compute41point4 = new double[] { 124, 176, 136, 148, 134, 102, 138, 148, 156, 152 };
                    compute60 = new double[] { 753, 463, 373, 199, 125, 9, -97, -157, -222, -247 };
                    compute75point5 = new double[] { 130, 363, 475, 610, 666, 749, 765, 764, 738, 702 };
                    compute90 = new double[] { 3, 7, 30, 57, 93, 158, 219, 271, 355, 420 };
                }
                else if (shr == 1.25)
                {
                    compute41point4 = new double[] { 28, -8, 28, 23, 28, 77, 99, 118, 133, 138 };
                    compute60 = new double[] { 826, 645, 416, 276, 170, -12, -87, -166, -230, -256 };
                    compute75point5 = new double[] { 152, 360, 541, 656, 726, 797, 792, 801, 767, 723 };
                    compute90 = new double[] { -4, 0, 18, 50, 83, 153, 215, 269, 355, 421 };
                }
                else if (shr == 1.50)
                {
                    compute41point4 = new double[] { -36, -94, -71, -26, 23, 61, 91, 103, 128, 133 };
                    compute60 = new double[] { 840, 633, 422, 217, 66, -59, -144, -187, -253, -273 };
                    compute75point5 = new double[] { 205, 464, 639, 774, 841, 863, 860, 842, 796, 745 };
                    compute90 = new double[] { -16, -17, -1, 32, 76, 147, 211, 262, 354, 420 };
                }
                else if (shr == 1.75)
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, -73, -19, 23, 63, 100, 113, 127, 134 };
                    compute60 = new double[] { double.NaN, double.NaN, 322, 119, 15, -95, -195, -236, -273, -295 };
                    compute75point5 = new double[] { double.NaN, double.NaN, 750, 873, 898, 900, 901, 877, 819, 766 };
                    compute90 = new double[] { double.NaN, double.NaN, -10, 25, 69, 144, 213, 266, 351, 420 };
                }
                else
                {
                    compute41point4 = new double[] { double.NaN, double.NaN, -56, -3, 43, 92, 108, 127, 137, 137 };
                    compute60 = new double[] { double.NaN, double.NaN, 245, 46, -91, -208, -254, -301, -315, -315 };
                    compute75point5 = new double[] { double.NaN, double.NaN, 815, 932, 990, 981, 956, 933, 849, 786 };
                    compute90 = new double[] { double.NaN, double.NaN, -13, 25, 66, 151, 209, 264, 355, 417 };
                }
            }

            // Each term is the share of output, in percent, that falls within the given polar
            // angle from the downward direction. The four angles are 41.4, 60, 75.5 and 90
            // degrees, so each value is at least the one before.
            downwardFraction = downwardDFL(ldt, 41.4);
            fcl1 = downwardDFL(ldt, 60.0);
            fcl2 = downwardDFL(ldt, 75.5);
            fcl3 = downwardDFL(ldt, 90.0);
            double sum = 0.0;
            // If all flux lies within 41.4 degrees, every fraction is 100. With shr 1 and not
            // suspended, dr[9] = 100*(231-99+748+107)/100000 = 0.987.
            for (int i = 0; i < dr.Length; i++)
            {
                sum = downwardFraction * compute41point4[i] + fcl1 * compute60[i] + fcl2 * compute75point5[i] + fcl3 * compute90[i];
                sum = sum / 100000.0;
                dr[i] = sum;
            }
            return dr;
        }

        /// <summary>
        /// Delegates to LiTG3_5.ComputeDirectRatios_ZoneMultiplicator with the distribution and
        /// shr.
        /// </summary>
        public static double[] LiTGDirectRatios_ZoneMultiplicator(IntensityDistribution distribution, bool suspended = false, double shr = 1)
        {
            return LiTG3_5.ComputeDirectRatios_ZoneMultiplicator(distribution, shr);
        }


        /// <summary>
        /// Returns, in percent of output(ldt), the flux within arc degrees of nadir. For each
        /// stored C-plane it takes the per-plane zone sum and multiplies it by the azimuth gap that
        /// plane covers. The gaps are scaled to cover 360 degrees as the symmetry requires, and the
        /// total is divided by 360.
        /// </summary>
        public static double downwardDFL(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt, double arc)
        {
            double ret = 0.0;
            if (ldt.Symmetry == 0)
            {
                // Symmetry 0: plane c-1 covers the gap up to plane c. With planes at 0, 90, 180
                // and 270, each gets weight 90, so dividing by 360 gives their plain mean.
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * downwardForPlaneDFL(ldt, c - 1, arc);
                }
                // The last plane's gap runs to 360, closing the circle back to the plane at
                // FullAngles[0].
                ret += (360 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlaneDFL(ldt, ldt.Mc - 1, arc);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 1)
            {
                // Symmetry 1 has a single plane. Its zone sum is used as is, with no azimuth
                // weighting.
                ret += downwardForPlaneDFL(ldt, 0, arc);
            }
            else if (ldt.Symmetry == 2)
            {
                // Symmetry 2 stores a half circle. Each gap is doubled, and the last plane reaches
                // to 180, so the weights still total 360 when the planes start at 0.
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * downwardForPlaneDFL(ldt, c - 1, arc);
                }
                ret += 2 * (180 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlaneDFL(ldt, ldt.Mc - 1, arc);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 3)
            {
                // Scans FullAngles for the first index from 1 up to Nc whose angle is exactly 90.
                // If no angle matches, d ends at Nc.
                int d = 1; // killernumber
                for (; d < ldt.Nc; d++)
                {
                    if (ldt.IntensityDistribution.AzimuthAngles.FullAngles[d] == 90)
                    {
                        break;
                    }
                }
                // planeIndex walks through FullAngles starting just after the 90-degree entry.
                // Stored plane c-1 is weighted by the gap between entries planeIndex-1 and
                // planeIndex.
                int planeIndex = d + 1;
                for (int c = 1; c < ldt.Mc; c++, planeIndex++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex - 1]) * downwardForPlaneDFL(ldt, c - 1, arc);
                }
                // This steps back to the last FullAngles index used in the loop. The last stored
                // plane then covers the remaining gap up to 270, and the factor 2 mirrors the half
                // circle.
                planeIndex--;
                ret += 2 * (270 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex]) * downwardForPlaneDFL(ldt, ldt.Mc - 1, arc);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 4)
            {
                // Symmetry 4 stores one quadrant. Gaps are multiplied by 4, and the last plane
                // reaches to 90.
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 4 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1]) * downwardForPlaneDFL(ldt, c - 1, arc);
                }
                ret += 4 * (90 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlaneDFL(ldt, ldt.Mc - 1, arc);
                ret = ret / 360.0;
            }
            // outputForPlane and downwardForPlaneDFL both divide by 10, so that factor cancels
            // here. For a symmetry value outside 0 to 4, both sums stay 0, and 100*0/0 gives NaN.
            return 100.0 * ret / output(ldt);
        }

        /// <summary>
        /// Integrates intensity over polar zones of plane c, from the first stored polar angle up
        /// to the last angle that does not exceed arc.
        /// </summary>
        public static double downwardForPlaneDFL(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt, int c, double arc)
        {
            double f;
            double ii;
            double ret = 0.0;
            for (int g = 1; g < ldt.Ng; g++)
            {
                // Zones that cross arc are dropped whole. With polar angles 0, 10, 20 and arc 15,
                // only the 0 to 10 zone is counted.
                if ((ldt.IntensityDistribution.PolarAngles.Angles[g]) > arc)
                {
                    break;
                }
                // 2π(cos γ1 − cos γ2) is the solid angle of the full ring between the two polar
                // angles.
                f = 2 * Math.PI * (Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g - 1] * Math.PI / 180) - Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g] * Math.PI / 180));
                // The zone's intensity is the mean of the values at its two bounding angles, which
                // is a trapezoidal estimate.
                ii = (ldt.IntensityDistribution.DIntensities[c, g - 1] + ldt.IntensityDistribution.DIntensities[c, g]) / 2.0;
                ret += f * ii;
            }
            // The same divisor is used in downwardForPlane and outputForPlane, so percentage
            // ratios between these sums do not depend on it.
            return ret / 10.0;
        }

        /// <summary>
        /// Gives the same result as downwardDFL with arc fixed at 90: the downward share of output,
        /// in percent, with the same symmetry weighting and the same NaN for unknown symmetry.
        /// </summary>
        public static double downward(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt)
        {
            double ret = 0.0;
            if (ldt.Symmetry == 0)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * downwardForPlane(ldt, c - 1);
                }
                ret += (360 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 1)
            {
                ret += downwardForPlane(ldt, 0);
            }
            else if (ldt.Symmetry == 2)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * downwardForPlane(ldt, c - 1);
                }
                ret += 2 * (180 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 3)
            {
                int d = 1; // killernumber
                for (; d < ldt.Nc; d++)
                {
                    // Like the other symmetry-3 branches, this branch searches FullAngles, so the
                    // index found is the same for all of them.
                    if (ldt.IntensityDistribution.AzimuthAngles.FullAngles[d] == 90)
                    {
                        break;
                    }
                }
                // Plane weighting here follows the same walk as in downwardDFL and output, so the
                // three results stay on a common azimuth basis.
                int planeIndex = d + 1;
                for (int c = 1; c < ldt.Mc; c++, planeIndex++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex - 1]) * downwardForPlane(ldt, c - 1);
                }
                planeIndex--;
                ret += 2 * (270 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex]) * downwardForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 4)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 4 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1]) * downwardForPlane(ldt, c - 1);
                }
                ret += 4 * (90 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * downwardForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            return 100.0 * ret / output(ldt);
        }

        /// <summary>
        /// Same zone sum as downwardForPlaneDFL, with the cutoff fixed at 90 degrees.
        /// </summary>
        public static double downwardForPlane(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt, int c)
        {
            double f;
            double ii;
            double ret = 0.0;
            for (int g = 1; g < ldt.Ng; g++)
            {
                // Integration stops at the first polar angle above 90, so a zone crossing the
                // horizontal plane is not counted.
                if ((ldt.IntensityDistribution.PolarAngles.Angles[g]) > 90)
                {
                    break;
                }
                f = 2 * Math.PI * (Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g - 1] * Math.PI / 180) - Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g] * Math.PI / 180));
                ii = (ldt.IntensityDistribution.DIntensities[c, g - 1] + ldt.IntensityDistribution.DIntensities[c, g]) / 2.0;
                ret += f * ii;
            }
            return ret / 10.0;
        }

        /// <summary>
        /// Total luminaire flux, using the same per-plane azimuth weighting as downward and
        /// downwardDFL. Unlike those, it returns the raw weighted sum, not a percentage. It returns
        /// 0 for a symmetry value outside 0 to 4.
        /// </summary>
        public static double output(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt)
        {
            double ret = 0.0;
            if (ldt.Symmetry == 0)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * outputForPlane(ldt, c - 1);
                }
                ret += (360 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * outputForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 1)
            {
                // Symmetry 1 uses the single stored plane as is, with no azimuth weighting.
                ret += outputForPlane(ldt, 0);
            }
            else if (ldt.Symmetry == 2)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1])
                        * outputForPlane(ldt, c - 1);
                }
                ret += 2 * (180 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * outputForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 3)
            {
                int d = 1; // killernumber
                for (; d < ldt.Nc; d++)
                {
                    if (ldt.IntensityDistribution.AzimuthAngles.FullAngles[d] == 90)
                    {
                        break;
                    }
                }
                int planeIndex = d + 1;
                for (int c = 1; c < ldt.Mc; c++, planeIndex++)
                {
                    ret += 2 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex - 1]) * outputForPlane(ldt, c - 1);
                }
                planeIndex--;
                ret += 2 * (270 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[planeIndex]) * outputForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            else if (ldt.Symmetry == 4)
            {
                for (int c = 1; c < ldt.Mc; c++)
                {
                    ret += 4 * (ldt.IntensityDistribution.AzimuthAngles.FullAngles[c] - ldt.IntensityDistribution.AzimuthAngles.FullAngles[c - 1]) * outputForPlane(ldt, c - 1);
                }
                ret += 4 * (90 - ldt.IntensityDistribution.AzimuthAngles.FullAngles[ldt.Mc - 1]) * outputForPlane(ldt, ldt.Mc - 1);
                ret = ret / 360.0;
            }
            return ret;
        }

        /// <summary>
        /// Sums every polar zone of plane c without a cutoff. This covers both the lower and upper
        /// hemisphere, up to the last stored polar angle.
        /// </summary>
        public static double outputForPlane(ELVIFEN.GeneralPhotometry.IO.Eulumdat ldt, int c)
        {
            double f;
            double ii;
            double ret = 0.0;
            for (int g = 1; g < ldt.Ng; g++)
            {
                f = 2 * Math.PI * (Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g - 1] * Math.PI / 180) - Math.Cos(ldt.IntensityDistribution.PolarAngles.Angles[g] * Math.PI / 180));
                ii = (ldt.IntensityDistribution.DIntensities[c, g - 1] + ldt.IntensityDistribution.DIntensities[c, g]) / 2.0;
                ret += f * ii;
            }
            return ret / 10.0;
        }



    }
}
