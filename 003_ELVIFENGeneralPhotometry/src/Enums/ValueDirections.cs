/*
 * Tells whether a value stays static, increases or decreases.
 */
namespace ELVIFEN.GeneralPhotometry.Enums
{
    public enum ValueDirections
    {
        Static,       
        Increasing,
        Decreasing
    }
}
