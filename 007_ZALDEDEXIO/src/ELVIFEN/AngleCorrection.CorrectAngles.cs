/*
 * Replaces measured angles in place with corrected values from per-encoder lookup tables. Each
 * angle, rounded to hundredths, becomes a row index into a negative or positive table, and the
 * travel direction picks the column. The wrapper overload returns false with the caught exception
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public static partial class AngleCorrection
    {
        public static bool CorrectAngles(ref double[] angles, int direction, AngularEncoder encoder, out Exception exception)
        {
            try
            {
                CorrectAngles(ref angles, direction, encoder);
                exception = null;
                return true;
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static void CorrectAngles(ref double[] angles, int direction, AngularEncoder encoder)
        {
            // Direction +1 reads column 0 and -1 reads column 1; any other value is rejected
            // before any angle changes.
            if (direction != 1 && direction != -1) throw new ArgumentException(string.Format("Direction (={0}) must be ±1!", direction));
            // An encoder without tables leaves the array untouched and only logs a warning.
            if (!encoderLookupDict.ContainsKey(encoder))
            {
                Log.Warn(string.Format("No Lookup-tables for {0} defined", encoder));
                return;
            }
            var negativeTable = encoderLookupDict[encoder].neg;
            var positiveTable = encoderLookupDict[encoder].pos;
            // Starts at int.MaxValue so a leading zero angle counts as following a nonzero one.
            var previousIndex = int.MaxValue;
            var index = 0;
            var column = direction == 1 ? 0 : 1;
            for (var i = 0; i < angles.Length; i++)
            {
                try
                {
                    // Example: -12.34 becomes index 1234 and, being negative, is read from the
                    // negative table.
                    index = (int)Math.Abs(Math.Round(angles[i] * 100d));
                    if (index == 0)
                    {
                        // Zero has no sign, so the table follows direction and history. After a
                        // nonzero angle, +1 uses the negative table and -1 the positive; after
                        // another zero the choice flips.
                        var fromNegative = previousIndex != 0 ? column == 0 : column != 0;
                        angles[i] = fromNegative ? negativeTable[index, column] : positiveTable[index, column];
                    }
                    else
                    {
                        angles[i] = angles[i] < 0d ? negativeTable[index, column] : positiveTable[index, column];
                    }
                }
                catch (IndexOutOfRangeException ex)
                {
                    // An index past the table is logged with context and rethrown; angles before i
                    // are already corrected in the array.
                    Log.Error(string.Format("No value in lookuptable - CorrectAngles(ref double[{0}], {1}, {2}): ", angles.Length, column, encoder)
                        + string.Format("{0},{1} at i={2}, angles[i]={3}, index={4}", ex.GetType(), ex.Message, i, angles[i], index));
                    throw new IndexOutOfRangeException(string.Format("Angle {0} outside encoder {1} range", angles[i], encoder));
                }
                previousIndex = index;
            }
        }
    }
}
