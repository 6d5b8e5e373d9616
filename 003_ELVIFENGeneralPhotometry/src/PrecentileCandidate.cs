using ELVIFEN.GeneralPhotometry.Enums;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Contains a candidate as found in the fwhm estimation function in the Intensitydistribution class
    /// </summary>
    public struct PrecentileCandidate
    {
        /// <summary>Starting angle at which the precentile of the maximum was found</summary>
        public double StartAngle;
        /// <summary>Ending angle at which the precentile of the maximum was found</summary>
        public double EndAngle;
        /// <summary>Angle at which the maximum was found - plane unknown/unimportant</summary>
        public double Angle;
        /// <summary>Level at which the angle was found</summary>
        public double FindLevel;
        /// <summary>Value of the maximum</summary>
        public double Maximum;
        /// <summary>Value direction of the level found</summary>
        public ValueDirections Direction;
        /// <summary>Represents the angle in negative direction</summary>
        public double NegativeAngle { get { return -1 * Angle; } }
        public override string ToString()
        {
            // Angle is shown with two decimals and FindLevel with three, so candidates that differ
            // only further down print the same.
            return Direction.ToString() + " @ " + Angle.ToString("f2") + "° for abslevel:" + FindLevel.ToString("f3");
        }

        /// <summary>Used to verify that data is available for every predefined sampling angle - e.g. ascending from 0° - 180° using steps of 5°</summary>
        /// <param name="candidates">The per-angle-candidates to check</param>
        /// <returns>True if all angles contain data</returns>
        public static bool ContainsDataForeachAngle(PrecentileCandidate[][] candidates)
        {
            // Starts true and is only ever cleared, so an empty outer array counts as fully
            // covered.
            bool succeeded = true;

            for (int i = 0; i < candidates.Length; i++)
            {
                // A null slot and an empty slot both mean no candidate was found for that sampling
                // angle.
                if (candidates[i] == null || candidates[i].Length == 0)
                    succeeded = false;
            }

            return succeeded;
        }
        /// <summary>Used to verify that at least on data value is available for any angle</summary>
        /// <param name="candidates">The per-angle-candidates to check</param>
        /// <returns>True if there is data for at least one angle -> interpolation possible</returns>
        public static bool ContainsData(PrecentileCandidate[][] candidates)
        {
            // Starts false, so an empty outer array reports no data even though
            // ContainsDataForeachAngle would report true for it.
            bool succeeded = false;

            for (int i = 0; i < candidates.Length; i++)
            {
                // One non-empty slot is enough; the loop keeps going, but the result can no longer
                // change.
                if (candidates[i] != null && candidates[i].Length != 0)
                    succeeded = true;
            }

            return succeeded;
        }
    }
}
