namespace ELVIFEN.GeneralPhotometry.Goniometers
{
    /// <summary>
    /// Base of the goniometer geometries; each maps its two generic axes onto its own angles.
    /// </summary>
    public abstract class GoniometerGeometry : IGoniometerGeometry
    {
        public abstract double Axis1 { get; set; }

        public abstract double Axis2 { get; set; }
    }
}
