/*
 * Chooses one of two named methods for computing direct ratios.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum DirectRatioComputations
    {
        LiTG3_5_ZoneMultiplicator,
        DINEN13032_2
    }
}
