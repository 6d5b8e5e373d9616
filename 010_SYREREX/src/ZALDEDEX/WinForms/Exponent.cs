namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// There are two basic ways to signal an exponent: using sub/super letters or using exponent letters
    /// </summary>
    public enum Exponent
    {
        None,
        OneDigit,
        /// <summary>
        /// The value 16 marks the sign variant: 17 = 16|1 (OneDigit) and 18 = 16|2 (TwoDigits).
        /// Keep these values equal to SYREREX.Exponent.
        /// </summary>
        OneDigitWithSign = 17,
        TwoDigits = 2,
        TwoDigitsWithSign = 18,
        /// <summary>
        /// The "with sign" bit: values from here on may show a negative exponent.
        /// </summary>
        MM = 16
    }
}
