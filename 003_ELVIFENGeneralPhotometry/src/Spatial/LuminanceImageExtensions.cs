using System.IO;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;

namespace ELVIFEN.GeneralPhotometry.Spatial
{
    public static class LuminanceImageExtensions
    {
        /// <summary>
        /// Writes the image as a PF file (quantity L in cd/m²; NameKS records the capture type).
        /// Returns false when the file cannot be written.
        /// </summary>
        public static bool SaveAsPF(this LuminanceImage image, CaptureInfo captureInfo, string filename)
        {
            PF pf = new PF(image) { Quantity = "L", Unit = "cd/m²", UnitL = "cd/m²", NameKS = captureInfo.CaptureType.ToString() };
            try
            {
                using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    return pf.WriteFile(filename, stream);
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
                return false;
            }
        }
    }
}
