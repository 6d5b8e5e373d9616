namespace ELVIFEN.GeneralPhotometry.IO
{
    /// <summary>
    /// Luminaire and luminous-area dimensions. The luminous-area height has a separate value for
    /// each main C plane.
    /// </summary>
    public interface IGeometry
    {
        /// <summary>
        /// Shortes side of the mounted luminaire
        /// </summary>
        double LengthDiameter { get; set; }

        /// <summary>
        /// Longest side of the mounted luminaire
        /// </summary> 
        double Width { get; set; }

        /// <summary>
        /// Mounted height of the luminaire
        /// </summary>
        double Height { get; set; }
        
        /// <summary>
        /// Is it gonna be multiplied by cos
        /// </summary>
        double LengthDiameter_Lum { get; set; }
        
        /// <summary>
        /// Is it gonna be multiplied by cos
        /// </summary>        
        double Width_Lum { get; set; }
        
        /// <summary>
        /// Luminous height in the C0 plane; the next three members hold the same for C90, C180 and
        /// C270.
        /// </summary>
        double Height_LumC0 { get; set; }
        
        double Height_LumC90 { get; set; }
        
        double Height_LumC180 { get; set; }
        
        double Height_LumC270 { get; set; }
    }
}
