namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// The TILT line of an IES file: TILT=NONE, TILT=INCLUDE, or anything else.
    /// </summary>
    public enum PhotometricTiltTypes
    {
        Unknown,
        NONE,
        Include
    }
}
