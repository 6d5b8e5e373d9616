/*
 * Component exposing a stepper count and one settable stepper position.
 */
namespace ZALDEDEX.IO
{
    public interface IStepperComponent : IComponent
    {
        int StepperCount { get; }
        int StepperPosition { get; set; }
    }

}
