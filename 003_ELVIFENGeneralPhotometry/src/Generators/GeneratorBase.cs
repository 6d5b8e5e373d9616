/*
 * Empty abstract base shared by the static distribution generator classes.
 */
namespace ELVIFEN.GeneralPhotometry.Generators
{
    public abstract class GeneratorBase
    {
    }
}
