/*
 * Closed-loop move routine that drives both goniometer axes toward target angles by polling the
 * goniometer unit and sending direction and speed-step bytes through the control unit. Each outer
 * pass is one attempt. Its inner loop reads positions, starts each motor once, lowers the speed
 * step as the remaining distance crosses the speedAngleDiff thresholds and checks the control unit
 * status, until both axes are at speed zero. Passes repeat until both targets are hit exactly or
 * the attempts run out, and cancellation is checked after every reading. Positions are kept in
 * hundredths of a degree, and guData holds the latest reading shared with position events.
 */
using log4net;
using ZALDEDEX.Quantities;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static System.FormattableString;

namespace ZALDEDEX.IO.ELVIFEN
{
    public partial class Goniometer
    {
        /// <summary>
        /// Each array is indexed by axis, 0 for the first angle and 1 for the second; the speed
        /// bytes below are derived from SpeedBaseByte.
        /// </summary>
        private static readonly byte[] StartMotorByte = { 0b0000_0011, 0b0010_0011 };
        private static readonly byte[] StopMotorByte = { 0b0000_0000, 0b0010_0000 };
        private static readonly byte[] SpeedBaseByte = { 0b00010111, 0b00110111 };


        public bool Initialized { get; protected set; }
        public void Initialize(object option)
        {
            Initialized = true;
        }

        /// <summary>
        /// Per-axis loop state: Pos is in hundredths of a degree, Direction is -1, 0 or +1 with 0
        /// meaning the motor has not been started in this call, and Speed is the signed speed step
        /// last written.
        /// </summary>
        public struct MoveData
        {
            public int Pos;
            public int Attempt;
            public bool Reached;

