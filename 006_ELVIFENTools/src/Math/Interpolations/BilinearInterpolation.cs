/*
 * Interpolates a value inside one cell of a grid. The corners come from a 2×2 values array, and
 * their positions from the first two entries of the x and y arrays. Any exception is logged and
 * turned into a result of 0.
 */
using System;
using System.Reflection;

namespace ELVIFEN.Tools.Math.Interpolations
{
    public static class BilinearInterpolation
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
                (MethodBase.GetCurrentMethod().DeclaringType);
        public static double Interpolate(double[] xpositions, double[] ypositions, double[,] values, double targetx, double targety)
        {
            //http://fourier.eng.hmc.edu/e161/lectures/interpolation/node3.html

            double targetvalue = 0;
            try
            {
                // The locals hold corner values, not positions: [0,0] at (x0,y0), [1,0] at
                // (x1,y0), [0,1] at (x0,y1) and [1,1] at (x1,y1).
                double x0 = values[0, 0];
                double x1 = values[1, 0];
                double x2 = values[0, 1];
                double x3 = values[1, 1];

                double dx = xpositions[1] - xpositions[0];
                double dy = ypositions[1] - ypositions[0];

                // These are fractions of the cell. For x positions 0 and 10, a target of 2.5 gives
                // 0.25. Fractions above 1 extrapolate.
                double interpolpointx = (((targetx - xpositions[0]) / dx));
                double interpolpointy = (((targety - ypositions[0]) / dy));

                if (interpolpointx > 0)
                {
                    double fx0 = x0 + (interpolpointx) * (x1 - x0);
                    double fx1 = x2 + (interpolpointx) * (x3 - x2);

                    // When dy is 0 and the target equals ypositions[0], 0/0 produces NaN, and the
                    // two row results are averaged instead.
                    if (double.IsNaN(interpolpointy))
                        targetvalue = (fx0 + fx1) / 2.0d;
                    else
                        targetvalue = fx0 + (interpolpointy) * (fx1 - fx0);
                }
                else
                {
                    // At or left of the first x position, or when the x fraction is NaN, only the
                    // left column is interpolated along y.
                    targetvalue = (x0) + interpolpointy * (x2 - (x0));
                }
            }
            catch (Exception ex)
            {
                // For example, arrays with fewer than two entries end up here and return 0.
                var msg = ex.Message;
                Log.Error(msg,ex);
                targetvalue = 0;
            }

            return targetvalue;
        }
    }
}
