using log4net;
using ZALDEDEX.Quantities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static System.FormattableString;

namespace ZALDEDEX.IO.ELVIFEN
{
    /// <summary>
    /// Goniometer device of type of the ELVIFEN-Goniometer
    /// </summary>
    public partial class Goniometer : IGoniometer
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly Regex WhiteSpace = new Regex(@"\s+");
        /// <summary>
        /// Per-type defaults: plane system, encoder, decimal places, simultaneous-movement and
        /// relay flags, per-axis slow-down thresholds in degrees, then min/max end switch angles
        /// for axis 1 and axis 2.
        /// </summary>
        private static readonly Dictionary<GoniType, GoniParams> GoniDefs = new Dictionary<GoniType, GoniParams>
        {
            {   // GOH1200
                GoniType.GOH1200, new GoniParams
                (
                    CoordinateSystems.AAlpha,
                    AngularEncoder.A17p360m0, 2,
                    true, true,
                    new float[] { 0.080f, 1.4f, 2.49f, 3.5f, 5.00f, 7.00f },
                    new float[] { 0.15f, 0.4f, 1.8f, 3.5f, 5.50f, 7.00f },
                    -175, 175, -92, 92
                )
            },
            {   // GOH1300 - Goniometer1
                GoniType.GOH1300, new GoniParams
                (
                    CoordinateSystems.AAlpha,
                    AngularEncoder.A17pm180, 2,
                    true, true,
                    new float[] { 0.08f, 0.5f, 1.50f, 3.5f, 5.00f, 7.00f },
                    new float[] { 0.05f, 0.4f, 0.8f, 1.5f, 2.50f, 3.00f },
                    -190, 190, -92, 92
                )
            },
            {   // GOH1400
                GoniType.GOH1400, new GoniParams
                (
                    CoordinateSystems.AAlpha,
                    AngularEncoder.A17pm180, 2,
                    true, true,
                    new float[] { 0.200f, 0.9f, 4.50f, 8.00f, 11.00f, 14.00f },
                    new float[] { 0.050f, 0.15f, 0.8f, 1.40f, 2.40f, 3.00f },
                    -190, 195, -92, 92
                )
            },
            {   // GOH1660
                GoniType.GOH1660, new GoniParams
                (
                    CoordinateSystems.AAlpha,
                    AngularEncoder.A17pm288, 2,
                    true, true,
                    new float[] { 0.05f, 1.00f, 5.00f, 10.00f, 12.00f, 15.00f },
                    new float[] { 0.1f, 0.2f, 0.5f, 1.00f, 2.50f, 5.00f },
                    -100, 280, -100, 100
                )
            },
            {   // GODS1600
                GoniType.GODS1600, new GoniParams
                (
                    CoordinateSystems.CGamma,
                    AngularEncoder.A17p360m0, 1,
                    true, true,
                    new float[] { 0.3f, 3.00f, 7.5f, 9.00f, 12.00f, 15.00f },
                    new float[] { 0.6f, 2.50f, 3.5f, 4.00f, 4.50f, 5.00f },
                    0, 360, -002f, 182
                )
            },
            {   // GOV1920
                GoniType.GOV1920, new GoniParams
                (
                    CoordinateSystems.CGamma,
                    AngularEncoder.A17p360m0, 2,
                    false, false,
                    new float[] { 1f, 5f },
                    new float[] { 0.7f, 3f },
                    -190, 190, -190, 190
                )
            },
            {   // GOFI2000
                GoniType.GOFI2000, new GoniParams
                (
                    CoordinateSystems.CGamma,
                    AngularEncoder.A17p360m0, 2,
                    true, true,
                    new float[] { 0.3f, 3.00f, 7.5f, 9.00f, 12.00f, 15.00f },
                    new float[] { 0.6f, 2.50f, 3.5f, 4.00f, 4.50f, 5.00f },
                    0, 360, -92, 272
                )
            }
        };
 

        #region Constructor

        /// <summary>
        /// Setting Type loads the encoder, decimal places, speed thresholds and end switches from
        /// the defaults table.
        /// </summary>
        public Goniometer(GoniType goniometerType)
        {
            Type = goniometerType;
        }

