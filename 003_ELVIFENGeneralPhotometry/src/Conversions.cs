namespace ELVIFEN.GeneralPhotometry
{
    public static class Conversions
    {
        /// <summary>Degrees to radians: π / 180.</summary>
        public const double Deg2Rad = System.Math.PI / 180;
    }
}
