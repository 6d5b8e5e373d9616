namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// IES type C photometry (lateral/vertical angles): the C-γ geometry under the IES names.
    /// </summary>
    public class LVSystem : CGammaSystem
    {
        public override string Name => "L/V";
        public override string SimpleName => "L V";
        public override string PlaneAngleName => "L";
        public override string PolarAngleName => "V";
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.LV;
    }
}
