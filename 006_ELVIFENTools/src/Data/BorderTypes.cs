namespace ELVIFEN.Tools.Data {
    /// <summary>
    /// Describes which border type the operation has.
    /// see: https://docs.opencv.org/3.4.1/d2/de8/group__core__array.html#gac1fc3598018010880e370e2f709b4345
    /// </summary>
    public enum BorderTypes {
        /// <summary>
        /// Member order fixes the numeric values. Constant is the default value.
        /// </summary>
        Constant,
        Replicate,
        Reflect,
        Wrap,
        Reflect101
    }
}
