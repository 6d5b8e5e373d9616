using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Merging of mirrored C planes into symmetric data, and expansion of symmetric data back to a
    /// full 360° grid.
    /// </summary>
    public class SymmetryOperators : OperatorBase
    {
        /// <summary>
        /// Takes the shortest possible angle length (value and azimith count) to propagate the full symmetry of the new LID.
        /// In case of no syymetry the densitries are symmetrical by basic symmetry type C0-C180.
        /// </summary>
        /// <param name="unsymmetricdistribution"></param>
        /// <param name="symmetry"></param>
        /// <returns></returns>
        public static IntensityDistribution Symmetrize(IntensityDistribution unsymmetricdistribution, Symmetries symmetry) //Operation for symmetrical LID measurement files
        {
            IntensityDistribution result = null;
            try
            {
                //unsymmetricdistribution is temporarily transformed to be unsymmetrical
                if (unsymmetricdistribution.AzimuthAngles.Symmetry != Symmetries.NoSymmetry)
                {
                    unsymmetricdistribution = SymmetryOperators.Unsymmetrize(unsymmetricdistribution);
                }

                // The new azimuth list keeps the full angle set but is tagged with the target
                // symmetry, so its Count is the stored half or quarter.
                CircularAngleList azimuthangles_symmetrical = new CircularAngleList(unsymmetricdistribution.AzimuthAngles.FullAngles.ToArray(), symmetry, true);

                double[,] symmetrized_intensities = Operators.SymmetryOperators.Symmetrize(unsymmetricdistribution.DIntensities, azimuthangles_symmetrical, symmetry);
                AngleList gammaAngles = new AngleList(unsymmetricdistribution.PolarAngles.ToArray());
                result = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, azimuthangles_symmetrical, gammaAngles, symmetrized_intensities, true);
            }
            catch (Exception e)
            {
                string msg = e.Message;
                throw;
            }
            return result;
        }

        /// <summary>
        /// Sample: Angles = {0,90, 180}, Symmetry = C0-C180. => symmetric arrays C0-180.
        /// Angles = { 0,90,180,270}, Symmetry = NoSym. => Just return same DIntensities.
        /// Angles = {0,90,180,270}, Symmetry = C0C180AnC90C270. => symmetric arrays C0-C270.
        /// Angles = {0,90,180,270,360}, Symmetry = none => returns same interaties.
        /// </summary>
        /// <param name="intensities"></param>
        /// <param name="azimuthangles"></param>
        public static double[,] Symmetrize(double[,] intensities, CircularAngleList azimuthangles, Symmetries symmetry, CPlaneCorrection mergealgorithm = CPlaneCorrection.Mean)
        {
          // The output has azimuthangles.Count rows, the reduced set, while the indices point into
          // the full input rows.
          double[,] symmetrized_intensities = new double[azimuthangles.Count, intensities.GetLength(1)];
          try {
            List<int>[] indizes = new List<int>[azimuthangles.Count];
            int totalcount = azimuthangles.FullCount;

            // For 0..355 in 5° steps, FullCount = 72, halfC = 36 (C180), and quarterC = 18 (C90).
            int halfC = (azimuthangles.FullCount / 2);
            int quarterC = halfC / 2; //177=177.5/2

            for (int i = 0; i < indizes.GetLength(0); i++)
            {
              indizes[i] = new List<int>();
              switch (symmetry)
              {
                  case Symmetries.NoSymmetry:
                    indizes[i].Add((i));
                    break;
                  case Symmetries.Rotational:
                    for (int c = 0; c < totalcount; c++) indizes[i].Add(c);
                    break;
                  case Symmetries.C0_C180:
                    indizes[i].Add((i));
                    // C0 and C180 are their own mirror images, so only one sample is merged;
                    // continue skips the break, with the same effect.
                    if (azimuthangles[i] == 0.0 || azimuthangles[i] == 180.0) continue;
                    // For i=1 (C5) with 72 rows, the partner is row 71 (C355).
                    indizes[i].Add(totalcount - i);
                    break;
                  case Symmetries.C90_C270:
                    // The stored rows start at C90, so row i reads source quarterC+i, and its
                    // mirror about C90 is (totalcount - i + quarterC) mod totalcount.
                    int shiftC = quarterC + i;
                    indizes[i].Add(shiftC);
                    if (azimuthangles[i] == 90.0 || azimuthangles[i] == 270.0) continue;
                    int count = totalcount - i + quarterC;
                    count = count % totalcount;
                    indizes[i].Add(count);
                    break;
                  case Symmetries.C0_C180_AND_C90_C270:
                    indizes[i].Add((i));
                    if (azimuthangles[i] == 0.0)
                    {
                      indizes[i].Add(halfC);
                    }
                    else if (azimuthangles[i] == 90.0)
                    {
                      indizes[i].Add(halfC + quarterC);
                    }
                    else
                    {
                      // Quadrant symmetry merges all four mirrors: 180-C, 180+C and 360-C.
                      indizes[i].Add(halfC - i);
                      indizes[i].Add(halfC + i);
                      indizes[i].Add(totalcount - i);
                    }
                    break;
              }
            }
            for (int i = 0; i < symmetrized_intensities.GetLength(0); i++)
            {
              List<int> idcs = indizes[i];
              for (int j = 0; j < symmetrized_intensities.GetLength(1); j++)
              {
                List<double> vals = new List<double>();
                for (int ix = 0; ix < idcs.Count; ix++)
                {
                  int index = idcs[ix];
                  vals.Add(intensities[index, j]);
                }
                double symmetrizedvalue_for_C = 0;
                switch (mergealgorithm)
                {
                    case CPlaneCorrection.Mean:
                      // Mean averages over however many mirror rows apply: one, two or four.
                      symmetrizedvalue_for_C = (double)(vals.Sum() / vals.Count);
                      break;
                    case CPlaneCorrection.Maximum:
                      symmetrizedvalue_for_C = vals.Max();
                      break;
                    case CPlaneCorrection.Minimum:
                      symmetrizedvalue_for_C = vals.Min();
                      break;
                }
                symmetrized_intensities[i, j] = symmetrizedvalue_for_C;
              }
            }
          }
          catch(Exception e)
          {
            string msg = e.Message;
            throw;
          }
          return symmetrized_intensities;
        }





        /// <summary>
        /// Check if all minimum data for symmetrical distribution is given, otherwise fill in the symmetric intensity values in the double[,] array.
        /// </summary>
        /// <param name="azimuthangles"></param>
        /// <param name="intensities"></param>
        public static double[,] ManageSymmetry(CircularAngleList azimuthangles, double[,] intensities)
        {
            // A stored row count that differs from FullCount marks reduced symmetric data that has
            // to be expanded.
            if (azimuthangles.FullCount != intensities.GetLength(0))
            {
                return FillFullDataArray(azimuthangles, intensities);
            }
            return intensities; //nothing to do here
        }

        public static Quaternion[,] ManageSymmetry(CircularAngleList azimuthangles, Quaternion[,] intensities)
        {
            if (azimuthangles.FullCount != intensities.GetLength(0))
            {
                return FillFullDataArray(azimuthangles, intensities);
            }
            return intensities; //nothing to do here
        }

        private static double[,] FillFullDataArray(CircularAngleList azimuthangles, double[,] intensities)
        {
            if (azimuthangles.FullCount != intensities.GetLength(0))
            {
                Symmetries symmetry = azimuthangles.Symmetry;
                double[,] res = new double[azimuthangles.FullCount, intensities.GetLength(1)];
                try
                {
                    //Create index list to rearrange existing rows onto all rows in new angle list.
                    //Index of angle value in class Angle listing includes indices for angle duplicates.
                    int[] sym_indizes = new int[azimuthangles.FullCount]; //C is not symmetric
                    int count = azimuthangles.FullCount;//is two times error
                    int middle = count / 2;
                    int middlequarter = middle / 2;
                    // Computed but not used.
                    int half = (intensities.GetLength(0) - 1) / 2;

                    switch (symmetry)
                    {
                        case Symmetries.Rotational:
                            //index 0 is inside list if (C=0, 180 has also index 0 in angles list). use:
                            for (int i = 0; i < sym_indizes.Length; i++) sym_indizes[i] = 0; //case 0 copy same value to full grid.
                            break;
                        case Symmetries.C0_C180:
                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                sym_indizes[i] = i; //35 of 71 elements created by copy tail from head
                                if (i > 0)
                                {
                                    // For 72 full rows, stored row 2 (C10) also fills row 70
                                    // (C350).
                                    sym_indizes[count - i] = i;//sample: 71-69=2 index of elem 10 .lenght=71
                                } //SampleC: count/2 = index(180). lenght=170
                            }
                            break;
                        case Symmetries.C90_C270:
                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                int c90 = middlequarter + i;
                                int c90_i = middlequarter - i;
                                sym_indizes[c90] = i;
                                //out of bounds check not necesary here

                                if (c90_i < 0)
                                {
                                    // Mirrors below C0 wrap to the end of the circle.
                                    c90_i += count;
                                }
                                sym_indizes[c90_i] = i;
                            }
                            break;
                        case Symmetries.C0_C180_AND_C90_C270:

                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                sym_indizes[i] = i;//sample: 35 of 71 elements created by copy tail from head
                                // Each stored quadrant row fills C, 180-C, 180+C and 360-C.
                                sym_indizes[middle - i] = i; //sample: 89-64=25 index of elem 10, lenght=71

                                sym_indizes[middle + i] = i;

                                // This is false only at i = 0, which keeps row count out of
                                // bounds.
                                if (count - i < count)
                                {
                                    sym_indizes[count - i] = i;
                                }
                            }
                            break;

                        case Symmetries.NoSymmetry:
                            break;

                    }
                    //references the center angles which we want to cross check.

                    double[] half_angles = new double[azimuthangles.Count];
                    for (int i = 0; i < azimuthangles.Count; i++)
                    {
                        half_angles[i] = azimuthangles.Angles[sym_indizes[i]];
                    }

                    for (int i = 0; i < azimuthangles.FullCount; i++)
                    {
                        for (int j = 0; j < intensities.GetLength(1); j++)
                        {
                            // Rows are copied, not interpolated, so the full grid repeats the
                            // stored values exactly.
                            res[i, j] = intensities[sym_indizes[i], j];
                        }
                    }

                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    throw;
                }
                return res;
            }
            return intensities; //nothing to do here
        }

        /// <summary>
        /// Same expansion as the double overload, applied to Quaternion cells.
        /// </summary>
        private static Quaternion[,] FillFullDataArray(CircularAngleList azimuthangles, Quaternion[,] intensities)
        {
            if (azimuthangles.FullCount != intensities.GetLength(0))
            {
                Symmetries symmetry = azimuthangles.Symmetry;
                Quaternion[,] res = new Quaternion[azimuthangles.FullCount, intensities.GetLength(1)];
                try
                {
                    //Create index list to rearrange existing rows onto all rows in new angle list.
                    //Index of angle value in class Angle listing includes indices for angle duplicates.
                    int[] sym_indizes = new int[azimuthangles.FullCount]; //C is not symmetric
                    int count = azimuthangles.FullCount;//is two times error
                    int middle = count / 2;
                    int middlequarter = middle / 2;
                    int half = (intensities.GetLength(0) - 1) / 2;

                    switch (symmetry)
                    {
                        case Symmetries.Rotational:
                            //index 0 is inside list if (C=0, 180 has also index 0 in angles list). use:
                            for (int i = 0; i < sym_indizes.Length; i++) sym_indizes[i] = 0; //case 0 copy same value to full grid.
                            break;
                        case Symmetries.C0_C180:
                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                sym_indizes[i] = i; //35 of 71 elements created by copy tail from head
                                if (i > 0)
                                {
                                    sym_indizes[count - i] = i;//sample: 71-69=2 index of elem 10.lenght=71
                                } //SampleC: count/2 = index(180). lenght=170
                            }
                            break;
                        case Symmetries.C90_C270:
                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                int c90 = middlequarter + i;
                                int c90_i = middlequarter - i;
                                sym_indizes[c90] = i;
                                //out of bounds check not necesary here

                                if (c90_i < 0)
                                {
                                    c90_i += count;
                                }
                                sym_indizes[c90_i] = i;
                            }
                            break;
                        case Symmetries.C0_C180_AND_C90_C270:

                            for (int i = 0; i < intensities.GetLength(0); i++)
                            {
                                sym_indizes[i] = i;//sample: 35 of 71 elements created by copy tail from head
                                sym_indizes[middle - i] = i; //sample: 89-64=25 index of elem 10, lenght=71

                                sym_indizes[middle + i] = i;

                                if (count - i < count)
                                {
                                    sym_indizes[count - i] = i;
                                }
                            }
                            break;

                        case Symmetries.NoSymmetry:
                            break;

                    }
                    //references the center angles which we want to cross check.

                    double[] half_angles = new double[azimuthangles.Count];
                    for (int i = 0; i < azimuthangles.Count; i++)
                    {
                        half_angles[i] = azimuthangles.Angles[sym_indizes[i]];
                    }

                    for (int i = 0; i < azimuthangles.FullCount; i++)
                    {
                        for (int j = 0; j < intensities.GetLength(1); j++)
                        {
                            res[i, j] = intensities[sym_indizes[i], j];
                        }
                    }

                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    throw;
                }
                return res;
            }
            return intensities; //nothing to do here
        }


        /// <summary>
        /// Remove anyy symmetrical assumption, and make a full data grid with 360° azimuthal coverage
        /// </summary>
        /// <param name="distribution"></param>
        /// <returns></returns>
        public static IntensityDistribution Unsymmetrize(IntensityDistribution distribution)
        {
            if (distribution.AzimuthAngles.Symmetry != Symmetries.NoSymmetry)
            {
                Log.Debug("Unsymmetrizing " + distribution.ToString());
                var gAngles = new CircularAngleList(distribution.AzimuthAngles.FullAngles.ToArray(), Symmetries.NoSymmetry, true);
                AngleList angles = new AngleList(distribution.PolarAngles.ToArray());
                double[,] ints = Operators.SymmetryOperators.Symmetrize(distribution.DIntensities, gAngles, Symmetries.NoSymmetry);
                return new IntensityDistribution(distribution.CoordinateSystem, gAngles, angles, ints, true);
            }
            else //no change
            {
                return distribution;
            }
        }
    }
}
