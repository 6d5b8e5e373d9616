namespace ELVIFEN.GeneralPhotometry.Spatial.Metadata
{
    /// <summary>
    /// Represents the type of the capture of the HDR film.
    /// </summary>
    public enum CaptureTypes
    {
        /// <summary>
        /// Values are explicit and not contiguous: there are no members for 5 to 7, and
        /// ColorMultiPic is 8.
        /// </summary>
        SinglePic = 1,
        MultiPic = 2,
        HighDynPic = 3,
        ColorHighDynPic = 4,
        ColorMultiPic = 8,
        // The names the camera wrapper and the data processor use.
        HighDyn = HighDynPic,
        ColorHighDyn = ColorHighDynPic,
        NORMAL = SinglePic,
    }
}