        #endregion

        #region Explicite Interface Implementation

        public string Manufacturer { get; set; } = "ELVIFEN Berlin";
        public string Model { get; set; } = "GOH1400";

        #endregion

        #region G-I-U-C-Connection-Management

        public event EventHandler OnConnectDone;
        public event EventHandler<EventArgs<Exception>> OnConnectError;
        public event EventHandler<EventArgs<ConnectionState>> OnConnectionStateChanged;

        /// <summary>
        /// Null until a move has read data; guData is only set inside MoveTo, so GetPosition does
        /// not update this value.
        /// </summary>
        public (double A1, double A2)? LastPosition => (guData == null) ? (null as (double, double)?) : (guData.Angle1, guData.Angle2);
        public int OnPositionChangedIntervall { get; set; }

        /// <summary>
        /// True while a MoveToAsync call runs; the token source is cleared when it finishes,
        /// whether it succeeded or failed.
        /// </summary>
        public bool MoveToAsyncIsRunning => moveToAsyncCTS != null;

        /// <summary>
        /// Gets or sets the goniometer version.
        /// </summary>
        /// <value>The goniometer version corresponds to what is given on the casing of the goniometer electronics case.</value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the goniometer serial number.
        /// </summary>
        /// <value>The goniometer serial number consists of the number and date of manufacture. It can be read in the goniometer's setup menu.</value>
        public string SerialNumber { get; set; }


        public GoniType Type
        {
            get => type;
            set
            {
                // Defaults can only be swapped while both units are disconnected or not yet
                // created, so a running move never sees its limits change.
                if ((GUnit != null && GUnit.ConnectionState != ConnectionState.Disconnected) || (CUnit != null && CUnit.ConnectionState != ConnectionState.Disconnected))
                    throw new InvalidOperationException("Type of goniometer cannot be changed until fully disconnected");
                type = value;
                AngularEncoder = GoniDefs[value].AngularEncoder;
                ATDecimalPlaces = GoniDefs[value].AngularEncoderDecimalPlaces;
                // The default arrays are assigned by reference, so a later change to an element
                // would reach the shared defaults table.
                speedAngleDiff[0] = GoniDefs[value].DefaultAngleDiffs[0];
                speedAngleDiff[1] = GoniDefs[value].DefaultAngleDiffs[1];
                EndSwitch = GoniDefs[value].DefaultEndSwitches;
            }
        }
        private GoniType type;


        /// <summary>
        /// Gets or sets the control unit configuration.
        /// </summary>
        /// <value>The control unit configuration consisting of the control unit alphanumeric code and serial number</value>
        public ControlUnit CUnit { get; protected set; }

        /// <summary>
        /// Gets or sets the goniometer unit configuration.
        /// </summary>
        /// <value>The goniometer unit configuration consisting of the goniometer type and serial number</value>
        public GoniometerUnit GUnit { get; protected set; }


        /// <summary>
        /// Gets or sets the goniometer alpha/theta and beta/gamma movement speed-angle diffs.
        /// </summary>
        /// <value>Determines the angular difference [°] between the target position (or any end-point if you do not call <see cref="MoveTo(double, double, int, int, int, int, bool, bool)"/>) and the current position at which the next (lower) movement speed is activated for each movement speed.<br></br>
        /// In other words, the value is a threshold value that specifies the angle difference between the currente position and the target position (or end-points of
        /// the angular movement) at which the next lower angular movement speed is activated for the planar and azimuthal motion respectively.
        /// Speed [°/s]: | 0.5 | 1.5 | 3.5 | 7.00 | 10.00 | 15.00 | <br></br>
        /// Angle [°]: - [0] - | - [1] - | - [2] - | - [3] - | - [4] - | - [5] -<br></br>
        /// Thereby the angular difference applies to the upper movement speed.</value>
        public float[][] SpeedAngleDiff
        {
            get => speedAngleDiff;
            set
            {
                // Exactly one threshold array per axis, each as long as the type's default,
                // because MoveTo bounds the speed level by that length.
                if (value.Length != 2)
                    throw new ArgumentException("SpeedAngleDiffs must contain 2 arrays.");
                // Type must be set first; an unknown type makes the dictionary lookup throw.
                if (value[0].Length != GoniDefs[Type].DefaultAngleDiffs[0].Length || value[1].Length != GoniDefs[Type].DefaultAngleDiffs[1].Length)
                    throw new ArgumentException("Invalid length of SpeedDiff array");
                speedAngleDiff[0] = value[0];
                speedAngleDiff[1] = value[1];
            }
        }
        private readonly float[][] speedAngleDiff = new float[2][];


