namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// A rectangle of the camera image in pixel indices.
    /// </summary>
    public class RectangleRegion
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public RectangleRegion(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
