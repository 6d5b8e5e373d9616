using MathNet.Numerics.LinearAlgebra;

namespace Helpers.Fit
{
    /// <summary>
    /// Stop criterion (eps), differentiation step, iteration limit (0 = the solver's default) and
    /// start parameters.
    /// </summary>
    public class SolverOptions
    {
        public SolverOptions(double eps, double diffstep, int maxIterations, Vector<double> start)
        {
            Eps = eps;
            DiffStep = diffstep;
            MaxIterations = maxIterations;
            Start = start;
        }

        public double Eps { get; }
        public double DiffStep { get; }
        public int MaxIterations { get; }
        public Vector<double> Start { get; }
    }
}