        /// <summary>
        /// Gets or sets the goniometer alpha/theta and beta/gamma angular transmitter.
        /// </summary>
        /// <value>The goniometer angular transmitter consisting of the alpha/theta-beta/gamma type and decimal places for display angle values.<br></br>
        /// Normally <see cref="GoniometerUnit.Data.Angle1"/> und <see cref="GoniometerUnit.Data.Angle2"/> values are rounded to
        /// the value specified here.<br></br>
        /// Also there has to be checked whether the
        /// <see cref="Response.Angle1"/> and <see cref="Response.Angle2"/> values - representing the goniometer alpha/theta and beta/gamma angles - are within<br></br>
        /// <see cref="AngularEncoder.A17p360m0"/>:&lt;0,360) or<br></br>
        /// <see cref="AngularEncoder.A17pm180"/>:&lt;-180,180) or<br></br>
        /// <see cref="AngularEncoder.A17pm288"/>:&lt;-288,288)<br></br>
        /// since the angles need to be within this angle range.
        /// </value>
        public AngularEncoder AngularEncoder { get; set; }
        /// <summary>
        /// Gets or sets the goniometer alpha/theta and beta/gamma angular transmitter decimal places.
        /// </summary>
        /// <value>Specifies the decimal places of (<see cref="GoniometerUnit.Data.Angle1"/>, <see cref="GoniometerUnit.Data.Angle2"/>) related to the
        /// specified goniometer's transmitter type.<br></br>
        /// A1 =  A2 =<br></br>
        /// | 000.000E+02 | 00.123E-04| GOH 1200<br></br>
        /// | 000.000E+02 | 00.123E-04| GOH 1300<br></br>
        /// | 000.000E+02 | 00.123E-04| GOH 1400<br></br>
        /// | 000.000E+02 | 00.000E+00| GOH 1660<br></br>
        /// | 000.000E+02 | 00.000E+00| GOV 1920<br></br>
        /// | 000.00E+02  | 000.00E+02| GODS 1600<br></br>
        /// | 000.000E+02 | 00.123E-04| GOFI 2000<br></br>
        /// </value>
        public byte ATDecimalPlaces { get; set; }


        private float[][] endSwitch=new float[2][];
        public float[][] EndSwitch
        {
            get => endSwitch;
            set
            {
                // Each axis needs a [min, max] pair with min < max, within -360..360. The arrays
                // are copied so the caller cannot change the limits afterwards.
                if (value.Length != 2 || value[0].Length != 2 || value[1].Length != 2)
                    throw new ArgumentException("EndSwitch array must be [2][2]");
                for (int i = 0; i < 2; i++)
                    if (value[i][0] >= value[i][1] || value[i][0] < -360 || value[i][1] > 360)
                        throw new ArgumentOutOfRangeException("Min(≥-360) must be smaller than Max(≤360)");
                // Copied so the caller's array cannot change the limits after they have been
                // checked.
                endSwitch = new[] { new[] { value[0][0], value[0][1] }, new[] { value[1][0], value[1][1] } };
            }
        }

        #endregion

        #region Data-Request

        private System.Threading.Tasks.Task connectAsyncTask;

        public bool DataAvailable => ConnectionState == ConnectionState.Connected;

        public IO.Response LastDataGeneric { get; private set; }

        public int OnGetDataDoneDelay { get; set; }

        #endregion

        #region IGoniometer-Implementation

        public ConnectionState ConnectionState
        {
            get => connectionState;
            set
            {
                if (value == connectionState) return;
                connectionState = value;
                OnConnectionStateChanged?.Invoke(this, new EventArgs<ConnectionState>(connectionState));
            }
        }
        private ConnectionState connectionState;

