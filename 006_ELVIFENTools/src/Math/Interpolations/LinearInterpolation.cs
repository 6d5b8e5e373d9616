using System;
using System.Linq;
using System.Reflection;
namespace ELVIFEN.Tools.Math.Interpolations
{
    public static class LinearInterpolation
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
            (MethodBase.GetCurrentMethod().DeclaringType);

        /// <param name="x">Interpolationsposition</param>
        /// <param name="x0">X-Position von Position P0 (gleicher Datentyp wie x)</param>
        /// <param name="x1">X-Position von Position P1 (gleicher Datentyp wie x)</param>
        /// <param name="y0">Wert von Position P0 (gleicher Datentyp wie x)</param>
        /// <param name="y1">Wert von Position P1 (gleicher Datentyp wie x)</param>
        public static double Interpolate(double x, double x0, double x1, double y0, double y1)
        {
            if ((x1 - x0) == 0)
            {
                return y0 + (y1 - y0) / 2.0f; //Punkte sind gleich, daher ergibt Division durch Null, datbei der Mittelwert zurückgeben
            }


            // Interpolate(2, 1, 3, 10, 20) gives 10 + 1 * 10 / 2 = 15. An x outside x0..x1
            // extrapolates.
            return y0 + ((x - x0) * (y1 - y0)) / (x1 - x0);
        }

        /// <summary>
        /// Returns (intercept, slope) of the line through the first and last points only. For x {0,
        /// 2} and y {1, 5} the slope is 2 and the intercept 1.
        /// </summary>
        public static Tuple<double,double> FitLine(double[] xvalues, double[] yvalues)
        {
            Tuple<double,double> line = null;

            // Empty arrays throw and give null. Equal end x values do not throw but give an
            // infinite or NaN slope.
            try
            {

                var firstx = xvalues.First();
                var lastx = xvalues.Last();
                var firsty = yvalues.First();
                var lasty = yvalues.Last();
                var dx = (lastx - firstx);
                var dy = (lasty-firsty);
                var m = (dy/ dx);
                var t = (firsty) - (firstx*m);

                line = new Tuple<double, double>(t, m);

             }
            catch (Exception)
            {
            }

            return line;
        }



    }
}
