namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// Lens data as read from objectiv.ini; the focal length and focus stay as written there (with unit).
    /// </summary>
    public class Lens
    {
        public string Type { get; set; }
        public string Number { get; set; }
        public int Aperture { get; set; }
        public string FocalLength { get; set; }
        public string Focus { get; set; }
        public double AngleX { get; set; }
        public double AngleY { get; set; }
        public double SizeX { get; set; }
        public double SizeY { get; set; }
    }
}
