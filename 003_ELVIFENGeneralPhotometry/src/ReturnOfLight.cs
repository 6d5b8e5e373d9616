namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Return of light of a C-γ distribution: the share of flux sent back upwards (γ > 90°) less
    /// the share sent downwards, so it is negative for distributions whose intensity falls off
    /// upwards and −1 … 1 in general.
    /// </summary>
    public static class ReturnOfLight
    {
        public static double ComputeReturnOfLight(IntensityDistribution distribution)
        {
            return distribution.UpwardFluxFraction - distribution.DownwardFluxFraction;
        }
    }
}
