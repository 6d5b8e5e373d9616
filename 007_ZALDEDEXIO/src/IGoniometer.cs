/*
 * Describes a two-axis positioning component. It reports position as an A1/A2 pair and can also
 * expose the last one as a nullable pair. It moves either synchronously or as a cancellable task,
 * with an attempt count for each axis. Events report position changes, completion, cancellation
 * and errors.
 */
using ZALDEDEX.Quantities;
using System;
using System.Threading.Tasks;

namespace ZALDEDEX.IO
{
    public interface IGoniometer : IComponent
    {
        (double A1, double A2)? LastPosition { get; }
        bool MoveToAsyncIsRunning { get; }
        int OnPositionChangedIntervall { get; set; }
        CoordinateSystems PlaneSystem { get; }

        event EventHandler OnMoveToCanceled;
        event EventHandler<EventArgs<bool>> OnMoveToDone;
        event EventHandler<EventArgs<Exception>> OnMoveToError;
        event EventHandler<EventArgs<(double A1, double A2)>> OnPositionchanged;

        (double A1, double A2) GetPosition();

        bool MoveTo(double A1, double A2, int attemptsA1, int attemptsA2);
        Task<bool> MoveToAsync(double A1, double A2, int attemptsA1, int attemptsA2);
        void MoveToAsyncCancel();
    }
}
