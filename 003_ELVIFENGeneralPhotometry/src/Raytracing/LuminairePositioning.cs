#nullable enable

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;
    using System.Collections.Generic;
    using ELVIFEN.GeneralPhotometry.Standards;
    using ELVIFEN.Mathnet.Numerics;

    public static class LuminairePositioning
    {
        /// <summary>
        /// Creates a Luminaire list of a calculated arrangement of suspended luminaires following the North American LiTG IES, CIE52 proposals.arrangement for suspended luminaires
        /// </summary>
        public static List<Luminaire> LiTGArrangement(Room room, double lph, Luminaire baseluminaire, int m, int n, double x0 = 0, double y0 = 0)
        {
            // Lays out points and then clones baseluminaire for each one; a null clone would throw
            // here.
            var ass = LiTGArrangement(room, lph, m, n, x0, y0);

            List<Luminaire> l = new List<Luminaire>();
            foreach (Point p in ass)
            {
                Luminaire nl = baseluminaire.Clone();
                nl.Position = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new[] { p.X, p.Y, p.Z });
                l.Add(nl);
            }

            return l;
        }

        /// <summary>
        /// Calculate positions of suspended luminaires following the North American LiTG IES, CIE52 proposals.arrangement for suspended luminaires
        /// </summary>
        private static List<Point> LiTGArrangement(Room room, double lph, int m, int n, double x0 = 0, double y0 = 0)
        {
            List<Point> ass = new List<Point>();
            try
            {
                // By default the room is split into m by n equal cells with one fixture at each
                // cell centre.
                double w = room.Width / m;
                double l = room.Length / n;

                double cos = w / 2;

                double clo = l / 2;

                // With a wall offset given, fixtures span from x0 to Width-x0. With m or n equal
                // to 1 the step is zero, as only one fixture is placed along that axis.
                if (x0 != 0 || y0 != 0)
                {
                    cos = x0;
                    clo = y0;
                    w = m > 1 ? (room.Width - 2 * cos) / (m - 1) : 0;
                    l = n > 1 ? (room.Length - 2 * clo) / (n - 1) : 0;
                }

                // Any exception is swallowed and the points added so far are returned.
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double newx = cos + (i * w);
                        double newy = clo + (j * l);
                        Point p = new Point(newx, newy, lph);
                        ass.Add(p);
                    }
                }
            }
            catch (Exception ex)
            {
                string m2 = ex.Message;
            }

            return ass;
        }

        /// <summary>
        /// Generate a default arrangement for a TM5 with a 4 by 4 grid of fixtures
        /// </summary>
        /// <param name="defaultluminaire"></param>
        /// <param name="shr"></param>
        /// <returns></returns>
        public static List<Luminaire> TM5DefaultArrangement(Luminaire defaultluminaire, double shr)
        {
            // Fixed 4x4 grid at cell centres spaced shr apart, at height 1; the room size is not
            // used.
            var roomlength = 1;

            var areaNum = 4;

            // Create a new empty list to be stored
            var luminaireList = new List<Luminaire>();

            // Determine how many times the loop will be iterated to satisfy the TM5 SHR rule
            for (int i = 0; i < areaNum; i++)
            {
                for (int j = 0; j < areaNum; j++)
                {
                    var newX = (0.5 + i) * shr * roomlength;
                    var newY = (0.5 + j) * shr * roomlength;

                    Luminaire l = new Luminaire(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { newX, newY, 1 }), defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution);
                    luminaireList.Add(l);
                }
            }

            return luminaireList;
        }

        /// <summary>
        /// Generate a lattice arrangement for a TM5 using the roomindex along with the basic RSH.
        /// </summary>
        public static List<Luminaire> TM5Arrangement(double roomindex, Luminaire defaultluminaire, double shr)
        {
            var roomlengthindex = 2 * roomindex; // roomlength index or number of blocks to cover the room
            var proximity = shr;
            // Count per side is 2*roomindex/shr rounded. Example: roomindex 2 and shr 1 give 4, so
            // 16 fixtures. The count is the same on both axes.
            var luminairenumber = (int)Math.Round(roomlengthindex / proximity, 0); // The spacing of luaminaires on a row or column.

            var luminaireList = new List<Luminaire>();

            // Determine how many times the loop will be iterated to satisfy the TM5 SHR rule
            for (int i = 0; i < luminairenumber; i++)
            {
                for (int j = 0; j < luminairenumber; j++)
                {
                    var newX = (0.5 + i) * proximity;
                    var newY = (0.5 + j) * proximity;

                    Luminaire l = new Luminaire(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { newX, newY, 1 }), defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution);
                    luminaireList.Add(l);
                }
            }

            return luminaireList;
        }

        /// <summary>
        /// Method to obtain luminaire positions according to the NALM method from a luminaire specification.
        /// </summary>
        /// <param name="room"></param>
        /// <param name="defaultluminaire"></param>
        public static List<Luminaire> LiTGArrangement(Room room, Luminaire defaultluminaire, int m, int n, double x0 = 0, double y0 = 0)
        {
            List<Luminaire> ass = null;
            try
            {
                double lph = room.Lph;

                // Returns null, not an empty list, if reading the room or laying out fails.
                ass = LiTGArrangement(room, lph, defaultluminaire, m, n, x0, y0);
            }
            catch (Exception ex)
            {
                string m2 = ex.Message;
            }

            return ass;
        } // Calculate positions of suspended luminaires following the North American LiTG IES,CIE52 proposals for aluminarire specification arrangement.

        /// <summary>
        /// Calculate positions of suspended luminaires following the North American LiTG IES,CIE52 proposals for aluminarire specification arrangement.
        /// </summary>
        public static List<Luminaire> LiTGArrangement(Room room, Luminaire defaultluminaire)
        {
            var rp = new List<Luminaire>();

            var l = LiTGArrangementData.GetData(room.k);
            double hm = room.Lph;

            // The x spacing is based on room.b and the y spacing on room.a. A table entry with m
            // or n of 1 divides by zero, but that step is never applied.
            double Dx = (room.b - 2 * l.x1_h) / (l.m - 1);
            double Dy = (room.a - 2 * l.y1_h) / (l.n - 1);
            for (int m = 0; m < l.m; m++)
            {
                double newx = l.x1_h; if (m > 0) { newx += m * Dx; }
                for (int n = 0; n < l.n; n++)
                {
                    double newy = l.y1_h; if (n > 0) { newy += n * Dy; }
                    var luminaire = new Luminaire(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { newx, newy, hm }), defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution);
                    rp.Add(luminaire);
                }
            }

            return rp;
        }

        /// <summary>
        /// CIE 190 2010 method
        /// Calculate positions of Luminaires for FCEN method.
        /// </summary>
        /// <param name="x_h">Room width X/H, in units of the mounting height H. </param>
        /// <param name="y_h">Room length Y/H, in units of the mounting height H. </param>
        /// <param name="defaultluminaire"></param>
        /// <param name="RSH"></param>
        /// <param name="H"></param>
        public static List<Luminaire> CIE190Arrangement(int x_h, int y_h, Luminaire defaultluminaire, double RSH = 1, double H = 2.00d)
        {
            List<Luminaire> dp = new List<Luminaire>();

            // Truncation drops partial cells, so a room smaller than RSH gets no fixtures.
            int m = (int)(x_h / RSH);
            int n = (int)(y_h / RSH);

            try
            {
                for (int M = 0; M < m; M++)
                {
                    for (int N = 0; N < n; N++)
                    {
                        double fi = (M + 0.5) * RSH;
                        double psi = (N + 0.5) * RSH;
                        // Cell centres are in units of H and are scaled to length by multiplying
                        // by H; x_h and y_h are compared with RSH before scaling.
                        double newx = fi * H;
                        double newy = psi * H;
                        Luminaire lum = new Luminaire(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { newx, newy, H }), defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution);
                        dp.Add(lum);
                    }
                }
            }
            catch (Exception ex)
            {
                string m2 = ex.Message;
            }

            return dp;
        }

        /// <summary>
        /// Calculate relative positions of the luminaires following the CIE52 North American standards
        /// Luminaire specifications can be defined according to Level 1 to 3 as per CIE52 standards
        /// </summary>
        /// <param name="room">The room to illuminate</param>
        /// <param name="defaultluminaire"></param>
        /// <param name="mcount">Number of luminaires along the room length</param>
        /// <param name="ncount">Number of luminaires along the room width</param>
        /// <returns>List of Luminaires</returns>
        public static List<Luminaire> CIE52Arrangement(Room room, Luminaire defaultluminaire, int mcount, int ncount)
        {
            var luminaires = new List<Luminaire>();

            // mcount runs along Length (y) and ncount along Width (x). Zero counts give infinite
            // spacing and an empty grid.
            var distanceOfLuminaireLengthwise = room.Length / mcount; // M
            var distanceOfLuminaireCrosswise = room.Width / ncount; // N
            var distanceAwayFromTheWall_x = distanceOfLuminaireCrosswise / 2;
            var distanceAwayFromTheWall_z = distanceOfLuminaireLengthwise / 2;
            for (int n = 0; n < ncount; n++)
            {
                for (int m = 0; m < mcount; m++)
                {
                    var pos = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { distanceAwayFromTheWall_x + n * distanceOfLuminaireCrosswise, distanceAwayFromTheWall_z + m * distanceOfLuminaireLengthwise, room.Lph });

                    luminaires.Add(new Luminaire(pos, defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution));
                }
            }

            return luminaires;
        }

        /// <summary>
        /// Calculate relative positions of the luminaires following the CIE52 North American standards.
        /// Luminaire specifications can be defined according to Level 1 to 3 as per CIE52 standards.
        /// </summary>
        /// <param name="room">A <see cref="Room"/></param>
        /// <param name="defaultluminaire">A <see cref="Luminaire"/></param>
        /// <param name="SHR">The allowed spacing-to-height ratio</param>
        /// <param name="h">Suspension height</param>
        /// <returns></returns>
        public static List<Luminaire> CIE52Arrangement(Room room, Luminaire defaultluminaire, double SHR, double h)
        {
            var luminaires = new List<Luminaire>();

            var spacing = SHR * h;
            // Count is room size over spacing, rounded, with at least one fixture. The grid is
            // centred, with leftover space split equally at both walls. Example: width 10 and
            // spacing 3 give count 3 and a wall margin of (10-6)/2 = 2.
            var countx = (int)Math.Round(room.Width / spacing);
            countx = Math.Max(countx, 1);
            var county = (int)Math.Round(room.Length / spacing);
            county = Math.Max(county, 1);

            var rest_x = (room.Width - (countx - 1) * spacing) / 2;
            var rest_z = (room.Length - (county - 1) * spacing) / 2;
            for (int n = 0; n < countx; n++)
            {
                for (int m = 0; m < county; m++)
                {
                    var pos = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { rest_x + n * spacing, rest_z + m * spacing, room.Lph });
                    luminaires.Add(new Luminaire(pos, defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution));
                }
            }

            return luminaires;
        }

        /// <summary>
        /// General luminaire arrangement; currently yields no luminaires.
        /// </summary>
        /// <param name="room"></param>
        /// <param name="defaultluminaire"></param>
        /// <param name="proximity_lengthwise">The luminaire proximity/spacing in length</param>
        /// <param name="proximity_crosswise">The luminaire proximity/spacing in width</param>
        /// <param name="suspensionheight"></param>
        /// <returns>An empty list of Luminaires</returns>
        public static List<Luminaire> GeneralArrangement(Room room, Luminaire defaultluminaire, double proximity_lengthwise, double proximity_crosswise, double suspensionheight, int luminairecount_crosswise, int luminairecount_lengthwise)
        {
            return new List<Luminaire>();
        }

        /// <summary>
        /// Generate arrangement of luminaires to satisfy the requirements of CIE40, 1977
        /// </summary>
        /// <param name="room"></param>
        /// <param name="defaultluminaire"></param>
        public static List<Luminaire> CIE40Arrangement(Room room, Luminaire defaultluminaire, double shr)
        {
            var luminaires = new List<Luminaire>();
            try
            {
                double luminairesDistance = shr * room.Lph;
                // Truncated counts; zero makes the spacing infinite but the loops do not run, so
                // the result is an empty list.
                int luminairesAlongWidth = (int)(room.Width / luminairesDistance);
                int luminairesAlonglength = (int)(room.Length / luminairesDistance);
                var lengthwiseSpacing = room.Length / luminairesAlonglength;
                var crosswiseSpacing = room.Width / luminairesAlongWidth;
                var distanceAwayFromWallCrosswise = crosswiseSpacing / 2;
                var distanceAwayFromWallLengthwise = lengthwiseSpacing / 2;

                for (int i = 0; i < luminairesAlongWidth; i++)
                {
                    for (int j = 0; j < luminairesAlonglength; j++)
                    {
                        var pos = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { distanceAwayFromWallCrosswise + i * crosswiseSpacing, distanceAwayFromWallLengthwise + j * lengthwiseSpacing, room.Lph });

                        luminaires.Add(new Luminaire(pos, defaultluminaire.Width, defaultluminaire.Length, defaultluminaire.Height, defaultluminaire.IntensityDistribution));
                    }
                }
            }
            catch (Exception ex)
            {
                string m2 = ex.Message;
            }

            return luminaires;
        }
    }
}
