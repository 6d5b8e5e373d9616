/*
 * Declares a Vector subtype that adds nothing beyond a parameterless constructor.
 */
namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    public class NormalVector:Vector
    {
        public NormalVector()
        {
        }
    }
}
