/*
 * Base for GPIB measuring units whose triggered reply holds an 11-character number, a
 * two-character unit at offset 11 and a status character at offset 13. The subclass's UnitType,
 * fixed at construction, decides which unit strings are accepted and which Quantity type the value
 * becomes. The status character maps to a calibration and time-constancy pair. Connecting takes
 * one reading but only logs a failure rather than throwing.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public abstract class Unit1600 : Device<Unit1600.Data, IGPIB>
    {
        protected readonly UnitType unitType;
        protected Unit1600(UnitType unitType)
        {
            this.unitType = unitType;
        }
        public class Data : ResponseData<Quantities.Quantity>
        {
            /// <summary>
            /// Five characters mean fast and five slow; characters pair up on a calibration, e.g.
            /// '=' and '&lt;' both give II fast, and '3' gives III slow.
            /// </summary>
            static private readonly Dictionary<char, ValueTuple<Calibration, TimeConstancy>> StatusDict
                = new Dictionary<char, ValueTuple<Calibration, TimeConstancy>> {
                    { '?', new ValueTuple<Calibration, TimeConstancy>(Calibration.I, TimeConstancy.fast) },
                    { '>', new ValueTuple<Calibration, TimeConstancy>(Calibration.I, TimeConstancy.fast) },
                    { '=', new ValueTuple<Calibration, TimeConstancy>(Calibration.II, TimeConstancy.fast) },
                    { '<', new ValueTuple<Calibration, TimeConstancy>(Calibration.II, TimeConstancy.fast) },
                    { ';', new ValueTuple<Calibration, TimeConstancy>(Calibration.III, TimeConstancy.fast) },
                    { '7', new ValueTuple<Calibration, TimeConstancy>(Calibration.I, TimeConstancy.slow) },
                    { '6', new ValueTuple<Calibration, TimeConstancy>(Calibration.I, TimeConstancy.slow) },
                    { '5', new ValueTuple<Calibration, TimeConstancy>(Calibration.II, TimeConstancy.slow) },
                    { '4', new ValueTuple<Calibration, TimeConstancy>(Calibration.II, TimeConstancy.slow) },
                    { '3', new ValueTuple<Calibration, TimeConstancy>(Calibration.III, TimeConstancy.slow) },
                };

            public Calibration Calibration { get; private set; }
            public TimeConstancy TimeConstancy { get; private set; }

            internal void SetData(string dataStr, UnitType unitType)
            {
                try
                {
                    ValueTuple<Calibration, TimeConstancy> status;
                    try
                    {
                        // A reply under 14 characters fails here with IndexOutOfRangeException
                        // rather than DataFormatException.
                        status = StatusDict[dataStr[13]];
                        // Set before the value is parsed, so a later format error leaves these
                        // updated while the base data is not.
                        Calibration = status.Item1;
                        TimeConstancy = status.Item2;
                    }
                    catch (KeyNotFoundException)
                    {
                        throw new DataFormatException("invalid status byte");
                    }
                    float value;
                    try
                    {
                        value = dataStr.Substring(0, 11).Parse<float>();
                    }
                    catch (FormatException)
                    {
                        throw new DataFormatException("invalid numerical text");
                    }
                    var unit = dataStr.Substring(11, 2);
                    Quantities.Quantity quantity;
                    // A radiometer accepts only "A "; a photometer accepts "cd", made an
                    // Irradiance, and "lx", made an Illuminance; any other pairing is a wrong
                    // unit.
                    switch (unitType)
                    {
                        case UnitType.Radiometer when unit == "A ":
                            quantity = new Quantities.ElectricCurrent();
                            break;
                        case UnitType.Photometer when unit == "cd":
                            quantity = new Quantities.Irradiance();
                            break;
                        case UnitType.Photometer when unit == "lx":
                            quantity = new Quantities.Illuminance();
                            break;
                        default:
                            throw new DataFormatException("wrong unit");
                    }
                    quantity.Value = value;
                    base.SetData(quantity);
                }
                catch (DataFormatException e)
                {
                    // Each format error is rethrown with the unit type and the raw reply added,
                    // e.g. "Radiometer unit wrong unit" followed by the reply.
                    throw new DataFormatException($"{unitType} unit {e.Message} {dataStr.ToLiteral()}");
                }

            }
            public override string ToString()
            {
                return string.Format("{0} ({1} {2})", Data, Calibration, TimeConstancy);
            }
        }

        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(2048), unitType);
        }

        protected override void OnAfterConnect(IGPIB adapter)
        {
            // The base connect runs first; a failed first reading is only logged, not thrown.
            base.OnAfterConnect(adapter);
            try
            {
                GetDataGeneric();
            }
            catch (Exception e)
            {
                Log.Error(("Unit1600.OnAfterConnect " + e.GetType().Name + ":" + e.Message));
            }
        }
    }
}