        public CoordinateSystems PlaneSystem => GoniDefs[Type].PlaneSystemId;

        public void Connect()
        {
            Exception exc = null;
            var info = string.Empty; 
            // Only allowed from Disconnected; the state goes Connecting, then Connected or back to
            // Disconnected.
            if (ConnectionState != ConnectionState.Disconnected)
            {
                Log.Error("Cannot connect if not disconnected");
                throw new IOException("Cannot connect if not disconnected");
            }
            ConnectionState = ConnectionState.Connecting;
            try
            {
                // CUnit and GUnit exist only after Connection has been set; until then this throws
                // and is reported as a control unit failure.
                CUnit.Connect();
                try
                {
                    GUnit.Connect();
                }
                catch (Exception e)
                {
                    exc = e;
                    info = "Cannot connect goniometer unit";
                    // The control unit is disconnected again, so a failed connect never leaves one
                    // unit open.
                    CUnit.Disconnect();
                }
            }
            catch (Exception e)
            {
                exc = e;
                info = "Cannot connect control unit";
            }
            if (exc != null)
            {
                ConnectionState = ConnectionState.Disconnected;
                // Error subscribers are notified before the exception is thrown to the caller.
                OnConnectError?.Invoke(this, new EventArgs<Exception>(exc));
                throw new IOException(info, exc);
            }
            ConnectionState = ConnectionState.Connected;
            OnConnectDone?.Invoke(this, EventArgs.Empty);
        }

        public void Connect(string source)
        {
            Connection = source;
            Connect();
        }

        /// <summary>
        /// Because this is async void, exceptions from Connect inside the task are only reported
        /// through OnConnectError. connectAsyncTask is reset once the task has finished, whether
        /// Connect succeeded or threw.
        /// </summary>
        public async void ConnectAsync()
        {
            if (this.connectAsyncTask != null)
                throw new InvalidOperationException("Another ConnectAsync not completet yet");
            connectAsyncTask = Task.Run(() =>
            {
                Connect();
            });
            try
            {
                await connectAsyncTask;
            }
            catch (Exception)
            {
            }
            finally
            {
                connectAsyncTask = null;
            }
        }

        public void Disconnect()
        {
            // On failure the control unit is still disconnected and the state returns to
            // Disconnected.
            if (ConnectionState != ConnectionState.Connected)
            {
                Log.Error("Cannot disconnect if not connected");
                throw new IOException("Cannot disconnect if not connected");
            }
            ConnectionState = ConnectionState.Disconnecting;
            try
            {
                try
                {
                    GUnit?.Disconnect();
                }
                finally
                {
                    CUnit?.Disconnect();
                }
                ConnectionState = ConnectionState.Disconnected;
            }
            catch (Exception exc)
            {
                ConnectionState = ConnectionState.Disconnected;
                throw new IOException("Cannot disconnect.", exc);
            }
        }

        public string Connection
        {
            // Format is "<goniometer unit> <control unit>", the same layout the setter parses.
            get => (GUnit == null || CUnit == null) ? string.Empty : $"{GUnit.Connection} {CUnit.Connection}";
            set
            {
                if (ConnectionState != ConnectionState.Disconnected)
                    throw new IOException("Cannot set Connection unless the goniometer is disconnected");

                // Splits on any run of whitespace, so "5 7" gives GUnit "5" and CUnit "7". Any
                // other number of parts is rejected.
                var split = WhiteSpace.Split(value.Trim());
                if (split.Length == 2)
                {
                    GUnit = new GoniometerUnit { Connection = split[0] };
                    CUnit = new ControlUnit { Connection = split[1] };
                }
                else
                    throw new ArgumentException("Invalid ConnectionString");
            }
        }

        #region Poll Mechanism
        /// <summary>
        /// Status is read only once both axes kept their direction longer than this, so switching
        /// relays do not show as end switch or power faults.
        /// </summary>
        private const int RelaySwitchTimeForEndswitch = 15; // ms

        #endregion

        #endregion

