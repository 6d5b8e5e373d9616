namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Pairs a source grid position with the corresponding target angles of a conversion.
    /// </summary>
    public struct AngleCorrespondence
    {
        public AnglePosition Source, Target;
    }
}
