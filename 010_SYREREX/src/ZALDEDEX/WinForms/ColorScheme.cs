namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// None is -1 so that 0 to 3 stay usable as indexes of the coloured schemes. Keep these values
    /// equal to SYREREX.ColorScheme.
    /// </summary>
    public enum ColorScheme
    {
        /// <summary>
        /// Don't show any coloured background 
        /// </summary>
        None= -1,
        Red =   0,
        Green = 1,
        Amber = 2,
        Grey =  3
    }
}
