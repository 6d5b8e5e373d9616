namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    /// <summary>
    /// Represent the different building axis in the 3D space
    /// </summary>
    public enum Axis { X, Y, Z }
}
