/*
 * Turns a Keithley DMM into measurement operations: each one sends a SCPI command or query through
 * the device and then calls GetStatus, whose result is ignored here. If Device is null, every
 * operation does nothing and returns 0. The DMM6500 subclass reads the status byte with *STB? for
 * that check.
 */
using System;

namespace ZALDEDEX.IO.Keithley
{
    public class KeithleyDMM6500 : KeithleyModel2000
    {
        /// <summary>
        /// The result depends only on whether the reply parses as an integer; the parsed status
        /// value itself is not examined.
        /// </summary>
        public override bool GetStatus()
        {
            WriteCommand("*STB?");
            var resp = ReadLine();
            int parsed = 0;
            // On a reply that does not parse, such as an empty line, the raw reply is logged and
            // false is returned.
            if(!int.TryParse(resp, out parsed))
            {
                Device.Log.Warn(string.Format("Error parsing statusstring(\"{0}\") to int", resp));
                return false;
            }

            return true;
        }
    }

    public class KeithleyMeasurement : IDmmMeasurement
    {
        /// <summary>
        /// Assigned only by the constructor through the private setter, so the device cannot be
        /// swapped after construction.
        /// </summary>
        private KeithleyModel2000 _device = null;

        public void Initiate()
        { 
            if(this.Device != null)
            { 
                this.Device.WriteCommand("INITiate");
                this.Device.GetStatus();
            }
        }

        public void Abort()
        {
            if (this.Device != null)
            {
                this.Device.WriteCommand("ABORt");
                this.Device.GetStatus();
            }
        }

        public double Fetch(long MaxTimeMilliseconds)
        {
            double ret = 0;
            if (this.Device != null)
            {
                ret = this.Device.Query<double>("FETCh");
                this.Device.GetStatus();
                // The over-range check queries the device range, which costs an extra round trip
                // after each fetch; an over-range reading is returned as NaN.
                if (IsOverRange(ret))
                    ret = double.NaN;
            }
            return ret;
        }

        public Array FetchMultiPoint(long MaxTimeMilliseconds)
        {
            throw new NotImplementedException("not implemented");
        }

        /// <summary>
        /// The check is strictly greater than the queried range: with a range of 10, a value of 12
        /// returns true, while a value of exactly 10 returns false.
        /// </summary>
        public bool IsOverRange(double MeasurementValue)
        { 
            if(this.Device != null)
            { 
                var range = this.Device.GetRange();
                if(MeasurementValue > range)
                { 
                    return true;
                }
                return false;
            }
            return false;
        }

        public double Read(long MaxTimeMilliseconds)
        {
            double ret = 0;
            if (this.Device != null)
            {
                ret = this.Device.Query<double>("READ");
                this.Device.GetStatus();
            }
            return ret;
        }

        public Array ReadMultiPoint(long MaxTimeMilliseconds)
        {
            throw new NotImplementedException("not implemented");
        }

        public void SendSoftwareTrigger()
        {
            if (this.Device != null)
            {
                this.Device.WriteCommand("INITiate:IMMediate");
                this.Device.GetStatus();
            }
        }

        /// <summary>
        /// A single MEASure query both configures DC volts and returns one reading, without the
        /// Abort/Initiate sequence used below.
        /// </summary>
        public double MeasureVoltage()
        {
            double ret = 0.0;
            if (this.Device != null)
            {
                string subCommand = this.Device.GetSenseFunctionString(DmmFunctionEnum.DmmFunctionDCVolts);
                ret = this.Device.Query<double>("MEASure:" + subCommand);
                this.Device.GetStatus();
            }

            return ret;
        }

        /// <summary>
        /// Order matters: Abort stops any running measurement before the function changes, and
        /// Initiate starts a new one that Fetch then collects, including the over-range NaN
        /// substitution.
        /// </summary>
        public double MeasureVoltageFetch()
        {
            double ret = 0.0;
            if (this.Device != null)
            {
                Abort();
                this.Device.Function = DmmFunctionEnum.DmmFunctionDCVolts;
                Initiate();
                ret = Fetch(1000);
            }

            return ret;
        }

        /// <summary>
        /// No Initiate here, because the READ query starts the measurement itself; unlike the Fetch
        /// path, no over-range check is applied.
        /// </summary>
        public double MeasureVoltageRead()
        {
            double ret = 0.0;
            if (this.Device != null)
            {
                Abort();
                this.Device.Function = DmmFunctionEnum.DmmFunctionDCVolts;
                ret = Read(1000);
            }

            return ret;
        }

        public double MeasureCurrent()
        {
            double ret = 0.0;
            if (this.Device != null)
            {
                string subCommand = this.Device.GetSenseFunctionString(DmmFunctionEnum.DmmFunctionDCCurrent);
                ret = this.Device.Query<double>("MEASure:" + subCommand);
                this.Device.GetStatus();
            }

            return ret;
        }

        public KeithleyModel2000 Device
        {
            get { return _device; }
            private set { _device = value; }
        }

        // CTOR

        public KeithleyMeasurement(KeithleyModel2000 device) : base()
        { 
            // A null device is accepted, and every measurement call then returns 0.
            this.Device = device;
        }

    }
}
