/*
 * Holds an azimuth and polar angle pair whose equality allows a small tolerance on each angle. The
 * struct is also its own equality comparer, and the == and != operators both route through
 * Equals(AnglePosition).
 */
using System.Collections.Generic;
using ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry
{
    public struct AnglePosition : System.IEquatable<AnglePosition>, IEqualityComparer<AnglePosition>
    {
        /// <summary>
        /// Shared tolerance passed to IsAbsCloseTo for both angles in Equals.
        /// </summary>
        private static double angulartolerance = 0.0001;

        public double AzimuthAngle, PolarAngle;

        public override string ToString()
        {
            return "a=" + this.AzimuthAngle.ToString("f2") + "|p=" + this.PolarAngle.ToString("f2");
        }

        /// <summary>
        /// Reads index 0 as azimuth and index 1 as polar, so the array needs at least two elements.
        /// </summary>
        public static AnglePosition FromAngles(double[] angles)
        {
            return new AnglePosition { AzimuthAngle = angles[0], PolarAngle = angles[1] };
        }

        /// <summary>
        /// Takes polar first, then azimuth, which is the reverse of the array overload's order.
        /// </summary>
        public static AnglePosition FromAngles(double polarangle, double azimuthangle)
        {
            return new AnglePosition { AzimuthAngle = azimuthangle, PolarAngle = polarangle };
        }

        #region Equality members & operators

        public static bool operator ==(AnglePosition x, AnglePosition y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(AnglePosition x, AnglePosition y)
        {
            return !(x.Equals(y));
        }

        public bool Equals(AnglePosition other)
        {
            // Both angles must pass the tolerance check for the positions to count as equal.
            return (PolarAngle.IsAbsCloseTo(other.PolarAngle, angulartolerance)) && AzimuthAngle.IsAbsCloseTo(other.AzimuthAngle, angulartolerance);
        }

        public bool Equals(AnglePosition x, AnglePosition y)
        {
            return x.Equals(y);
        }

        public override int GetHashCode()
        {
            // Tolerance-based equality is not transitive, so only a constant hash agrees with it.
            return 0;
        }

        public int GetHashCode(AnglePosition obj)
        {
            return base.GetHashCode();
        }

        #endregion Equality members & operators
    }
}
