/*
 * Adds function, range and resolution settings and a measurement object to the basic multimeter.
 */
namespace ZALDEDEX.IO
{
    public interface IDmmIvi : IDmm, IComponent
    {
        void Configure(DmmFunctionEnum Function, double Range, double Resolution);

        DmmFunctionEnum Function { get; set; }

        double Range { get; set; }

        double Resolution { get; set; }

        IDmmMeasurement Measurement { get; }
    }
}
