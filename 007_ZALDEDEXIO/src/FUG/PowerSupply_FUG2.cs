/*
 * Controls a DC power supply over a TCP adapter using line-based text commands. Each action writes
 * a command and reads reply lines, keeping the last set or measured values in properties whose
 * setters raise OnPropertyChanged. Query appends '?', keeps the reply text after the first colon,
 * then polls ">KE?" through GetStatus. OnAfterWriteCommand consumes a status line after each
 * non-query write. Initialize connects first, then reads identity, limits and live values;
 * GetAusgangsdatenBlock needs MaxVoltage to be loaded before it runs.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALDEDEX.IO.FUG
{
    public class PowerSupply_FUG2 : Device<ResponseData<string>, ITCP>, IPowerSupplyDC
    {
        #region Member

        /// <summary>
        /// Created lazily by ErrorDict; null until that getter first runs.
        /// </summary>
        private Dictionary<int, string> _errorDict;

        private IDCPwrOutputs _outputs;
        private IDCPwrTrigger _trigger;
        private bool _switchedOn;
        /// <summary>
        /// Starts true, so SwitchON also drives the relay with R1/R0 unless this is changed.
        /// </summary>
        private bool _powerRelais = true;
        private float _current;
        private float _voltage;
        private float _maxVoltage;
        private float _maxCurrent;
        private float _actCurrent;
        private float _actVoltage;

        #endregion Member

        #region Properties

        public event EventHandler OnPropertyChanged;

        public bool PulseVoltageSupport => false;

        /// <summary>
        /// Built once on first access and reused afterwards. Keys run 0 to 16 with no 3, so
        /// indexing an unlisted code such as 3 throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, string> ErrorDict
        {
            get
            {
                if (_errorDict is null)
                {
                    _errorDict = new Dictionary<int, string>();
                    _errorDict.Add(0, "no error");
                    _errorDict.Add(1, "no data available");
                    _errorDict.Add(2, "unknown register type");
                    _errorDict.Add(4, "invalid argument");
                    _errorDict.Add(5, "Overrange");
                    _errorDict.Add(6, "Readonly register");
                    _errorDict.Add(7, "Receive Overflow");
                    _errorDict.Add(8, "EEPROM is writeprotected");
                    _errorDict.Add(9, "address error");
                    _errorDict.Add(10, "unknown SCPI command");
                    _errorDict.Add(11, "Trigger on Talk error");
                    _errorDict.Add(12, "ivalid argument for \"~Tn\" command");
                    _errorDict.Add(13, "invalid N-value");
                    _errorDict.Add(14, "write only register");
                    _errorDict.Add(15, "string is too long");
                    _errorDict.Add(16, "wrong checksum");
                }
                return _errorDict;
            }
        }

        public IDCPwrOutputs Outputs
        {
            get { return _outputs; }
            set
            {
                _outputs = value;
                // The event is raised synchronously, as in the setters further down.
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IDCPwrTrigger Trigger
        {
            get { return _trigger; }
            set
            {
                _trigger = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads one reply line and stores it unchanged in the response object.
        /// </summary>
        protected override void GetData(ITCP adapter, ResponseData<string> data)
        {
            string readline = ReadLine();
            data.SetData(readline);
        }

        /// <summary>
        /// Sends one query and returns the reply with its prefix removed. A trailing '?' is removed
        /// before one is appended, so "&gt;M1" and "&gt;M1?" both go out as "&gt;M1?".
        /// </summary>
        public override string Query(string command)
        {
            command = command.TrimEnd("?");
            // A command made only of '?' becomes empty here and is not sent.
            if (string.IsNullOrEmpty(command))
            {
                Log.Warn("command is empty");
                return "";
            }
            WriteCommand(command + "?");
            string result = ReadLine();
            // Keeps the text after the first colon and strips CR and LF, so "X:5\r\n" gives "5".
            // With no colon, IndexOf returns -1 and the whole line is kept.
            string parsedResult = result.Substring(result.IndexOf(":") + 1).TrimEnd("\r").TrimEnd("\n");
            // Every query costs a second round trip for ">KE?". The status result is only logged,
            // never returned.
            GetStatus();
            return parsedResult;
        }

        /// <summary>
        /// Returns true only when the "&gt;KE?" reply parses to status code 0. An empty, unparsable
        /// or non-zero reply returns false, and the last two cases are logged.
        /// </summary>
        public override bool GetStatus()
        {
            WriteCommand(">KE?");
            string result = ReadLine();
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }
            result = result.TrimEnd("\r");
            result = result.TrimEnd("\n");
            // A bare "KE:" (length 3) or anything shorter carries no code and counts as failure.
            // "KE:0" (length 4) goes on to be parsed.
            if (result.Length <= 3)
            {
                return false;
            }
            // Replace removes every "KE:" in the line, not only a leading one.
            result = result.Replace("KE:", "");
            string data = result;
            if (data.Length > 0)
            {
                Int32 statuscode = 0;
                if (!Int32.TryParse(data, out statuscode))
                {
                    Log.Error("Error parsing status answer \"" + data + "\"");
                    return false;
                }
                else if (statuscode == 0)
                {
                    return true;
                }
                else
                {
                    Log.Error($"Received Errorcode {statuscode}");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs after the base handling of a written command and reads one extra line as its status
        /// reply, unless the command was a query.
        /// </summary>
        protected override void OnAfterWriteCommand(byte[] command)
        {
            base.OnAfterWriteCommand(command);
            // Looks at the byte just before the line terminator, so the command must have at least
            // one byte ahead of EOL.
            if (command[command.Length - EOL.Length - 1] == '?')
            {
                // No status on queries
                return;
            }
            var statusanswer = ReadLine();
            statusanswer = statusanswer.TrimEnd("\r");
            statusanswer = statusanswer.TrimEnd("\n");
            // Only an exact "E0" counts as acknowledged; any other line, including an empty one,
            // is logged as a warning and not thrown.
            if (statusanswer != "E0")
            {
                Log.Warn($"GetStatus was " + statusanswer);
            }
        }

        public bool SwitchedOn
        {
            get
            {
                return _switchedOn;
            }
            private set
            {
                _switchedOn = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool PowerRelais
        {
            get
            {
                return _powerRelais;
            }
            private set
            {
                _powerRelais = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Holds the setpoint read back by WriteI, not the value that was requested.
        /// </summary>
        public float Current
        {
            get
            {
                return _current;
            }
            private set
            {
                _current = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public float Voltage
        {
            get
            {
                return _voltage;
            }
            private set
            {
                _voltage = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public float MaxVoltage
        {
            get
            {
                return _maxVoltage;
            }
            private set
            {
                _maxVoltage = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public float MaxCurrent
        {
            get
            {
                return _maxCurrent;
            }
            private set
            {
                _maxCurrent = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Last measured current, updated by each ReadI call.
        /// </summary>
        public float actCurrent
        {
            get
            {
                return _actCurrent;
            }
            private set
            {
                _actCurrent = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public float actVoltage
        {
            get
            {
                return _actVoltage;
            }
            private set
            {
                _actVoltage = value;
                OnPropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public float AccuracyCurrent => 1e-3f;

        public float AccuracyVoltage => 1e-3f;

        public float Frequency => 0;

        public float actFrequency => 0;

        public TimeSpan MeasureDelay => new TimeSpan(0);

        public float ReadI()
        {
            var actCurrent = Query<float>(">M1");
            this.actCurrent = actCurrent;
            return actCurrent;
        }

        /// <summary>
        /// Reads current first, then voltage, and returns their product, e.g. 2 A at 10 V gives 20.
        /// </summary>
        public float ReadP(float defaultpower)
        {
            var actCurrent = ReadI();
            return ReadU() * actCurrent;
        }

        public float ReadPF(float defaultpowerfactor)
        {
            return 1;
        }

        public float ReadU()
        {
            var actVoltage = Query<float>(">M0");
            this.actVoltage = actVoltage;
            return actVoltage;
        }

        public void RelayON(bool OffOn)
        {
            WriteCommand(OffOn ? "R1" : "R0");
        }

        public bool StartBlinker(int mSecsOFF, int mSecsON)
        {
            return false;
        }

        public bool StopBlinker()
        {
            return false;
        }

        /// <summary>
        /// Sends the output command F1/F0 first and only then switches the relay. The 200 ms pause
        /// separates the two writes.
        /// </summary>
        public void SwitchON(bool OnOff)
        {
            WriteCommand(OnOff ? "F1" : "F0");
            if (PowerRelais)
            {
                Thread.Sleep(200);
                RelayON(OnOff);
            }
            // Records the requested state; nothing is read back from the device here.
            SwitchedOn = OnOff;
        }

        /// <summary>
        /// Writes the current setpoint with "&gt;S1", then reads "&gt;S1" back so Current reflects
        /// what the device accepted.
        /// </summary>
        public void WriteI(double current)
        {
            WriteCommandLine(">S1", current, " ");
            var check = Query<double>(">S1");
            Current = (float)check;
        }

        /// <summary>
        /// Same write-then-read-back pattern as WriteI, using "&gt;S0" for voltage.
        /// </summary>
        public void WriteU(double voltage)
        {
            WriteCommandLine(">S0", voltage, " ");
            var check = Query<double>(">S0");
            Voltage = (float)check;
        }

        public bool VoltageRegulationActive()
        {
            return Query<bool>(">DVR");
        }

        public bool CurrentRegulationActive()
        {
            return Query<bool>(">DIR");
        }

        public bool HVOutputActive()
        {
            return Query<bool>(">DON");
        }

        public void SetMaxValues(float maxCurrent, float maxVoltage, float maxPower)
        {
        }

        public void SetUnitNr(int unitnumber)
        {
        }

        /// <summary>
        /// An empty ResourceName returns before Connect, leaving every property at its default.
        /// </summary>
        public void Initialize(string ResourceName, bool IdQuery, bool Reset, string OptionsString)
        {
            if (string.IsNullOrEmpty(ResourceName))
            {
                return;
            }
            Connect(ResourceName);
            if (IdQuery)
            {
                var model = Query<string>(">CFN");
                var version = Query<string>(">CFV");
                if (!string.IsNullOrEmpty(model))
                {
                    // The model reply is split on single spaces. For "A B C", Model becomes "B"
                    // and SerialNumber becomes "C"; a one-word reply sets neither.
                    var res = model.Split(new string[] { " " }, StringSplitOptions.None);
                    if (res.Length > 1)
                    {
                        Model = res[1];
                    }
                    if (res.Length > 2)
                    {
                        SerialNumber = res[2];
                    }
                }
            }
            // Must run before GetAusgangsdatenBlock, which scales raw readings by MaxVoltage.
            MaxVoltage = (float)Query<double>(">CM0T");
            MaxCurrent = (float)Query<double>(">CM1T");
            GetAusgangsdatenBlock();
            // These reads fill actVoltage and actCurrent; the regulation and output-state replies
            // are discarded.
            ReadU();
            ReadI();
            VoltageRegulationActive();
            CurrentRegulationActive();
            HVOutputActive();
            GetStatus();
            if (Reset)
            {
                // The clear command is sent last, after all readings above have been taken.
                DeviceClear();
            }
        }

        #endregion Methods

        #region Eingangsdaten

        private void SetEingangsDatenblock()
        {
        }

        #endregion Eingangsdaten

        #region Ausgangsdatensatz

        /// <summary>
        /// Reads calibration queries and a binary "&gt;H1" block. The locals named MaxCurrent and
        /// MaxVoltage shadow the properties, so this. is needed to reach the property values.
        /// </summary>
        private void GetAusgangsdatenBlock()
        {
            var MaxCurrent = Query<float>(">CM0GP");
            var MinCurrent = Query<float>(">CM0GN");
            var DigitsCurrent = Query<int>(">CM0O");
            var ResolutionBits = Query<int>(">CM0I");
            var MaxVoltage = Query<float>(">CM1GP");
            var MinVoltage = Query<float>(">CM1GN");
            var DigitsVoltage = Query<int>(">CM1O");
            var ResolutionBitsVoltage = Query<int>(">CM1I");
            // The decoded block needs at least 16 bytes, since indices 14 and 15 are read and the
            // Int32 at offset 10 spans bytes 10 to 13.
            var bArr = Query<string>(">H1").StringToByteArray();
            // The raw signed 16-bit value is scaled against 65535, e.g. 16383 with MaxVoltage 1000
            // gives about 250. BitConverter uses the machine's byte order.
            var u = BitConverter.ToInt16(bArr, 0) / 65535.0 * this.MaxVoltage;
            var maxV = BitConverter.ToInt16(bArr, 2) / 65535.0 * this.MaxVoltage;
            var sRNR = BitConverter.ToInt32(bArr, 10); // Serial number answer
            // The comparison is skipped while SerialNumber is null or empty, for example after
            // Initialize without IdQuery.
            if (!string.IsNullOrEmpty(SerialNumber) && SerialNumber.GetNumbers() != sRNR.ToString())
            {
                Log.Warn("Serialnumbers do not match: " + SerialNumber + " vs. " + sRNR.ToString());
            }
            var bits1 = bArr[14];
            var bits2 = bArr[15];
        }

        #endregion Ausgangsdatensatz

        #region Device Management

        /// <summary>
        /// Sends the single-character "=" command, which Initialize issues when Reset is true.
        /// </summary>
        private void DeviceClear()
        {
            WriteCommand("=");
        }

        #endregion Device Management

        public void Close()
        {
        }
    }
}
