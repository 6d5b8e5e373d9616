/*
 * Fits measured intensity-versus-angle samples to the polar form of an ellipse, y =
 * ab/sqrt(a²sin²x + b²cos²x), with the Levenberg-Marquardt solver from Helpers.Fit. The static
 * delegates supply the model and its partial derivatives in three variants: radians, degrees, and
 * degrees with a rotation offset c. Each fit method wraps one variant in a model object, starts a
 * and b at the mean intensity, and reads the fitted parameters from the last vector that the
 * solver leaves in the first ref list. Each method also fills fitdifferences with model minus
 * measurement per sample, and returns null when anything inside its try block throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Helpers;
using Helpers.Fit;
using ELVIFEN.Tools.Data;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Fit Ellipse Operator definieren "y=(a*b)/\\sqrt{a^{2}sin^{2}x + b^{2}cos^{2}x}".
    /// In Zahlen wie folgt: 
    /// x = angle in deg from 0 to 360
    /// y = Intensity value from Min to max
    /// MathNet.Numerics, NonLinear
    /// </summary>
    public class EllipseFitOperator : OperatorBase
    {
        /// <summary>
        /// Angles are in radians. At x = 0 the value is a·b/|b|, which is a for positive b, and at
        /// x = π/2 it is b; for example, a = 2 and b = 3 give 6/3 = 2 at 0 and 6/2 = 3 at π/2.
        /// </summary>
        public static Func<double, double, double, double> Function = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = a * b * Math.Pow(a * a * Math.Sin(x) * Math.Sin(x) + b * b * Math.Cos(x) * Math.Cos(x), -0.5);
            return result;
        });

        /// <summary>
        /// Partial derivative of Function with respect to a. With U = a²sin²x + b²cos²x, b·U^(-1/2)
        /// − a²b·sin²x·U^(-3/2) reduces to b³cos²x/U^1.5.
        /// </summary>
        public static Func<double, double, double, double> FirstPartialDerivativeFunction = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = (Math.Pow(b, 3) * Math.Pow(Math.Cos(x), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin(x), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos(x), 2), 1.5);
            return result;
        });

        /// <summary>
        /// Partial derivative of Function with respect to b, a³sin²x/U^1.5. It must stay second in
        /// the derivative arrays, matching the parameter order a, b.
        /// </summary>
        public static Func<double, double, double, double> SecondPartialDerivativeFunction = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = (Math.Pow(a, 3) * Math.Pow(Math.Sin(x), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin(x), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos(x), 2), 1.5);
            return result;
        });

        /// <summary>
        /// Same model as Function, but x is in degrees and is multiplied by π/180 inside. The two
        /// _deg derivatives use the same conversion, so the Jacobian matches this function.
        /// </summary>
        public static Func<double, double, double, double> Function_deg = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = a * b * Math.Pow(a * a * Math.Sin(x * (Math.PI / 180)) * Math.Sin(x * (Math.PI / 180)) + b * b * Math.Cos(x * (Math.PI / 180)) * Math.Cos(x * (Math.PI / 180)), -0.5);
            return result;
        });

        public static Func<double, double, double, double> FirstPartialDerivativeFunction_deg = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = (Math.Pow(b, 3) * Math.Pow(Math.Cos(x * (Math.PI / 180)), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin(x * (Math.PI / 180)), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos(x * (Math.PI / 180)), 2), 1.5);
            return result;
        });

        public static Func<double, double, double, double> SecondPartialDerivativeFunction_deg = new Func<double, double, double, double>((a, b, x) =>
        {
            var result = (Math.Pow(a, 3) * Math.Pow(Math.Sin(x * (Math.PI / 180)), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin(x * (Math.PI / 180)), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos(x * (Math.PI / 180)), 2), 1.5);
            return result;
        });

        /// <summary>
        /// Degree model rotated by c degrees. The value is a at x = c and b at x = c + 90, and the
        /// curve repeats every 180° of x − c.
        /// </summary>
        public static Func<double, double, double, double, double> Functionrot_deg = new Func<double, double, double, double, double>((a, b, c, x) =>
        {
            var result = a * b * Math.Pow(a * a * Math.Pow(Math.Sin((x - c) * (Math.PI / 180)), 2) + b * b * Math.Cos((x - c) * (Math.PI / 180)) * Math.Cos((x - c) * (Math.PI / 180)), -0.5);
            return result;
        });

        /// <summary>
        /// Written with (c − x) instead of (x − c). Because sin² and cos² are even functions, this
        /// gives the same value as the partial with respect to a of Functionrot_deg.
        /// </summary>
        public static Func<double, double, double, double, double> FirstPartialDerivativeFunctionrot_deg = new Func<double, double, double, double, double>((a, b, c, x) =>
        {
            var result = (Math.Pow(b, 3) * Math.Pow(Math.Cos((c - x) * (Math.PI / 180)), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin((c - x) * (Math.PI / 180)), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos((c - x) * (Math.PI / 180)), 2), 1.5);
            return result;
        });

        public static Func<double, double, double, double, double> SecondPartialDerivativeFunctionrot_deg = new Func<double, double, double, double, double>((a, b, c, x) =>
        {
            var result = (Math.Pow(a, 3) * Math.Pow(Math.Sin((c - x) * (Math.PI / 180)), 2)) / Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin((c - x) * (Math.PI / 180)), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos((c - x) * (Math.PI / 180)), 2), 1.5);
            return result;
        });

        /// <summary>
        /// Partial derivative with respect to c. The leading π/180 is the chain-rule factor from
        /// the degree conversion. It is zero when a = b, or when x − c is a multiple of 90°.
        /// </summary>
        public static Func<double, double, double, double, double> ThirdPartialDerivativeFunctionrot_deg = new Func<double, double, double, double, double>((a, b, c, x) =>
        {
            var result = (Math.PI / 180) * a * b * (Math.Pow(b, 2) - Math.Pow(a, 2)) * Math.Sin(2 * (c - x) * Math.PI / 180) / (2 * Math.Pow(Math.Pow(a, 2) * Math.Pow(Math.Sin((c - x) * (Math.PI / 180)), 2) + Math.Pow(b, 2) * Math.Pow(Math.Cos((c - x) * (Math.PI / 180)), 2), 1.5));
            return result;
        });

        public static string GetConcreteFunctionstring(double a, double b)
        {
            // The a and b values are substituted into the same text as the model's formula string.
            return string.Format("y=({0}*{1})/sqrt({2}\u00b2sin\u00b2x + {3}\u00b2cos\u00b2x)", a, b, a, b);
        }

        /// <summary>
        /// Evaluates x in radians, like Function, so it matches the parameters from EllipseFit and
        /// not those from the degree-based fits.
        /// </summary>
        public static Func<double, double> GetConcreteFunction(double a, double b)
        {
            var result = new Func<double, double>((x) =>
            {
                return a * b * Math.Pow(a * a * Math.Sin(x) * Math.Sin(x) + b * b * Math.Cos(x) * Math.Cos(x), -0.5);
            });
            return result;
        }

        public static double[] EllipseFit(double[] angles, double[] values, out double[] fitdifferences)
        {
            // The radian model needs radians, so an input of 90 becomes π/2 before fitting.
            double[] anglesRAD = angles.Select(p => (Math.PI / 180) * p).ToArray();
            // Min runs outside the try block, so an empty values array throws
            // InvalidOperationException here instead of returning null.
            var minIntensity = values.Min();
            var maxIntensity = values.Max();
            var meanIntensity = Arrays.Mean(values);
            var convergence = 0.00001;
            int maxIterations = 0;
            var lambda = 0.001;
            // The derivative array must list the partials in the same order as the parameter names
            // a, b.
            NonlinearFuncModel ellipseFunc = new NonlinearFuncModel("y=(a*b)/sqrt(a\u00b2sin\u00b2x + b\u00b2cos\u00b2x)",
            new string[] { "a", "b" },
            EllipseFitOperator.Function,
            new Func<double, double, double, double>[] { EllipseFitOperator.FirstPartialDerivativeFunction, EllipseFitOperator.SecondPartialDerivativeFunction });
            double[] resultParameters = null;
            // Allocated before the try block so the out parameter is always set. After a failure
            // it keeps only zeros.
            fitdifferences = new double[values.Length];
            try
            {
                var unused1 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();
                var unused2 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();

                NonlinearSolver.FromType(typeof(LevenbergMarquardtSolver))
                    .Estimate(ellipseFunc,
                    new SolverOptions(
                        convergence, lambda, maxIterations, new DenseVector(new double[] { meanIntensity, meanIntensity })
                        ),
                    anglesRAD.Length,
                    new DenseVector(anglesRAD),
                    new DenseVector(values),
                    ref unused1,
                    ref unused2);
                // If the solver leaves the list empty, Last throws; the catch block then turns
                // this into a null result.
                var d = unused1.Last()[0];
                var e = unused1.Last()[1];
                for (int i = 0; i < fitdifferences.Length; i++)
                {
                    var angle = anglesRAD[i];
                    var value = values[i];
                    var fit = ellipseFunc.ModelFunction(d, e, angle);
                    // The sign convention is model minus measurement, so a positive entry means
                    // the fit lies above the sample.
                    var diff = fit - value;
                    fitdifferences[i] = diff;
                }
                resultParameters = new double[] { d, e };
            }
            catch (Exception e)
            {
                // The message is kept only in a local, so callers learn of the failure only
                // through the null return.
                var error = e.Message;
                resultParameters = null;
            }
            return resultParameters;
        }

        public static double[] EllipseFitDegrees(double[] angles, double[] values, out double[] fitdifferences)
        {
            var minIntensity = values.Min();
            var maxIntensity = values.Max();
            var meanIntensity = Arrays.Mean(values);
            var convergence = 0.00001;
            int maxIterations = 0;
            var lambda = 0.001;
            NonlinearFuncModel ellipseFunc = new NonlinearFuncModel("y=(a*b)/sqrt(a\u00b2sin\u00b2x + b\u00b2cos\u00b2x)",
            new string[] { "a", "b" },
            EllipseFitOperator.Function_deg,
            new Func<double, double, double, double>[] { EllipseFitOperator.FirstPartialDerivativeFunction_deg, EllipseFitOperator.SecondPartialDerivativeFunction_deg });
            double[] resultParameters = null;
            fitdifferences = new double[values.Length];
            try
            {
                var unused1 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();
                var unused2 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();

                // Angles are passed in degrees without conversion, matching the _deg delegates.
                NonlinearSolver.FromType(typeof(LevenbergMarquardtSolver))
                    .Estimate(ellipseFunc,
                    new SolverOptions(
                        convergence, lambda, maxIterations, new DenseVector(new double[] { meanIntensity, meanIntensity })
                        ),
                    angles.Length,
                    new DenseVector(angles),
                    new DenseVector(values),
                    ref unused1,
                    ref unused2);
                var d = unused1.Last()[0];
                var e = unused1.Last()[1];
                // Sums the magnitudes of the last vector in the second ref list; the total is kept
                // only in a local.
                var error = unused2.Last().SumMagnitudes();
                for (int i = 0; i < fitdifferences.Length; i++)
                {
                    var angle = angles[i];
                    var value = values[i];
                    var fit = ellipseFunc.ModelFunction(d, e, angle);
                    var diff = fit - value;
                    fitdifferences[i] = diff;
                }
                resultParameters = new double[] { d, e };
            }
            catch (Exception e)
            {
                var error = e.Message;
                resultParameters = null;
            }

            return resultParameters;
        }

        public static double[] EllipseFitDegreesRot(double[] angles, double[] values, out double[] fitdifferences)
        {
            var minIntensity = values.Min();
            var maxIntensity = values.Max();
            var meanIntensity = Arrays.Mean(values);
            var convergence = 0.00001;
            int maxIterations = 0;
            var lambda = 0.001;
            // The three-parameter model type takes a, b, c and x. The derivatives are listed in
            // parameter order a, b, c.
            NonlinearFuncModel4 ellipseFunc = new NonlinearFuncModel4("y=(a*b)/sqrt(a\u00b2sin\u00b2(x - c) + b\u00b2cos\u00b2(x - c))",
            new string[] { "a", "b", "c" },
            EllipseFitOperator.Functionrot_deg,
            new Func<double, double, double, double, double>[] { EllipseFitOperator.FirstPartialDerivativeFunctionrot_deg, EllipseFitOperator.SecondPartialDerivativeFunctionrot_deg, EllipseFitOperator.ThirdPartialDerivativeFunctionrot_deg });
            double[] resultParameters = null;
            fitdifferences = new double[values.Length];
            try
            {
                var unused1 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();
                var unused2 = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();

                NonlinearSolver.FromType(typeof(LevenbergMarquardtSolver))
                    .Estimate(ellipseFunc,
                    new SolverOptions(
                        convergence, lambda, maxIterations, new DenseVector(new double[] { meanIntensity, meanIntensity, 0 })
                        ),
                    angles.Length,
                    new DenseVector(angles),
                    new DenseVector(values),
                    ref unused1,
                    ref unused2);
                var d = unused1.Last()[0];
                var e = unused1.Last()[1];
                var f = unused1.Last()[2];
                // Swaps the values so that d is the larger axis. Exchanging a and b while turning
                // c by 90° describes the same curve; for example, (2, 3, 10) becomes (3, 2, 100).
                if (e > d)
                {
                    d = unused1.Last()[1];
                    e = unused1.Last()[0];
                    f = unused1.Last()[2] + 90;
                }
                // C# % keeps the sign of the dividend, so positive angles end in [0, 360).
                // Negative angles get 180 added until they are not negative, and the curve is
                // unchanged because it has a 180° period: −200 stays −200, then goes to −20, then
                // to 160.
                f %= 360;
                while (f < 0)
                    f += 180;
                for (int i = 0; i < fitdifferences.Length; i++)
                {
                    var angle = angles[i];
                    var value = values[i];

                    // Uses the reordered and normalized parameters, so the differences match the
                    // returned triple.
                    var fit = ellipseFunc.ModelFunction(d, e, f, angle);
                    var diff = fit - value;
                    fitdifferences[i] = diff;
                }
                resultParameters = new double[] { d, e, f };
            }
            catch (Exception e)
            {
                var error = e.Message;
                resultParameters = null;
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < angles.Length; i++)
            {
                sb.AppendLine(String.Format("{0}\t{1}", angles[i], values[i]));
            }
            var allData = sb.ToString();

            return resultParameters;
        }
    }
}
