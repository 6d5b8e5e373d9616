namespace ELVIFEN.GeneralPhotometry.Spatial
{
    /// <summary>
    /// Specify the color space to be used used for encoding color components in 16-bit TIFF file.
    /// </summary>
    public enum ColorSpaces { CIERGB = 0x0000, sRGB = 0x0002, EBURGB = 0x0004, XYZ = 0x0010, Lxy = 0x0020, CieRgb = CIERGB, EbuRgb = EBURGB, xyY = Lxy, IPT = 0x0040 }
}
