/*
 * Computes direct ratios for the ten room indices in Ks from an intensity distribution. For each
 * index, GetRoom builds a room whose room index equals that value, and LuminairePositioning places
 * a grid of luminaires by LiTGArrangementData. ComputeZoneMultiplicators then gives, for each
 * luminaire, the share of each polar zone's floor circle that lies inside the walls. The shares
 * are averaged over all luminaires, weighted by ZonalFluxes, and divided by TotalFlux.
 */
using ELVIFEN.GeneralPhotometry.IO;
using ELVIFEN.GeneralPhotometry.Raytracing;
using MathNet.Numerics;
using MathNet.Numerics.Integration;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Standards
{
    public class LiTG3_5
    {
        private static double[] _Ks;
        /// <summary>
        /// Created on first read. Every later read returns the same array instance, so changes made
        /// through it by a caller persist.
        /// </summary>
        public static double[] Ks
        {
            get
            {
                if (_Ks == null)
                {
                    _Ks = new double[] { 0.6, 0.8, 1, 1.25, 1.5, 2, 2.5, 3, 4, 5 };
                }
                return _Ks;
            }
        }

        /// <summary>
        /// shr is taken as a parameter but is not read; each result depends only on the room index
        /// Ks[i] and the distribution.
        /// </summary>
        public static double[] ComputeDirectRatios_ZoneMultiplicator(IntensityDistribution intensityDistribution, double shr)
        {
            double[] results = new double[Ks.Length];

            for (int i = 0; i < Ks.Length; i++)
            {
                // room is {width, length, height}. The luminaire height read back from Position[2]
                // is the room height, 1.
                double[] room = GetRoom(Ks[i]);
                double w_km = room[0];
                double l = room[1];

                List<Luminaire> luminaires = LuminairePositioning(room, new Luminaire(intensityDistribution));
                double[][] zoneMultiplicators = new double[luminaires.Count][];
                for (int j = 0; j < luminaires.Count; j++)
                {
                    zoneMultiplicators[j] = ComputeZoneMultiplicators(luminaires[j],
                        l, w_km, luminaires[j].Position[2]);
                }
                // The mean array is sized from the first luminaire's array. If positioning returns
                // no luminaires, zoneMultiplicators[0] throws IndexOutOfRangeException.
                double[] meanZoneMultiplicators = new double[zoneMultiplicators[0].Length];
                for (int j = 0; j < zoneMultiplicators.GetLength(0); j++)
                {
                    for (int k = 0; k < meanZoneMultiplicators.Length; k++)
                    {
                        meanZoneMultiplicators[k] += zoneMultiplicators[j][k];
                    }
                }
                for (int k = 0; k < meanZoneMultiplicators.Length; k++)
                {
                    meanZoneMultiplicators[k] = meanZoneMultiplicators[k] / zoneMultiplicators.GetLength(0);
                }
                double[] partialfluxes = new double[meanZoneMultiplicators.Length];
                for (int k = 0; k < partialfluxes.Length; k++)
                {
                    // Zone k's mean multiplicator scales ZonalFluxes[k], giving the part of that
                    // zone's flux that reaches the floor directly.
                    partialfluxes[k] = meanZoneMultiplicators[k] * intensityDistribution.ZonalFluxes[k];
                }
                double altflux = partialfluxes.Sum();

                results[i] = altflux / intensityDistribution.TotalFlux;
            }
            return results;
        }

        /// <summary>
        /// Places data.m rows across the width and data.n luminaires along the length. The first
        /// and last rows are inset by x1_h and y1_h, and the luminaires in between are evenly
        /// spaced.
        /// </summary>
        public static List<Luminaire> LuminairePositioning(double[] room, Luminaire defaultluminaire)
        {
            double w_km = room[0];
            double l = room[1];
            double h = room[2];
            List<Luminaire> luminaires = new List<Luminaire>();
            LiTGArrangementData data = LiTGArrangementData.GetData(GetRoomIndex(room));
            double pz_h = h;
            // If m or n is 1, the division gives infinity or NaN. That spacing is only used when
            // the index is above 0, so a single row stays at the inset position.
            double dp_y = (w_km - (2 * data.x1_h)) / (data.m - 1);
            double dp_x = (l - (2 * data.y1_h)) / (data.n - 1);
            for (int i = 0; i < data.m; i++)
            {
                double pranddp_x = data.x1_h;
                if (i > 0)
                {
                    pranddp_x = pranddp_x + (i * dp_y);
                }
                for (int j = 0; j < data.n; j++)
                {
                    double prandp_y = data.y1_h;
                    if (j > 0)
                    {
                        prandp_y = prandp_y + (j * dp_x);
                    }
                    // The first coordinate runs along the length l and the second along the width.
                    // The third is the room height, so every luminaire hangs at ceiling level.
                    Luminaire l1 = new Luminaire(
                        new DenseVector(new double[] { prandp_y, pranddp_x, pz_h }),
                        defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height,
                        defaultluminaire.IntensityDistribution);
                    luminaires.Add(l1);
                }
            }

            return luminaires;
        }

        /// <summary>
        /// For GetRoom(k), the result is (2.6k·1.625k)/(1·4.225k), which equals k because 2.6·1.625
        /// is 4.225.
        /// </summary>
        public static double GetRoomIndex(double[] room)
        {
            double w_km = room[0];
            double l = room[1];
            double h = room[2];
            return (l * w_km) / (h * (l + w_km));
        }

        public static double[] GetRoom(double roomindex_k)
        {
            return new double[] { roomindex_k * 1.625, roomindex_k * 2.6, 1.0 };
        }

        /// <summary>
        /// The caller passes the room length as RFw and the width as RFl, matching Position[0]
        /// running along the length. The values w and l are the luminaire's distances to the near
        /// walls, and WiRFw and LiRFl are its distances to the far walls.
        /// </summary>
        private static double[] ComputeZoneMultiplicators(Luminaire luminaire, double RFw, double RFl, double lph)
        {
            AngleList angleList = luminaire.IntensityDistribution.PolarAngles;
            double[] zonemultiplicator = new double[angleList.Count - 1];
            double w = luminaire.Position[0];
            double l = luminaire.Position[1];
            double WiRFw = RFw - w;
            double LiRFl = RFl - l;
            for (int i = 0; i < zonemultiplicator.Length; i++)
            {
                double center = angleList.AngleRanges[i].Center;
                // When center is 90 degrees the tangent is huge and a exceeds every corner
                // distance, so the zone counts as 0. Zones above 90 degrees never reach the
                // floor, so a is taken as infinite and they also count as 0.
                double a = center > 90.0 ? double.PositiveInfinity : lph * Math.Tan(Math.PI / 180.0 * center);
                // a is the radius of the circle on the floor that the zone's centre ray traces. If
                // the circle is closer than every wall, it lies fully inside the room and the
                // multiplicator is 1.
                if ((a < w) && (a < l) && (a < WiRFw) && (a < LiRFl))
                {
                    zonemultiplicator[i] = 1.0;
                    continue;
                }
                else
                {
                    double d = Math.Sqrt((w * w) + (l * l));
                    double c = Math.Sqrt((LiRFl * LiRFl) + (w * w));
                    double b = Math.Sqrt((l * l) + (WiRFw * WiRFw));
                    double d1 = Math.Sqrt((LiRFl * LiRFl) + (WiRFw * WiRFw));
                    // If a exceeds all four corner distances, the whole circle lies outside the
                    // room and the multiplicator is 0.
                    if ((a > d) && (a > c) && (a > b) && (a > d1))
                    {
                        zonemultiplicator[i] = 0.0;
                        continue;
                    }
                    else
                    {
                        double alpha5a = 0.0;
                        double alpha5b = 0.0;
                        double alpha5c = 0.0;
                        double alpha5d = 0.0;
                        // For each wall nearer than a, acos(distance/a) is half the arc that the
                        // wall cuts off. Walls beyond a cut nothing and stay 0.
                        if (WiRFw <= a)
                        {
                            alpha5a = Math.Acos(WiRFw / a) * 180.0 / Math.PI;
                        }
                        if (LiRFl <= a)
                        {
                            alpha5b = Math.Acos(LiRFl / a) * 180.0 / Math.PI;
                        }
                        if (w <= a)
                        {
                            alpha5c = Math.Acos(w / a) * 180.0 / Math.PI;
                        }
                        if (l <= a)
                        {
                            alpha5d = Math.Acos(l / a) * 180.0 / Math.PI;
                        }
                        double a_alpha5bc = alpha5b;
                        double a_alpha5cd = alpha5c;
                        double a_alpha5de = alpha5d;
                        // The two half-arcs meeting at a corner lie in the same quadrant, so their
                        // sum is capped at 90 degrees.
                        double a_o2 = Math.Min(90.0, alpha5a + alpha5b);
                        double a_o3 = Math.Min(90.0, a_alpha5bc + alpha5c);
                        double a_o4 = Math.Min(90.0, a_alpha5cd + alpha5d);
                        double a_oa1 = Math.Min(90.0, a_alpha5de + alpha5a);
                        // The multiplicator is the inside share of the circle. With the luminaire
                        // at the centre of a 2 by 2 room and a = 1.2, each half-arc is acos(1/1.2)
                        // ≈ 33.56, the removed total is ≈ 268.5, and the result is ≈ 91.5/360 ≈
                        // 0.254.
                        double a_multi = ((360.0 - (a_o2 + a_o3 + a_o4 + a_oa1)) / 360.0);
                        zonemultiplicator[i] = a_multi;
                    }
                }
            }


            return zonemultiplicator;
        }


    }
}
