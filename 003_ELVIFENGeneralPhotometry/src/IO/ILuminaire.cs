/*
 * Adds manufacturer and luminaire identification text to the IGeometry dimensions.
 */
namespace ELVIFEN.GeneralPhotometry.IO
{
    public interface ILuminaire: IGeometry
    {
        #region properties

        string Company { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string LuminaireName { get; set; }
        string LuminaireNumber { get; set; }

        #endregion
    }
}
