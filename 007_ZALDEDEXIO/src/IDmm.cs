/*
 * Minimal multimeter component returning one voltage or current reading as a float.
 */
namespace ZALDEDEX.IO
{
    public interface IDmm : IComponent
    {
        float MeasureU();
        float MeasureI();
    }
}
