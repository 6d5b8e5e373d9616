/*
 * Builds grids of sample points over a Surface, with each point at the centre of its cell, and
 * returns them as a two-dimensional Point array. Calc12464Raster works on the surface's bounding
 * box: ThreeDtoTwoD drops the zero-extent axis to get a 2D width and height, the spacing follows a
 * logarithmic rule, and TwoDtoThreeD lifts each centre back into 3D before it is offset by
 * MinVector. CalcLiTGRaster, CalcRaster and CalcTunnelRaster step from Origin along the surface's
 * u and v edge vectors. CalcResolutionRaster uses a fixed cell width and lets the surface map
 * normalized coordinates to points.
 */
using System;
using System.Linq;
using log4net;
using System.Reflection;
using ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    public class RasterCalculation
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static Point[,] Calc12464Raster(Surface face, object[] parameters)
        {
            int pnts_length=face.Points.Count;
            // Extent of the bounding box between its two corners. An axis-aligned face has one
            // zero component, and that is the axis ThreeDtoTwoD discards.
            Vector v = new Vector((Point)face.MinVector, (Point)face.MaxVector);
            
            double a=0;
            
            int nignorecord = 0;
            for (int i = 0; i < v.Dimensions; i++)
            {
                if (v[i] != 0)
                {
                    a=v[i];
                    nignorecord = i;
                    break;
                }
            }

            double b = 0;
            for (int i = nignorecord + 1; i < v.Dimensions; i++)
            {
                if (v[i] != 0)
                {
                    b = v[i];
                    break;
                }
            }


            // Sets a and b to the two kept extents in X, Y, Z order and returns the dropped axis
            // index, which TwoDtoThreeD needs later to restore the same axis order.
            var ignoreindex = ThreeDtoTwoD(v, out a, out b);

            // x is the longer side and y the shorter one.
            double x = Math.Max(a, b);
            double y = Math.Min(a, b);

            double xelements = 1;
            double yelements = 1;

            double xraster = 1;
            double yraster = 1;

            if (a > b)
            {
                x = a;
                y = b;
            }
            else
            {
                x = b;
                y = a;
            }

            // For an elongated box, where the long side is at least twice the short side, the long
            // side's spacing is derived from the short side. Example: x=10 and y=4 give a ratio of
            // 2.5, so xraster = 0.2*5^log10(4) ≈ 0.527 and the long side gets round(10/0.527) = 19
            // cells.
            if (x/y < 2)
            {
                xelements = x;
            }
            else
            {
                xelements = y;
            }
            // Cell size grows as 0.2*5^log10(d): d=10 gives 1, and d=4 gives about 0.527, so y=4
            // is split into round(7.59) = 8 cells.
            xraster = 0.2 * Math.Pow(5, Math.Log10(xelements));
            xelements = Math.Round(x / xraster, 0);
            yraster = 0.2 * Math.Pow(5, Math.Log10(y));
            yelements = Math.Round(y / yraster, 0);

            var Raster = new Point[(int)xelements, (int)yelements];

            for (int i = 0; i < xelements; i++)
            {
                for (int j = 0; j < yelements; j++)
                {
                    // Half a cell plus i whole cells, so every point is a cell centre and none
                    // lies on the box edge.
                    var xtmp = x / xelements / 2;
                    var ytmp = y / yelements / 2;

                    xtmp = xtmp + (i * (x / xelements));
                    ytmp = ytmp + (j * (y / yelements));

                    // When a was the shorter extent, the coordinates are swapped back so each
                    // value returns to its own axis. Adding MinVector moves the origin-based point
                    // onto the box.
                    Raster[i, j] = TwoDtoThreeD(a > b ? xtmp : ytmp, a > b ? ytmp : xtmp, ignoreindex) + face.MinVector;
                }
            }

            return Raster;
        }
        /// <summary>
        /// Records the last zero component as the dropped axis. With two or more zeros it returns
        /// -1 and zero extents. With no zero it keeps index 0, so X is dropped and Y, Z are
        /// returned. An index above 2 falls to default and yields zeros.
        /// </summary>
        private static int ThreeDtoTwoD(Vector vector, out double x, out double y)
        {
            int ignoreindex = 0;
            bool ignoreindex_recorded = false;
            bool ignoreindex_recorded_2 = false;
           for(int i=0;i<vector.Dimensions;i++)
            {
                if (vector[i] == 0)
                {
                    if (ignoreindex_recorded)
                    {
                        ignoreindex_recorded_2 = true;
                    }
                    ignoreindex = i ;
                    ignoreindex_recorded = true;
                }
            }

            if (ignoreindex_recorded_2)
            {
                x = 0;
                y = 0;
                return -1;
            }

            switch (ignoreindex)
            {
                case 0:
                    x = vector.Y;
                    y = vector.Z;
                        break;
                    case 1:
                    x = vector.X;
                    y = vector.Z;
                    break;
                case 2:
                    x = vector.X;
                    y = vector.Y;
                    break;

                default:
                    x = 0;
                    y = 0;
                    break;
            }

            return ignoreindex;
        }
        /// <summary>
        /// Inverse of ThreeDtoTwoD: it puts 0 back at the dropped axis. For -1 or any index outside
        /// 0 to 2 it returns a default Point.
        /// </summary>
        private static Point TwoDtoThreeD(double x, double y, int ignoreindex)
        {
            Point p = new Point();
            switch (ignoreindex)
            {
                case 0:
                    p = new Point(0, x, y);                    
                    break;
                case 1:
                    p = new Point(x, 0, y);
                    break;
                case 2:
                    p = new Point(x, y, 0);
                    break;
                    
            }
            
            return p;
        }

        public static Point[,] CalcLiTGRaster(Surface face, object[] parameters)
        {
            // Cell count along v. It is 20 unless parameters holds exactly one boxed int.
            int zpoints = 20;
            if(parameters!=null)
            {
                if (parameters.Length == 1)
                {
                    if(parameters[0] is int)
                    {
                        zpoints=(int)parameters[0];
                    }
                }
            }
            
            Vector step_z = face.v / zpoints;
            Vector half_step_z = step_z / 2;

            // Picks the cell count along u so each step matches the v step, giving near-square
            // cells. Example: |v|=2 with 20 steps gives 0.1, so |u|=3.04 yields round(30.4) = 30
            // cells of about 0.101.
            int ypoints = (int)Math.Round((face.u.Length / step_z.Length));
            Vector step_y = face.u / ypoints;
            Vector half_step_y = step_y / 2;

            Point[,] Raster = new Point[ypoints,zpoints];
            for(int i=0;i<Raster.GetLength(0);i++)
            {
                for(int j=0;j<Raster.GetLength(1);j++)
                {
                    // The first index runs along u and the second along v.
                    Raster[i,j]=(Point)(face.Origin+half_step_y+half_step_z+(i*step_y)+(j*step_z));
                }
            }
            return Raster;
        }
        public static Point[,] CalcRaster(Surface face, object[] parameters)
        {
            // parameters[0] is the cell count along v (rows) and parameters[1] the count along u
            // (columns). Both must be boxed ints, or the unboxing casts throw.
            int m,n=0;
            m = (int)parameters[0];
            n = (int)parameters[1];
            Vector xStep = face.u/n;
            Vector halfxStep = xStep / 2;

            Vector v = face.v;
            int ypoints = (int)(v.Length / xStep.Length) ;
            Vector yStep = v / m;
            Vector halfyStep = yStep / 2;

            Point[,] Raster = new Point[m,n];
            for (int i = 0; i < Raster.GetLength(0); i++)
            {
                for (int j = 0; j < Raster.GetLength(1); j++)
                {
                    // Row i advances along v and column j along u, so each point is that cell's
                    // centre measured from Origin.
                    Raster[i,j]=(Point)(face.Origin+halfyStep+halfxStep+(i*yStep)+(j*xStep));
                }
            }
            return Raster;
        }
        /// <summary>
        /// Same grid as CalcRaster, with the counts passed directly: m cells along v and n along u.
        /// </summary>
        public static Point[,] CalcTunnelRaster(Surface face, int m, int n)
        {
            Vector xStep = face.u / n;
            Vector halfxStep = xStep / 2;

            Vector v = face.v;
            int ypoints = (int)(v.Length / xStep.Length);
            Vector yStep = v / m;
            Vector halfyStep = yStep / 2;

            Point[,] Raster = new Point[m, n];
            for (int i = 0; i < Raster.GetLength(0); i++)
            {
                for (int j = 0; j < Raster.GetLength(1); j++)
                {
                    Raster[i, j] = (Point)(face.Origin + halfyStep + halfxStep + (i * yStep) + (j * xStep));
                }
            }
            return Raster;
        }

        public static Point[,] CalcResolutionRaster(Surface face, double rasterwidth)
        {
            // Each of the two extents is divided by rasterwidth and rounded to a whole cell count.
            var ext=face.TryGetWidthLength();
            double srcX = ext[0];
            double srcY = ext[1];
            double elementsX = Math.Round(srcX / rasterwidth, 0);
            double elementsY = Math.Round(srcY / rasterwidth, 0);

            Point[,] Raster = new Point[(int)Math.Floor(Math.Round(elementsX,5)), (int)Math.Floor(Math.Round(elementsY,5))];

           var stepX =face.u*(rasterwidth/face.u.Length);
            var stepY = face.v*(rasterwidth/face.v.Length);

            // Cell centres are passed to GetVector as fractions. With 4 cells, dx is 0.25 and the
            // centres fall at 0.125, 0.375, 0.625 and 0.875.
            double dx = 1.0 / Raster.GetLength(0);
            double dy = 1.0 / Raster.GetLength(1);

            double[,] d1 = new double[Raster.GetLength(0), Raster.GetLength(1)];
            double[,] d2 = new double[Raster.GetLength(0), Raster.GetLength(1)];

            int x = 0;
            for (int i = 0; i < (int)(elementsX); i++)
            {
                // Progress counts row i as done and is logged once per row. With 8 rows the
                // messages read 12.50, 25.00, and so on up to 100.00.
                double percent = 100.0*(i+1) / ((double)(elementsX));
                int x1 = (int)Math.Floor(percent);
                if (x1 != x)
                {
                    x = x1;
                }
                Log.Info( percent.ToString("f2") + " percent of ResolutionRaster computed");
                

                for (int j = 0;j<(int)(elementsY); j++)
                {
                    // A failure at one cell is caught so the rest of the grid is still filled.
                    // That cell keeps its default value.
                    try
                    {
                        d1[i, j] = (i+0.5) * dx;
                        d2[i, j] = (j+0.5) * dy;

                        Raster[i, j] = (Point)face.GetVector(d1[i, j], d2[i, j], true);
                    }
                    catch( Exception ex)
                    {
                        string msg=ex.Message;
                    }
                }
            }
            return Raster;

        }
    }
}
