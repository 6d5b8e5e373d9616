namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// Quantity of a LID conversion result, told apart by the name of the LID parameter.
    /// </summary>
    public enum LIDResultUnit
    {
        Luminance,
        LuminousIntensity,
        Illuminance
    }
}
