/*
 * Mirrors an intensity distribution across the C0–C180 or C90–C270 azimuth plane, or top to bottom
 * across polar angles (UpDown). The input is first expanded to no symmetry. A table then maps each
 * old angle index to the index of its mirrored angle in the flipped angle list, and the intensity
 * slices are copied through that table into a new distribution. The angle list that is not
 * mirrored is reused unchanged.
 */
using ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class FlipOperators : OperatorBase
    {
        /// <summary>
        /// This function flips the intensity distribution and transforms the azimuth and polar angles
        /// </summary>
        /// <param name="unsymmetricdistribution">The Intensity distribution whose angles are going to be flipped</param>
        /// <param name="flipaxis">The axis to flip about</param>
        public static IntensityDistribution Flip(IntensityDistribution unsymmetricdistribution, FlipTypes flipaxis, bool correctPolarZeroToMean = true)
        {
            IntensityDistribution resultdistribution = null;
            // Mirroring needs measured data on both sides of the plane, so half or quarter
            // distributions are expanded to full azimuth coverage first.
            if (unsymmetricdistribution.AzimuthAngles.Symmetry != Symmetries.NoSymmetry)
                unsymmetricdistribution = SymmetryOperators.Symmetrize(unsymmetricdistribution, Symmetries.NoSymmetry);

            // Any other FlipTypes value skips both branches, and the method returns null.
            if (flipaxis == FlipTypes.C0_C180 || flipaxis == FlipTypes.C90_C270)
            {
                //flip left right
                int[] fliptable = new int[unsymmetricdistribution.AzimuthAngles.Count];
                CircularAngleList flippedlist = unsymmetricdistribution.AzimuthAngles.Flip(flipaxis, true);
                double[,] flippeddintensities = new double[unsymmetricdistribution.AzimuthAngles.FullCount, unsymmetricdistribution.PolarAngles.Count];
                for (int i = 0; i < unsymmetricdistribution.AzimuthAngles.Count; i++)
                {
                    var az = unsymmetricdistribution.AzimuthAngles.Angles[i];
                    // C0_C180 maps 30° to 330°, and C90_C270 maps 30° to 150°.
                    if (flipaxis == FlipTypes.C0_C180)
                        az = 360 - unsymmetricdistribution.AzimuthAngles.Angles[i];
                    else if (flipaxis == FlipTypes.C90_C270)
                        az = 180 - unsymmetricdistribution.AzimuthAngles.Angles[i];
                    // Normalizes the result to [0, 360). For example, 360 − 0 becomes 0, and 180 −
                    // 270 = −90 becomes 270.
                    while (az >= 360)
                        az -= 360;
                    while (az < 0)
                        az += 360;

                    // The mirrored angle must be present in the flipped list for this lookup to
                    // find the destination index.
                    var index = Arrays.GetIndex(flippedlist.Angles, az);
                    fliptable[i] = index;
                }

                // copy all the values
                for (int i = 0; i < unsymmetricdistribution.AzimuthAngles.Count; i++)
                {
                    // The slice for source azimuth index i is written to destination index
                    // fliptable[i].
                    var row = Arrays.GetColumn(unsymmetricdistribution.DIntensities, i);
                    Arrays.SetColumn(flippeddintensities, row, fliptable[i]);
                }
                resultdistribution = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, flippedlist, unsymmetricdistribution.PolarAngles, flippeddintensities, correctPolarZeroToMean);
            }
            else if (flipaxis == FlipTypes.UpDown)
            {
                int[] fliptable = new int[unsymmetricdistribution.PolarAngles.Count];
                AngleList flippedlist = unsymmetricdistribution.PolarAngles.Flip(flipaxis, true);
                double[,] flippeddintensities = new double[unsymmetricdistribution.AzimuthAngles.FullCount, unsymmetricdistribution.PolarAngles.Count];
                for (int i = 0; i < unsymmetricdistribution.PolarAngles.Count; i++)
                {
                    var latangle = unsymmetricdistribution.PolarAngles.Angles[i];
                    // 30° maps to 150°, and 180° maps to 0°. 0° maps to 180°, which the loops keep
                    // because they only act above 180 or below 0.
                    var varangle = 180 - latangle;
                    while (varangle > 180)
                        varangle -= 180;
                    while (varangle < 0)
                        varangle += 180;

                    var value = Arrays.GetIndex(flippedlist.Angles, varangle);
                    fliptable[i] = value;
                }

                // copy all the values
                for (int i = 0; i < unsymmetricdistribution.PolarAngles.Count; i++)
                {
                    // Each polar angle is one row and moves to its mirrored polar index. The rows
                    // are read from DIntensities, as in the left-right branch.
                    var row = Arrays.GetRow(unsymmetricdistribution.DIntensities, i);
                    Arrays.SetRow(flippeddintensities, row, fliptable[i]);
                }
                // Only the polar list is replaced; the azimuth list and coordinate system are
                // reused.
                resultdistribution = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, unsymmetricdistribution.AzimuthAngles, flippedlist, flippeddintensities, correctPolarZeroToMean);
            }
            return resultdistribution;
        }
    }
}