        /// <summary>
        /// Position current alpha/theta and beta/gamma angles
        /// </summary>
        /// <returns></returns>
        public (double A1, double A2) GetPosition()
        {
            // Reads the device directly and does not update LastPosition.
            var guData = GUnit.GetData();
            return (guData.Angle1, guData.Angle2);
        }

        /// <summary>
        /// Reads the goniometer unit; the returned Response shows the angles of that reading.
        /// </summary>
        public IO.Response GetDataGeneric()
        {
            GUnit.GetData();
            LastDataGeneric = new Response(this);
            OnGetDataDone?.Invoke(this, new EventArgs<IO.Response>(LastDataGeneric));
            return LastDataGeneric;
        }

        public event EventHandler<EventArgs<(double A1, double A2)>> OnPositionchanged;

        public event EventHandler<EventArgs<IO.Response>> OnGetDataDone;



        public event EventHandler OnMoveToCanceled;
        public event EventHandler<EventArgs<Exception>> OnMoveToError;
        public event EventHandler<EventArgs<bool>> OnMoveToDone;
        private CancellationTokenSource moveToAsyncCTS = null;
        /// <summary>
        /// Moves the goniometer to a try to move to the specified alpha/theta and beta/gamma angle using <paramref name="attemptsA1"/> or <paramref name="attemptsA2"/> attempts per axis.
        /// </summary>
        /// <param name="A1">The alpha/theta angle [°] to move to.</param>
        /// <param name="A2">The beta/gamma angle [°] to move to.</param>
        /// <param name="attemptsA1">Number of attempts to move the alpha/theta axis.</param>
        /// <param name="attemptsA2">Number of attempts to move the beta/gamma axis.</param>
        /// <returns>An exception is only thrown when the goniometer is in an invalid status since the event <see cref="OnMoveToError"/> is designed to handle the exceptoin.
        /// <br></br>
        /// If the goniometer has been in the correct position bool is True otherwise False.</returns>
        public bool MoveTo(double A1, double A2, int attemptsA1 = 2, int attemptsA2 = 2) =>
            MoveTo(A1, A2, attemptsA1, attemptsA2, 0, 0, false, false);

        public void MoveToAsyncCancel()
        {
            moveToAsyncCTS?.Cancel();
        }
        /// <summary>
        /// Uses default speeds and does not force a stop at the target.
        /// </summary>
        public Task<bool> MoveToAsync(double A1, double A2, int attemptsA1, int attemptsA2)
        {
            return MoveToAsync(A1, A2, attemptsA1, attemptsA2, 0, 0);
        }

        /// <summary>
        /// Moves the goniometer to a try to move to the specified alpha/theta and beta/gamma angle using <paramref name="attemptsA1"/> or <paramref name="attemptsA2"/> attempts per axis.
        /// </summary>
        /// <param name="A1">The alpha/theta angle [°] to move to.</param>
        /// <param name="A2">The beta/gamma angle [°] to move to.</param>
        /// <param name="attemptsA1">Number of attempts to move per axis [-1 = Infinity].</param>
        /// <param name="attemptsA2">Number of attempts to move per axis [-1 = Infinity].</param>
        /// <param name="maxSpeed1">Maximum speed while last movement before target° is reached.
        /// <br></br>0 = Default</param>
        /// <param name="maxSpeed2">Maximum speed while last movement before target° is reached.
        /// <br></br>0 = Default</param>
        /// <param name="stopA1">Only used if maxSpeed1 = 0. Stop immediately at target° is reached</param>
        /// <param name="stopA2">Only used if maxSpeed1 = 0. Stop immediately at target° is reached</param>
        /// <returns>An exception is only thrown when the goniometer is in an invalid status since the event <see cref="OnMoveToError"/> is designed to handle the exception.<br></br>
        /// If goniometer has been in the correct position bool is True otherwise False.</returns>
        public async Task<bool> MoveToAsync(double A1, double A2, int attemptsA1, int attemptsA2, int maxSpeed1 = 0, int maxSpeed2 = 0, bool stopA1 = false, bool stopA2 = false)
        {
            // Only one async move at a time; MoveToAsyncCancel acts on this run's token.
            if (moveToAsyncCTS != null)
                throw new InvalidOperationException("The previous MoveToAsync not completet yet.");
            var res = false;
            moveToAsyncCTS = new CancellationTokenSource();
            try
            {
                // The move itself runs on a worker thread, so the caller stays free to cancel it.
                var token = moveToAsyncCTS.Token;
                res = await Task.Run(() => MoveTo(A1, A2, attemptsA1, attemptsA2, maxSpeed1, maxSpeed2, stopA1, stopA2, token));
                OnMoveToDone?.Invoke(this, new EventArgs<bool>(res));
            }
            catch (Exception e)
            {
                // Errors are reported through the event and not rethrown, so the result is then
                // false.
                OnMoveToError?.Invoke(this, new EventArgs<Exception>(e));
            }
            // Cleared after done and error handlers have run, so a handler that starts a new
            // MoveToAsync is rejected.
            moveToAsyncCTS.Dispose();
            moveToAsyncCTS = null;
            return res;
        }
        public bool MoveTo(double A1, double A2, int attemptsA1, int attemptsA2, int maxSpeed1 = 0, int maxSpeed2 = 0, bool stopA1 = false, bool stopA2 = false)
        {
            return MoveTo(A1, A2, attemptsA1, attemptsA2, maxSpeed1, maxSpeed2, stopA1, stopA2, null);
        }

