using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;

namespace Helpers.Fit
{
    /// <summary>
    /// Least-squares estimation of a model's parameters from samples (x, y).
    /// </summary>
    public abstract class NonlinearSolver
    {
        public static NonlinearSolver FromType(Type solvertype) => (NonlinearSolver)Activator.CreateInstance(solvertype);

        /// <summary>
        /// Fits the first n samples; the estimated parameters are appended to iterations and the
        /// residuals y − f(x) to residuals.
        /// </summary>
        public abstract void Estimate(NonlinearModel model, SolverOptions options, int n, Vector<double> x, Vector<double> y,
            ref List<Vector<double>> iterations, ref List<Vector<double>> residuals);
    }
}
