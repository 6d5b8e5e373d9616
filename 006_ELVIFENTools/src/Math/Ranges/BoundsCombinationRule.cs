using ELVIFEN.Tools.Common.Enumerables;
using System;

namespace ELVIFEN.Tools.Math.Ranges {
    /// <summary>
    /// Determines how to combine two bounds, see:
    /// https://en.wikipedia.org/wiki/Set_(mathematics)#Set-theoretic_operations
    /// </summary>
    public enum BoundsCombinationRule {
        /// <summary>
        /// The bounds [1..4] and [3..6] would be included as [3..4].
        /// </summary>
        Intersection,

        /// <summary>
        /// The bounds [1..4] and [3..6] would be included as [1..6].
        /// </summary>
        Union
    }

}
