namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// A focus factor of the camera; FocusFactor.ini may rename it and gives its transmission.
    /// </summary>
    public class FocusFactor
    {
        public string Name { get; set; }
        public double Transmission { get; set; }

        public FocusFactor(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
