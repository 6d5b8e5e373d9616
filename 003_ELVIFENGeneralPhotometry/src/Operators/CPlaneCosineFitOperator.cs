/*
 * Fits the model y = a·cos(x)^b, separately for each azimuth plane (C-plane) of an intensity
 * distribution, to the intensities at the polar angles in front of the 90 degree entry.
 * CPlaneCosineFit builds one model from the static Function and its two partial derivatives, then
 * calls SingleCPlaneCosineFit once per azimuth column. SingleCPlaneCosineFit runs a
 * Levenberg–Marquardt solver and reads a and b from the last entry of the iteration history. It
 * also derives the full angle at which the curve falls to half of a.
 */
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math.Geometry;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class CPlaneCosineFitOperator : OperatorBase
    {
        /// <summary>
        /// Angles are in radians. At x = 0 the model equals a, because cos(0) = 1, and b sets how
        /// fast the curve falls off.
        /// </summary>
        public static Func<double, double, double, double> Function = (a, b, x) =>
          {
              return a * Math.Pow(Math.Cos(x), b);
          };
        /// <summary>
        /// Partial derivative with respect to a. It is listed first, matching the position of "a"
        /// in the model's parameter names.
        /// </summary>
        public static Func<double, double, double, double> FirstPartialDerivativeFunction = (a, b, x) =>
        {
            return Math.Pow(Math.Cos(x), b);
        };
        /// <summary>
        /// Partial derivative with respect to b: a·cos(x)^b·ln(cos(x)). For cos(x) ≤ 0, Math.Log
        /// returns -infinity or NaN, so angles from 90 degrees on cannot be fitted.
        /// </summary>
        public static Func<double, double, double, double> SecondPartialDerivativeFunction = (a, b, x) =>
        {
            return a * Math.Pow(Math.Cos(x), b) * Math.Log(Math.Cos(x));
        };

        /// <summary>
        /// Closes over fitted values of a and b and uses the same formula as Function.
        /// </summary>
        public static Func<double, double> GetConcreteFunction(double a, double b)
        {
            return x =>
            {
                return a * Math.Pow(Math.Cos(x), b);
            };
        }
        public static string GetConcreteFunctionstring(double a, double b)
        {
            return string.Format("y={0}*cos(x)^{1}", a, b);
        }

        public static Tuple<double, double, double>[] CPlaneCosineFit(IntensityDistribution distribution)
        {
            //The intensity distribution is symmetrical to 90 degree. Therefore
            //only the angles between 0 and 90 degrees are needed for cplane cosine fit.
            var index = distribution.PolarAngles.GetIndex(90);
            // Take(index) keeps the angles in front of the 90 degree entry. They are converted to
            // radians because Math.Cos expects radians.
            var polarangles = distribution.PolarAngles.Angles.Take(index).Select(p => Trigonometry.Radian(p)).ToArray();

            //------------------------------------Initialisation--------------------------------------
            double epsx = 1e-10;
            int maxits = 0;
            double diffstep = 1e-08;
            
            Helpers.Fit.NonlinearFuncModel model = new Helpers.Fit.NonlinearFuncModel(
                "y=a*cos(x)^b",
                new string[] { "a", "b" },
                Function,
                new Func<double, double, double, double>[]
                {
                    FirstPartialDerivativeFunction, SecondPartialDerivativeFunction
                });


            // Holds one (a, b, half-value angle) tuple per azimuth plane. The entry for a plane
            // whose fit throws stays null.
            Tuple<double, double, double>[] results = new Tuple<double, double, double>[distribution.AzimuthAngles.FullCount];
            for (int a = 0; a < distribution.AzimuthAngles.FullCount; a++)
            {
                // Column a holds that plane's intensities along the polar axis. The same
                // Take(index) keeps them aligned with polarangles.
                var polarintensities = distribution.DIntensities.GetColumn(a).Take(index).ToArray();
                try
                {
                    // New history lists for each plane keep one plane's iterations out of the next
                    // plane's result.
                    var iterations = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();
                    var residuals = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();

                    results[a] = SingleCPlaneCosineFit(model, epsx, diffstep, maxits, polarintensities, polarangles, ref iterations, ref residuals);

                }
                catch (Exception ex)
                {
                    var m = ex.Message;
                }
            }
            return results;
        }
        public static Tuple<double, double, double> SingleCPlaneCosineFit(Helpers.Fit.NonlinearFuncModel model, double epsx, double diffstep, int maxits, double[] polarintensities, double[] polar_radians, ref List<MathNet.Numerics.LinearAlgebra.Vector<double>> iterations, ref List<MathNet.Numerics.LinearAlgebra.Vector<double>> residuals)
        {
            var solver = Helpers.Fit.NonlinearSolver.FromType(typeof(Helpers.Fit.LevenbergMarquardtSolver));

            // The start point is a = the first intensity and b = 1, which is a plain cosine.
            var solveroptions = new Helpers.Fit.SolverOptions(epsx, diffstep, maxits,
                new DenseVector(new double[] { polarintensities[0], 1 }));

            //------------------------------------Parameter for Fit calculation----------------------
            int no_of_samples = polar_radians.Length;
            DenseVector x = new DenseVector(polar_radians);
            DenseVector y = new DenseVector(polarintensities);

            //-------------------------------Fit-----------------------------------
            solver.Estimate(model, solveroptions, no_of_samples, x, y, ref iterations, ref residuals);

            // Element 0 of the last iterate is a and element 1 is b.
            var MinimalRelativeSum = iterations.Last()[0];
            var KFactor = iterations.Last()[1];

            // The curve halves where cos(x)^b = 0.5, which gives x = acos(0.5^(1/b)); doubling
            // gives the full angle in degrees. Example: b = 1 gives acos(0.5) = 60°, so 120°. b =
            // 2 gives acos(0.7071) = 45°, so 90°.
            var positiononslope = Trigonometry.Degree(2 * Math.Acos(Math.Pow(0.5, 1.0 / KFactor)));

            return new Tuple<double, double, double>(iterations.Last()[0], iterations.Last()[1], positiononslope);
        }

    }
}
