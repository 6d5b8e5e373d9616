/*
 * Wraps a delegate f(a, b, c, x) and its three derivative delegates as a NonlinearModel, so the
 * solver's parameters p[0], p[1] and p[2] become a, b and c.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

namespace Helpers.Fit
{
    /// <summary>
    /// Three-parameter model y = f(a, b, c, x) with its three partial derivatives.
    /// </summary>
    public class NonlinearFuncModel4 : NonlinearModel
    {
        readonly Func<double, double, double, double, double>[] _partialDerivatives;

        public NonlinearFuncModel4(string formula, string[] paramNames, Func<double, double, double, double, double> f, Func<double, double, double, double, double>[] partialDerivatives)
            : base(formula, paramNames)
        {
            ModelFunction = f;
            _partialDerivatives = partialDerivatives;
        }

        public Func<double, double, double, double, double> ModelFunction { get; }

        public override double Value(Vector<double> p, double x) => ModelFunction(p[0], p[1], p[2], x);
        /// <summary>
        /// The parameter index picks the derivative delegate directly: 0 gives ∂f/∂a, 1 gives ∂f/∂b
        /// and 2 gives ∂f/∂c.
        /// </summary>
        public override double Derivative(int parameter, Vector<double> p, double x) => _partialDerivatives[parameter](p[0], p[1], p[2], x);
    }
}
