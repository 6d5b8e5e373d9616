/*
 * Fits a model to the first n samples with the MathNet.Numerics Levenberg–Marquardt minimizer,
 * using the model's own values and analytic Jacobian. Only the final parameter vector and its
 * residuals are appended to the caller's lists.
 */
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

namespace Helpers.Fit
{
    /// <summary>
    /// Levenberg–Marquardt on MathNet.Numerics' minimizer with the model's analytic Jacobian.
    /// </summary>
    public class LevenbergMarquardtSolver : NonlinearSolver
    {
        public override void Estimate(NonlinearModel model, SolverOptions options, int n, Vector<double> x, Vector<double> y,
            ref List<Vector<double>> iterations, ref List<Vector<double>> residuals)
        {
            Vector<double> xs = x.SubVector(0, n), ys = y.SubVector(0, n);
            // Jacobian entry (i, j) is ∂f/∂p_j at sample i, one column per parameter, taken from
            // model.Derivative.
            var objective = ObjectiveFunction.NonlinearModel(
                (p, xv) => Vector<double>.Build.Dense(xv.Count, i => model.Value(p, xv[i])),
                (p, xv) => Matrix<double>.Build.Dense(xv.Count, p.Count, (i, j) => model.Derivative(j, p, xv[i])),
                xs, ys);
            int maxIterations = options.MaxIterations > 0 ? options.MaxIterations : -1;
            // Only Eps and the iteration limit come from the options. The other tolerances and the
            // start damping are fixed constants.
            var minimizer = new LevenbergMarquardtMinimizer(1e-3, 1e-15, options.Eps, 1e-15, maxIterations);
            var result = minimizer.FindMinimum(objective, options.Start);
            var p0 = result.MinimizingPoint;
            iterations.Add(p0);
            // The residuals are y − f(x) at the fitted point, one per sample used.
            residuals.Add(Vector<double>.Build.Dense(n, i => ys[i] - model.Value(p0, xs[i])));
        }
    }
}
