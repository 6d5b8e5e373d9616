using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using ZALDEDEX.IO;
using SYREREX.DataProcessor;

namespace SYREREX
{
    /// <summary>
    /// Forwards every call to a helper process over an anonymous pipe. Each call is a command word,
    /// then its parameters, then the reply, and this order must match the helper's protocol
    /// exactly.
    /// </summary>
    [Guid("A8435716-0657-4B99-9402-7078EDCC2C50")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(ITTILMDJ1))]
    public sealed class TTILMDJ1 : AOBase, ITTILMDJ1
    {
        private AnonymousPipe _pipe;
        /// <summary>
        /// The helper executable must sit next to this assembly.
        /// </summary>
        private static readonly string TTHelperEXE = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SYREREX.DataProcessor.exe");

        /// <summary>
        /// Starts the helper process on first use and reuses it afterwards. It is never restarted
        /// here if it exits.
        /// </summary>
        private AnonymousPipe Pipe
        {
            get
            {
                if (_pipe == null)
                {
                    _pipe = new AnonymousPipe(true, TTHelperEXE, string.Empty);
                }
                return _pipe;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [extension available].
        /// </summary>
        /// <value>
        /// <c>true</c> if [extension available]; otherwise, <c>false</c>.
        /// </value>
        public bool ExtensionAvailable
        {
            // Returns false both when the helper says no and when it cannot be reached, so the two
            // cases cannot be told apart.
            get => Pipe.Write(Commands.TTILMD_ExtensionAvailable)
                && Pipe.Read<bool>(out var ret) ? ret : false;
        }

        public string CalibrationFolder
        {
            get
            {
                // A getter sends the property command plus Get; a failed write or read returns an
                // empty string.
                var ok = Pipe.Write(Commands.TTILMD_CalibrationFolder, Commands.Get);
                return ok && Pipe.Read<string>(out var ret) ? ret : string.Empty;
            }
            // The setter ignores whether the write succeeded.
            set => Pipe.Write(Commands.TTILMD_CalibrationFolder, Commands.Set, value);
        }

        public string Id
        {
            get => Pipe.Write(Commands.TTILMD_Id, Commands.Get)
                && Pipe.Read<string>(out var ret) ? ret : string.Empty;
            set => Pipe.Write(Commands.TTILMD_Id, Commands.Set, value);
        }
        
        public float StrayLightFactor
        {
            get => Pipe.Write(Commands.TTILMD_StrayLightFactor, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_StrayLightFactor, Commands.Set, value);
        }

        public float MarginLeft
        {
            get => Pipe.Write(Commands.TTILMD_MarginLeft, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MarginLeft, Commands.Set, value);
        }
        
        public float MarginTop
        {
            get => Pipe.Write(Commands.TTILMD_MarginTop, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MarginTop, Commands.Set, value);
        }
        
        public float MarginRight
        {
            get => Pipe.Write(Commands.TTILMD_MarginRight, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MarginRight, Commands.Set, value);
        }
        
        public float MarginBottom
        {
            get => Pipe.Write(Commands.TTILMD_MarginBottom, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MarginBottom, Commands.Set, value);
        }

        public float MaskedAreaLeft
        {
            get => Pipe.Write(Commands.TTILMD_MaskedAreaLeft, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MaskedAreaLeft, Commands.Set, value);
        }

        public float MaskedAreaRight
        {
            get => Pipe.Write(Commands.TTILMD_MaskedAreaRight, Commands.Get)
                && Pipe.Read<float>(out var ret) ? ret : 0;
            set => Pipe.Write(Commands.TTILMD_MaskedAreaRight, Commands.Set, value);
        }

        public bool IsConnected
        {
            get => Pipe.Write(Commands.TTILMD_IsConnected)
                && Pipe.Read<bool>(out var ret) ? ret : false;
        }

        public string[] GetAvailableIDs()
        {
            return Pipe.Write(Commands.TTILMD_GetAvailableIDs)
                && Pipe.Read<string[]>(out var res) ? res : new string[0];
        }

        /// <summary>
        /// The parameter array is only sent if the command got through; the array order is left,
        /// top, right, bottom.
        /// </summary>
        public void SetMargin(float left, float top, float right, float bottom)
        {
            var ok = Pipe.Write(Commands.TTILMD_SetMargin);
            if(ok)
                Pipe.Write(new []{left, top, right, bottom});
        }
        
        public void SetMaskedArea(float left, float right)
        {
            var ok = Pipe.Write(Commands.TTILMD_SetMaskedArea);
            if(ok)
                Pipe.Write(new []{left, right});
        }
        
        /// <summary>
        /// Array order is minH, maxH, minV, maxV.
        /// </summary>
        public void SetGonioRange(float minH, float maxH, float minV, float maxV)
        {
            var ok = Pipe.Write(Commands.TTILMD_SetGonioRange);
            if (ok)
                Pipe.Write(new[] {minH, maxH, minV, maxV});
        }
        
        /// <summary>
        /// Array order is camera H offset, camera V offset, H offset, V offset.
        /// </summary>
        public void SetOffsets(float camHOffset, float camVOffset, float hOffset, float vOffset)
        {
            var ok = Pipe.Write(Commands.TTILMD_SetOffsets);
            if (ok)
                Pipe.Write(new[] {camHOffset, camVOffset, hOffset, vOffset});
        }

        /// <summary>
        /// Initializes for taking the photo.
        /// </summary>
        /// <param name="minExposure">The minimum exposure.</param>
        /// <param name="maxExposure">The maximum exposure.</param>
        /// <param name="averages">Averages a single exposure round for a given number of times</param>        
        /// <param name="modulationFrequency">The modulation frequency.</param>
        /// <param name="modulationCorrection">Correct the modulation error</param>
        /// <param name="hFrom">The h from.</param>
        /// <param name="hTo">The h to.</param>
        /// <param name="hStep">The h step.</param>
        /// <param name="vFrom">The v from.</param>
        /// <param name="vTo">The v to.</param>
        /// <param name="vStep">The v step.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        public bool Initialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection,
            float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, 
            ref float[,] positions)
        {
            // Positions stays null unless the helper's reply is read.
            positions = null;
            try
            {
                Logger.Log.Debug("Pipe.Write(DataProcessor.Commands.TTILMD_Initialize)");
                // The result of this write is not checked; a failure shows up only as a reply
                // that can't be read.
                Pipe.Write(Commands.TTILMD_Initialize);

                Logger.Log.Debug("Create Parameter List");
                // The element order is the helper's positional protocol.
                var prm = new List<object>
                {
                    minExposure, maxExposure, averages, modulationFrequency,
                    modulationCorrection, hFrom, hTo, hStep, vFrom, vTo, vStep, horizontalOnly
                };

                Logger.Log.Debug("Pipe.Write(Parameter List...)");
                Pipe.Write( prm );

                Logger.Log.Debug("Pipe.Read(out positions)");
                // A reply that can't be read, or the helper's null reply (initialization failed),
                // leaves positions null and returns false.
                Pipe.Read( out positions );

                return positions != null;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("GridInitialize " + ex.Message);
                // Flushes the log before returning so the error is written even if the host exits
                // soon after.
                log4net.LogManager.Flush(500);
            }
            return false;

        }


        /// <summary>
        /// Grids the picture.
        /// The position of the detector has to be set with the <see cref="Initialize"/> function.
        /// </summary>
        /// <returns></returns>
        public bool GetPicture()
        {
            try
            {
                // The helper's string reply is read and then discarded; only whether it arrived is
                // reported.
                return Pipe.Write(Commands.TTILMD_GetPicture)
                    && Pipe.Read<string>(out var _r);
            }
            catch(Exception ex)
            {
                Logger.Log.Error("GridPicture " + ex.GetType().Name + ": " + ex.Message);
            }
            return false;

        }

        /// <summary>
        /// Stitches the captured pictures into the grid.
        /// </summary>
        /// <param name="average">The mean luminance of the grid.</param>
        /// <param name="hFov">The horizontal extent covered (degrees).</param>
        /// <param name="vFov">The vertical extent covered (degrees).</param>
        /// <param name="lsuf">The stitcher's lsuf value (uniformity, minimum / mean).</param>
        /// <returns></returns>
        public bool Stitching(out float average, out float hFov, out float vFov, out float lsuf)
        {
            average = hFov = vFov = lsuf = 0f;
            try
            {
                if (Pipe.Write(Commands.TTILMD_Stitching))
                {
                    // Expects the reply order average, hFov, vFov, lsuf. A short or missing array
                    // throws and is logged, returning false.
                    Pipe.Read<float[]>(out var res);
                    average = res[0];
                    hFov = res[1];
                    vFov = res[2];
                    lsuf = res[3];

                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("Stitching " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Corrects the photometer value of each single measurement point
        /// </summary>
        /// <param name="minPhotometerValue">The minimum photometer value.</param>
        /// <param name="maxPhotometerValue">The maximum photometer value.</param>
        /// <returns></returns>
        public bool PhotometerCorrection(float minPhotometerValue, float maxPhotometerValue)
        {
            try
            {
                if (Pipe.Write(Commands.TTILMD_PhotometerCorrection))
                {
                    // Only reports that the bounds were sent, not that the correction succeeded.
                    return Pipe.Write(new []{ minPhotometerValue, maxPhotometerValue });;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("GridPhotometerCorrection " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Gets the LID - photometric grid.
        /// Call this method after successful call of <see cref="Stitching(out float, out float, out float, out float)"/>
        /// </summary>
        /// <param name="lid">The lid.</param>
        /// <returns></returns>
        public bool GetLID(ref float[,] lid)
        {
            // Starts as an empty grid; a reply that can't be read, or the helper's null reply (no
            // grid yet), leaves it null.
            lid = new float[0, 0];
            try
            {
                if (Pipe.Write(Commands.TTILMD_GetLID))
                {
                    // False when no grid arrived.
                    Pipe.Read<float[,]>(out lid);
                    return lid != null;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("GridStitching " + ex.Message + ", ");
            }
            return false;
        }

        public int CaptureColorHighDyn(String file, Double startintegrationtime, Double highdynfactor = 3, int multipiccount = 1)
        {
            // The command and all four parameters go in one write after the command word.
            if (!Pipe.Write(Commands.TTILMD_CaptureColorHighDyn)
                || !Pipe.Write(file, startintegrationtime, highdynfactor, multipiccount))
            {
                Logger.Log.Error("CaptureColorHighDyn - can't sent command or parameters to DataProcessor");
                // -99 marks a send failure, kept apart from codes that come back from the helper.
                return -99;
            }

            // A reply that can't be read counts as a send failure too.
            return Pipe.Read<int>(out var res) ? res : -99;
        }


        /// <summary>
        /// The Grid* methods are aliases that call the main methods in grid order: initialize,
        /// picture, finalize (stitching), photometer correction, then fetching the grid.
        /// </summary>
        public bool GridInitialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection,
            float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, ref float[,] positions)
        {
            return Initialize(minExposure, maxExposure, averages, modulationFrequency, modulationCorrection, hFrom, hTo, hStep, vFrom, vTo, vStep, horizontalOnly, ref positions); ;
        }

        public bool GridPicture()
        {
            return GetPicture();
        }
        public bool GridFinalize(out float average, out float hFov, out float vFov, out float lsuf)
        {
            return Stitching(out average, out hFov, out vFov, out lsuf);
        }
        public bool GridPhotometerCorrection(float minPhotometerValue, float maxPhotometerValue)
        {
            return PhotometerCorrection(minPhotometerValue, maxPhotometerValue);
        }
        public bool GridStitching(ref float[,] lid)
        {
            return GetLID(ref lid);
        }
    }
}
