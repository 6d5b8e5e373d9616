/*
 * Drives a Keithley 2000 multimeter with SCPI text commands over a GPIB or serial adapter. Each
 * setter writes a SENS command built from the mnemonic of the selected function, then reads the
 * error queue with GetStatus, whose result is only logged. Function and Resolution are cached
 * locally, while Range is queried from the instrument on every get. Resolution becomes a digit
 * count that depends on the current Range, so Configure sets function, range, then resolution.
 * Readings come from one lazily created KeithleyMeasurement shared by MeasureU, MeasureI and
 * GetData.
 */
using System;

namespace ZALDEDEX.IO.Keithley
{
    /// <summary>
    /// Keithley Model 2000 multimeter over SCPI (GPIB or RS-232).
    /// </summary>
    public class KeithleyModel2000 : Device<ResponseData<double>, IGPIB, ISERIAL>, IDmmIvi, IDmm
    {
        private DmmFunctionEnum function = DmmFunctionEnum.DmmFunctionDCVolts;
        private double resolution;
        private KeithleyMeasurement measurement;

        /// <summary>
        /// Reads the oldest entry of the error queue ("SYST:ERR?"); code 0 means no error.
        /// </summary>
        public override bool GetStatus()
        {
            WriteCommand("SYST:ERR?");
            var resp = ReadLine();
            // Only the text before the first comma is parsed, or the whole reply if there is none.
            // So "5,text" gives code 5 and false, and an unparsable reply also gives false.
            var comma = resp.IndexOf(',');
            if (!int.TryParse(comma < 0 ? resp : resp.Substring(0, comma), out var code))
            {
                Log.Warn(string.Format("Error parsing statusstring(\"{0}\")", resp));
                return false;
            }
            if (code != 0)
                Log.Warn("Device error: " + resp);
            return code == 0;
        }

        public string GetSenseFunctionString(DmmFunctionEnum function)
        {
            switch (function)
            {
                case DmmFunctionEnum.DmmFunctionDCVolts: return "VOLT:DC";
                case DmmFunctionEnum.DmmFunctionACVolts: return "VOLT:AC";
                case DmmFunctionEnum.DmmFunctionDCCurrent: return "CURR:DC";
                case DmmFunctionEnum.DmmFunctionACCurrent: return "CURR:AC";
                case DmmFunctionEnum.DmmFunction2WireRes: return "RES";
                case DmmFunctionEnum.DmmFunction4WireRes: return "FRES";
                case DmmFunctionEnum.DmmFunctionFreq: return "FREQ";
                case DmmFunctionEnum.DmmFunctionPeriod: return "PER";
                case DmmFunctionEnum.DmmFunctionTemperature: return "TEMP";
                // Functions without a mnemonic throw here, so the Function setter rejects them
                // before anything is written.
                default: throw new ArgumentException(function + " is not supported by " + GetType().Name);
            }
        }

        public DmmFunctionEnum Function
        {
            get => function;
            set
            {
                // The cached field changes only after the write succeeds, so a throwing write
                // keeps the old function. An error reported by GetStatus does not stop the update.
                WriteCommand("SENS:FUNC '" + GetSenseFunctionString(value) + "'");
                GetStatus();
                function = value;
            }
        }

        public double GetRange()
        {
            return Query<double>("SENS:" + GetSenseFunctionString(Function) + ":RANG");
        }

        public double Range
        {
            get => GetRange();
            set
            {
                WriteCommand("SENS:{0}:RANG {1}".FormatIC(GetSenseFunctionString(Function), value));
                GetStatus();
            }
        }

        /// <summary>
        /// The instrument takes digits, not a resolution: the digits are those needed to show the
        /// resolution within the present range.
        /// </summary>
        public double Resolution
        {
            get => resolution;
            set
            {
                // Reading Range queries the instrument. For example, range 10 and resolution 0.001
                // give log10(10000) = 4, ceiling 4, plus 1, so 5 digits.
                var digits = (int)Math.Ceiling(Math.Log10(Range / value)) + 1;
                WriteCommand("SENS:{0}:DIG {1}".FormatIC(GetSenseFunctionString(Function), digits));
                GetStatus();
                resolution = value;
            }
        }

        public void Configure(DmmFunctionEnum Function, double Range, double Resolution)
        {
            this.Function = Function;
            this.Range = Range;
            // Order matters: Range uses the new Function, and Resolution reads the new Range back.
            this.Resolution = Resolution;
        }

        /// <summary>
        /// Created on first use, then reused by every reading method.
        /// </summary>
        public IDmmMeasurement Measurement => measurement ?? (measurement = new KeithleyMeasurement(this));

        public float MeasureU() => (float)((KeithleyMeasurement)Measurement).MeasureVoltage();
        public float MeasureI() => (float)((KeithleyMeasurement)Measurement).MeasureCurrent();

        /// <summary>
        /// Both adapter kinds read the same way: one value from the shared measurement, called with
        /// 0.
        /// </summary>
        protected override void GetData(IGPIB adapter, ResponseData<double> data) => data.SetData(Measurement.Read(0));
        protected override void GetData(ISERIAL adapter, ResponseData<double> data) => data.SetData(Measurement.Read(0));
    }
}
