/*
 * Exposes direct ratios, their count, the ks values and a recalculation method.
 */
namespace ELVIFEN.GeneralPhotometry.IO
{
    public interface IDirectRatios
    {
        int DirectRatioCount { get; }
        double[] ks { get; }
        double[] DirectRatios { get; }

        void RecalculateDirectRatios();

        
    }

}
