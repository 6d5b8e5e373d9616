/*
 * Component returning an angle reading, with the most recent one exposed separately.
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO
{
    public interface IInclinationSensor : IComponent
    {
        Angle GetAngle();
        Angle LastAngle { get; }
    }
}