            public int Speed;
            public int Direction;
            public DateTime DirectionChanged;
        }
        private GoniometerUnit.Data guData;
        bool MoveTo(double A1, double A2,
            int attemptsA1, int attemptsA2,
            int maxSpeed1,
            int maxSpeed2,
            bool stopA1,
            bool stopA2,
            CancellationToken? ct)
        {
            #region Map Angle
            int MapEncoderAngle(int plane, int angleIn100th)
            {
                return angleIn100th;
            }
            #endregion

            Log.Debug($"MoveTo({A1}, {A2}, {attemptsA1}, {attemptsA2}, {maxSpeed1}, {maxSpeed2}" +
                      $",{stopA1}, {stopA2})");
            // Targets become hundredths of a degree; for example 12.345 gives 1234.5 + 0.5 = 1235.
            var target = new int[] { (int)(A1 * 100 + 0.5), (int)(A2 * 100 + 0.5) };
            // -1 attempts means no limit.
            var maxAttemps = new int[] { attemptsA1 < 0 ? int.MaxValue : attemptsA1, attemptsA2 < 0 ? int.MaxValue : attemptsA2 };
            var maxSpeed = new int[] { maxSpeed1, maxSpeed2 };
            var stop = new bool[] { stopA1, stopA2 };
            for (int axis = 0; axis <= 1; axis++)
            {
                // This check runs before the try block, so an out-of-range target throws before
                // any byte is written.
                if (target[axis] < 100 * EndSwitch[axis][0] || target[axis] > 100 * EndSwitch[axis][1])
                    throw new ArgumentOutOfRangeException("Target angle outside range of this goniometer");
                // An out-of-range maxSpeed, including the default 0, becomes table length + 1,
                // which lets the speed step climb to 7 for a six-entry table.
                if (maxSpeed[axis] < 1 || maxSpeed[axis] > speedAngleDiff[axis].Length)
                {
                    maxSpeed[axis] = speedAngleDiff[axis].Length + 1;
                }
            }
            int counter = 0;
            var beginTime = DateTime.Now;
            var currNow = default(DateTime);
            var lastPosChangeEvent = DateTime.MinValue;
            (int alpha, int beta) lastPosChangePos = (0, 0);
            System.Threading.Tasks.Task lastPosChangeTask = null;



            var curr = new MoveData[2];
            ControlUnit.Data data = null;
            bool posReached;
            try
            {
                data = null;
                do
                {
                    // Data lesen
                    (int Pos1, bool Reached1) lastData1 = (int.MinValue, curr[0].Reached);
                    (int Pos2, bool Reached2) lastData2 = (int.MinValue, curr[1].Reached);
                    curr[0].Reached = curr[1].Reached = false;
                    do
                    {
                        lastData1.Pos1 = curr[0].Pos;
                        lastData2.Pos2 = curr[1].Pos;

                        guData = GUnit.GetData();

                        counter++;
                        currNow = DateTime.Now;

                        curr[0].Pos = MapEncoderAngle(0, guData.Angle1H);
                        curr[1].Pos = MapEncoderAngle(1, guData.Angle2H);
                        if (curr[0].Pos != lastData1.Pos1 || curr[1].Pos != lastData2.Pos2)
                        {
                            if ((currNow - lastPosChangeEvent).TotalMilliseconds >= this.OnPositionChangedIntervall)
                                FirePositionchangedEvent();
                        }

                        for (int axis = 0; axis <= 1; axis++)
                        {
                            // Axes whose attempts are used up, or that already hit the target in
                            // this pass, are left as they are.
                            if (curr[axis].Attempt < maxAttemps[axis] && !curr[axis].Reached)
                            {
                                int pos = Math.Abs(curr[axis].Pos - target[axis]);
                                int speed = 0;
                                if (pos != 0)
                                {
                                    int direction = (curr[axis].Pos > target[axis]) ? -1 : 1;
                                    // The first movement sends a speed-base byte for the direction
                                    // and then the start byte; a later reversal only logs a
                                    // warning, and the speed byte below then carries the new
                                    // direction.
                                    if (direction != curr[axis].Direction)
                                    {
                                        // Recorded so that the status read below waits
                                        // RelaySwitchTimeForEndswitch ms after any direction
                                        // change.
                                        curr[axis].DirectionChanged = currNow;
                                        if (curr[axis].Direction != 0)
                                            Log.Warn(Invariant($"Goniometer moved too far - STOP"));
                                        else
                                        {
                                            CUnit.Write((byte)(direction < 0 ? SpeedBaseByte[axis] : SpeedBaseByte[axis] + 8));
                                            CUnit.Write(StartMotorByte[axis]);
                                            Thread.Sleep(4);
                                        }
                                        curr[axis].Direction = direction;
                                    }
                                    // The step follows the remaining distance. With 4.00° left and
                                    // thresholds 0.2, 0.9, 4.5, the index stops at 2 and speed
                                    // becomes 3. A distance of 0 keeps speed at 0.
                                    while (speed < maxSpeed[axis] - 1 && pos / 100f > speedAngleDiff[axis][speed])
                                        speed++;
                                    speed++;
                                }
                                // A byte is sent only when the signed speed changes. Axis 0 moving
                                // negative at speed 3 sends 0b00010111 - 3 = 0b00010100, and
                                // moving positive sends 0b00011111 - 3 = 0b00011100.
                                if (curr[axis].Direction * speed != curr[axis].Speed)
                                {
                                    CUnit.Write((byte)(curr[axis].Direction < 0 ? SpeedBaseByte[axis] - speed : SpeedBaseByte[axis] + 8 - speed));
                                    if (speed == 0 && stop[axis]) CUnit.Write(StopMotorByte[axis]);
                                    curr[axis].Speed = curr[axis].Direction * speed;
                                }
                                // Reached needs an exact hit, because speed stays 0 only when the
                                // distance is 0 hundredths.
                                curr[axis].Reached = speed == 0;
                            }
                        }
                        {
                            // The control unit is read only when neither axis changed direction in
                            // the last 15 ms. An end switch, a mode other than Auto or a power
                            // unit off throws, and the catch below then writes the per-axis bytes
                            // before rethrowing.
                            if ((currNow - curr[0].DirectionChanged).TotalMilliseconds > RelaySwitchTimeForEndswitch)
                                if ((currNow - curr[1].DirectionChanged).TotalMilliseconds > RelaySwitchTimeForEndswitch)
                                {
                                    data = CUnit.GetData();
                                    if (data.EndSwitchH || data.EndSwitchV || !data.AutoSwitch || !data.PowerunitXon || !data.PowerunitYon)
                                    {
                                        Log.Warn(Invariant($"Invalid status [{data}]"));
                                        throw new InvalidStatusException(data);
                                    }
                                }
                        }
                        if (ct != null && ct.Value.IsCancellationRequested)
                            break;
                    } while (curr[0].Speed != 0 || curr[1].Speed != 0);
                    if (curr[0].Reached && !lastData1.Reached1) curr[0].Attempt++;
                    if (curr[1].Reached && !lastData2.Reached2) curr[1].Attempt++;
                    // An axis given 0 attempts is ignored here; any other axis must sit exactly on
                    // its target.
                    posReached = (attemptsA1 == 0 || curr[0].Pos == target[0]) && (attemptsA2 == 0 || curr[1].Pos == target[1]);
                    if (ct != null && ct.Value.IsCancellationRequested)
                        break;
                } while (!posReached && (curr[0].Attempt < maxAttemps[0] || curr[1].Attempt < maxAttemps[1]));

                FirePositionchangedEvent(true);
                var duration = (DateTime.Now - beginTime).ToString("hh':'mm':'ss'.'fff");
                Log.Debug($"MoveTo({A1},{A2},{attemptsA1},{attemptsA2},{maxSpeed1},{maxSpeed2}) stopped at " +
                          $"{curr[0].Pos}[{curr[0].Attempt}],{curr[1].Pos}[{curr[1].Attempt}]." +
                          $"hitPosition={posReached}, readings={counter}, duration={duration}");
                if (ct != null && ct.Value.IsCancellationRequested)
                {
                    Log.Info($"MoveTo canceled.");
                    // Writes one of two fixed bytes per axis, chosen by its last direction; the
                    // catch block writes the same bytes.
                    CUnit.Write((byte)((curr[0].Direction < 0) ? 0b1_0111 : 0b1_1111));
                    CUnit.Write((byte)((curr[1].Direction < 0) ? 0b011_0111 : 0b011_1111));
                    OnMoveToCanceled?.Invoke(this, EventArgs.Empty);

                }
                return posReached;
            }
            catch (Exception e)
            {
                // Any failure inside the loop, including InvalidStatusException and read errors,
                // writes the per-axis bytes and is then rethrown.
                Log.Error(Invariant($"{e.GetType().Name} occured - Goniometer STOP"));
                CUnit.Write((byte)((curr[0].Direction < 0) ? 0b1_0111 : 0b1_1111));
                CUnit.Write((byte)((curr[1].Direction < 0) ? 0b011_0111 : 0b011_1111));
                throw;
            }

            void FirePositionchangedEvent(bool compWithLast = false)
            {
                if (this.OnPositionchanged == null || 
                (compWithLast && curr[0].Pos == lastPosChangePos.alpha && curr[1].Pos == lastPosChangePos.beta))
                    return;
                // If a handler is still running, this event is dropped with an error log rather
                // than queued.
                if(lastPosChangeTask != null && lastPosChangeTask.Status == TaskStatus.Running)
                {
                    Log.Error("Cannot fire OnPositionchanged event because a previous handler has not yet been completed");
                    return;
                }

                // The handler runs on the thread pool and reads the guData field when it runs, not
                // when it was queued.
                lastPosChangeTask = Task.Run(() =>
                {
                    this.OnPositionchanged(this, new EventArgs<(double, double)>(
                    (this.guData.Angle1, this.guData.Angle2)));
                });
                lastPosChangeEvent = currNow;
                lastPosChangePos.alpha = this.guData.Angle1H;
                lastPosChangePos.beta = this.guData.Angle2H;
            }
        }
    }
}
