/*
 * Values Down, Up and UpDn naming an LVK direction.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum LVKDirections
    {
        Down,
        Up,
        UpDn
    }
}
