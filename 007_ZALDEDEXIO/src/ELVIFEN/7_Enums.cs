namespace ZALDEDEX.IO.ELVIFEN
{
    /// <summary>
    /// The values are stored as short; the range each member covers is given in its summary.
    /// </summary>
    public enum AngularEncoder : short {

        /// <summary>
        /// -180.0°..+180.0°
        /// </summary>
        A13pm180 = 0,

        /// <summary>
        /// 0°..360.0°
        /// </summary>
        A13p360m0 = 1,

        /// <summary>
        /// -180.0°..+180.0°
        /// </summary>
        A16pm180 = 2, 

        /// <summary>
        /// 0°..360.0°
        /// </summary>
        A17p360m0 = 3,

        /// <summary>
        /// -180.0°..+180.0°
        /// </summary>
        A17pm180 = 4,

        /// <summary>
        /// -288.00°..+288.00°
        /// </summary>
        A17pm288 = 5,

        /// <summary>
        /// -288.0°..+288.0°
        /// </summary>
        A18pm288 = 6,

        /// <summary>
        /// -223.16°..232.18°
        /// </summary>
        A20pm223 = 7,
    }

    /// <summary>
    /// Numbering starts at 1, so II to V are 2 to 5; GonioStatus computes its codes from these
    /// values.
    /// </summary>
    public enum Calibration
    {

        /// <summary>
        /// First
        /// </summary>
        I = 1,

        /// <summary>
        /// Second
        /// </summary>
        II,

        /// <summary>
        /// Third
        /// </summary>
        III,

        /// <summary>
        /// Fourth
        /// </summary>
        IV,

        /// <summary>
        /// Fifth
        /// </summary>
        V,
    }

    public enum GonioStatus : byte
    {
        /// <summary>
        /// fast is 0, so Fast is 8.
        /// </summary>
        Fast = (byte)TimeConstancy.fast+8,
        /// <summary>
        /// Calibration.I is 1, so Cal1 is 7, which is also 8 minus 1, like the members below.
        /// </summary>
        Cal1 = (byte)Calibration.I+6,
        /// <summary>
        /// Cal2 to Cal5 count down 6, 5, 4, 3; renumbering Calibration shifts these status bytes.
        /// </summary>
        Cal2 = 8-(byte)Calibration.II,
        Cal3 = 8-(byte)Calibration.III,
        Cal4 = 8-(byte)Calibration.IV,
        Cal5 = 8-(byte)Calibration.V,
    }

    /// <summary>
    /// GonioStatus.Fast is computed from fast, so fast must stay 0.
    /// </summary>
    public enum TimeConstancy
    {

        /// <summary>
        /// Fast 1 readings per second
        /// </summary>
        fast = 0,

        /// <summary>
        /// Slow 0.8 readings per second
        /// </summary>
        slow,
    }

    /// <summary>
    /// Implicit numbering gives Photometer 0, Radiometer 1 and IRMeter 2.
    /// </summary>
    public enum UnitType
    {
        Photometer = 0,
        Radiometer,
        IRMeter,
    }


}
