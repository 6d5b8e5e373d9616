namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    /// <summary>
    /// Represent the direction of the faces of a red block (in real life world for example).
    /// </summary>
    public enum FaceDirections { Front, Right, Back, Left, Bottom, Top }
}
