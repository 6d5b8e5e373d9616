// Stand-in for Tools.Lighting.Stitching.CameraInfo of the maker's Tools.Lighting library (not in
// the repo): the angular field of a luminance camera, relative to its optical axis (degrees).
// This stand-in's conventions: margins are degrees cut from the field's sides (left = the
// HorizontalFrom side, right = HorizontalTo, top = VerticalTo, bottom = VerticalFrom); the masked
// area is the horizontal angle interval [maskedLeft, maskedRight] whose pixels are not used (none
// when both are equal); overlap is the least angular overlap of neighbouring fields in the grid.
namespace Tools.Lighting.Stitching
{
    public class CameraInfo
    {
        public double HorizontalFrom { get; private set; }
        public double HorizontalTo { get; private set; }
        public double HorizontalStep { get; private set; }
        public int Width { get; private set; }
        public double VerticalFrom { get; private set; }
        public double VerticalTo { get; private set; }
        public double VerticalStep { get; private set; }
        public int Height { get; private set; }
        public double MaskedFrom { get; private set; }
        public double MaskedTo { get; private set; }
        public double Overlap { get; private set; }

        /// <summary>values: hFrom, hTo, hStep, width, vFrom, vTo, vStep, height.</summary>
        public static CameraInfo ComputeFullCameraArea(double[] values)
        {
            return new CameraInfo
            {
                HorizontalFrom = values[0],
                HorizontalTo = values[1],
                HorizontalStep = values[2],
                Width = (int)values[3],
                VerticalFrom = values[4],
                VerticalTo = values[5],
                VerticalStep = values[6],
                Height = (int)values[7],
            };
        }

        public static CameraInfo ComputeUsableArea(CameraInfo full, float marginLeft, float marginRight, float marginTop, float marginBottom,
            float maskedLeft, float maskedRight, float overlap)
        {
            return new CameraInfo
            {
                HorizontalFrom = full.HorizontalFrom + marginLeft,
                HorizontalTo = full.HorizontalTo - marginRight,
                HorizontalStep = full.HorizontalStep,
                Width = (int)System.Math.Round((full.HorizontalTo - marginRight - full.HorizontalFrom - marginLeft) / full.HorizontalStep) + 1,
                VerticalFrom = full.VerticalFrom + marginBottom,
                VerticalTo = full.VerticalTo - marginTop,
                VerticalStep = full.VerticalStep,
                Height = (int)System.Math.Round((full.VerticalTo - marginTop - full.VerticalFrom - marginBottom) / full.VerticalStep) + 1,
                MaskedFrom = maskedLeft,
                MaskedTo = maskedRight,
                Overlap = overlap,
            };
        }
    }
}
