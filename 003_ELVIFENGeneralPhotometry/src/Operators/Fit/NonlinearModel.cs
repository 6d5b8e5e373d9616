using MathNet.Numerics.LinearAlgebra;

namespace Helpers.Fit
{
    /// <summary>
    /// A model y = f(p, x) with its partial derivatives ∂f/∂p_i, as the solvers need it.
    /// </summary>
    public abstract class NonlinearModel
    {
        protected NonlinearModel(string formula, string[] paramNames)
        {
            Formula = formula;
            ParamNames = paramNames;
        }

        public string Formula { get; }
        public string[] ParamNames { get; }

        public abstract double Value(Vector<double> p, double x);
        public abstract double Derivative(int parameter, Vector<double> p, double x);
    }
}
