using System.Collections.Generic;
using System.Reflection;
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.ELVIFEN {
    public static partial class AngleCorrection {
        /// <summary>
        /// Logger is named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Maps each encoder to its positive- and negative-rotation tables; the pair is keyed by
        /// encoder so a reading is corrected with the table for its direction. The calibration
        /// tables are not part of the code, so it starts empty.
        /// </summary>
        private static readonly Dictionary<AngularEncoder, (double[,] pos, double[,] neg)> encoderLookupDict = new Dictionary<AngularEncoder, (double[,] pos, double[,] neg)>();

        public static readonly double[,] A16pm180_Neg;
        public static readonly double[,] A16pm180_Pos;
        public static readonly double[,] A17pm288_Neg;
        public static readonly double[,] A17pm288_Pos;
        public static readonly double[,] A18pm288_Neg;
        public static readonly double[,] A18pm288_Pos;
        public static readonly double[,] A20pm223_Neg;
        public static readonly double[,] A20pm223_Pos;
    }
}
