namespace ZALDEDEX
{
    public enum CoordinateSystems : short
    {
        AAlpha = 1,
        BBeta = 2,
        CGamma = 3,
        LV = 4,
        VH = 5,
        XY = 6
    }
}
