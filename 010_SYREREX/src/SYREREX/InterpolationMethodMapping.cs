/*
 * Maps the InterpolationMethods enum to two interpolation back ends: the
 * Tools.Lighting.Colorimetry InterpolationMethod enum and MathNet.Numerics factory functions. The
 * tables cover different keys, only Linear appears in both, so indexing a table with a key it
 * lacks throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.Interpolation;

using Tools.Lighting.Colorimetry;


namespace SYREREX
{
    static internal class InterpolationMethodMapping
    {
        static public readonly Dictionary<InterpolationMethods, InterpolationMethod> Tools_Lighting_Colorimetry = new Dictionary<InterpolationMethods, InterpolationMethod>
        {
            {InterpolationMethods.Linear,                       InterpolationMethod.Linear                       },
            {InterpolationMethods.Lagrange2ndOrder,             InterpolationMethod.Lagrange2ndOrder             },
            {InterpolationMethods.Lagrange3rdOrder,             InterpolationMethod.Lagrange3rdOrder             },
            {InterpolationMethods.Histogram,                    InterpolationMethod.Histogram                    },
        };

        /// <summary>
        /// Each entry takes sample x and y arrays and returns a MathNet IInterpolation; CubicSpline
        /// uses natural boundary conditions, with zero second derivative at both ends.
        /// </summary>
        static public readonly Dictionary<InterpolationMethods, Func<double[], double[], IInterpolation>> SYREREXSystem = new Dictionary<InterpolationMethods, Func<double[], double[], IInterpolation>>
        {
            { InterpolationMethods.Linear,         LinearSpline.Interpolate },
            { InterpolationMethods.CubicSpline,    CubicSpline.InterpolateNatural }
        };
    }
}