        /// <summary> Used to define the boundaries of the angular movement ranges of the goniometer </summary>
        public enum GoniType : short
        {
            GOH1200 = 5,
            GOH1300 = 7,
            GOH1400 = 9,
            GOH1660 = 11,
            GODS1600 = 50,
            GOV1920 = 110,
            GOFI2000 = 200,
        }

        /// <summary>
        /// Immutable per-type settings; the arrays inside are still shared and can be changed.
        /// </summary>
        private struct GoniParams
        {
            public readonly CoordinateSystems PlaneSystemId;
            public readonly AngularEncoder AngularEncoder;
            public readonly byte AngularEncoderDecimalPlaces;
            public readonly bool SimultaneousMovement;
            public readonly bool Relays;
            public readonly float[][] DefaultAngleDiffs;
            public readonly float[][] DefaultEndSwitches;

            public GoniParams(CoordinateSystems PlaneSystemId, AngularEncoder AngularTransmitter, byte AngularTransmitterDecimalPlaces, bool SimultaneousMovement, bool Relays,
                float[] angle1Diffs, float[] angle2Diffs,
                float min1, float max1, float min2, float max2)
            {
                this.PlaneSystemId = PlaneSystemId;
                this.AngularEncoder = AngularTransmitter;
                this.AngularEncoderDecimalPlaces = AngularTransmitterDecimalPlaces;
                this.SimultaneousMovement = SimultaneousMovement;
                this.Relays = Relays;
                this.DefaultAngleDiffs = new float[][] { angle1Diffs, angle2Diffs };
                DefaultEndSwitches = new float[][] { new float[] { min1, max1 }, new float[] { min2, max2 } };
            }
        }

        public class Response : IO.Response
        {
            private readonly Goniometer goniometer;
            public Response(Goniometer goniometer)
            {
                this.goniometer = goniometer;
            }
            /// <summary>
            /// Casts the last reading of the goniometer unit; this throws if there is none yet or
            /// it is of another type.
            /// </summary>
            public double Angle1 => ((GoniometerUnit.Data)(object)goniometer.GUnit.LastDataGeneric).Angle1;
            public double Angle2 => ((GoniometerUnit.Data)(object)goniometer.GUnit.LastDataGeneric).Angle2;
        }

        #region Exceptions
        public class InvalidStatusException : IOException
        {
            public readonly ControlUnit.Data Status;
            /// <summary>
            /// Carries the raw control unit status so the caller can see which switch or power bit
            /// caused the stop.
            /// </summary>
            public InvalidStatusException(ControlUnit.Data status) : base(Invariant($"Invalid Gonio status [{status}]"))
            {
                Status = status;
            }
        }
        public class InUndefinedPositionException : IOException
        {
            public InUndefinedPositionException(string message) : base(message)
            { }
        }
        #endregion
    }
}
