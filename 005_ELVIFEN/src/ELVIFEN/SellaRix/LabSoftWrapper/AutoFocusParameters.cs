namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// Subsampling and region (pixel indices) the lens uses for its autofocus.
    /// </summary>
    public struct AutoFocusParameters
    {
        public int Subsampling;
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;
    }
}
