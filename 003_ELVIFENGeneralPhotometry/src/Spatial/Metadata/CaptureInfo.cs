using System;
using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.Spatial.Metadata
{
    /// <summary>
    /// How a luminance image was captured, as the camera reports it after a capture.
    /// </summary>
    public struct CaptureInfo
    {
        public bool Success { get; set; }
        public CaptureTypes CaptureType { get; set; }
        public string GreyFilter { get; set; }
        public string ColorFilter { get; set; }
        public int MultiPicCount { get; set; }
        public int SmearImageCount { get; set; }
        public double MinIntegrationTime { get; set; }
        public double MaxIntegrationTime { get; set; }
        public double OverdrivePercentage { get; set; }
        public double MaxLoad { get; set; }
        public DateTime CaptureTime { get; set; }

        /// <summary>
        /// Builds the info from parameter names and their values (invariant culture; names matched
        /// case-insensitively, unknown names ignored; CaptureType as number or name, CaptureTime as
        /// OLE date). Null when the arrays are missing or of different length.
        /// </summary>
        public static CaptureInfo? Parse(string[] names, string[] values)
        {
            if (names == null || values == null || names.Length != values.Length)
                return null;
            CaptureInfo info = new CaptureInfo();
            CultureInfo c = CultureInfo.InvariantCulture;
            for (int i = 0; i < names.Length; i++)
            {
                string v = values[i];
                switch (names[i].Trim().ToLowerInvariant())
                {
                    case "success": info.Success = v == "1" || v.Trim().ToLowerInvariant() == "true"; break;
                    case "capturetype": info.CaptureType = (CaptureTypes)Enum.Parse(typeof(CaptureTypes), v, true); break;
                    case "greyfilter": info.GreyFilter = v; break;
                    case "colorfilter": info.ColorFilter = v; break;
                    case "multipiccount": info.MultiPicCount = int.Parse(v, c); break;
                    case "smearimagecount": info.SmearImageCount = int.Parse(v, c); break;
                    case "minintegrationtime": info.MinIntegrationTime = double.Parse(v, c); break;
                    case "maxintegrationtime": info.MaxIntegrationTime = double.Parse(v, c); break;
                    case "overdrivepercentage": info.OverdrivePercentage = double.Parse(v, c); break;
                    case "maxload": info.MaxLoad = double.Parse(v, c); break;
                    case "capturetime": info.CaptureTime = DateTime.FromOADate(double.Parse(v, c)); break;
                }
            }
            return info;
        }
    }
}
