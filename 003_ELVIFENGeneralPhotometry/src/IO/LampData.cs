/*
 * Holds the lamp and electrical values of one lamp set, with defaults that describe a single DC
 * lamp. DC is derived from Frequency and PowerFactor rather than stored. Equals compares only the
 * identifying and photometric fields it lists, while Clone copies every settable property into a
 * new instance.
 */
using System;

namespace ELVIFEN.GeneralPhotometry.IO
{
	public class LampData : IElectricalData, IEquatable<LampData>, ICloneable
    {
        #region Properties

        /// <summary>
        /// True only for exactly zero frequency and a power factor of exactly 1, so a new instance
        /// counts as DC. Frequency 50, or PowerFactor 0.95 at frequency 0, gives false.
        /// </summary>
        public bool DC
        {
            get
            {
                if (Frequency == 0 && PowerFactor == 1)
                {
                    return true;
                }
                return false;
            }
        }

        public string Ballast { get; set; } = "-";

        private int _lampcount = 1;
        public int LampCount
        {
            get
            {
                return _lampcount;
            }
            set
            {
                _lampcount = value;
            }
        }

        private string _lamptype = "n.a.";
        public string LampType
        {
            get
            {
                return _lamptype;
            }
            set
            {
                _lamptype = value;
            }
        }
        private string _lampName = "-";
        public string LampName
        {
            get
            {
                return _lampName;
            }
            set
            {
                _lampName = value;
            }
        }
        private double _totallampflux = 0;
        public double TotalLampFlux
        {
            get
            {
                return _totallampflux;
            }
            set
            {
                _totallampflux = value;
            }
        }
        private double _totalluminousflux = 0;
        public double TotalLuminousFlux
        {
            get
            {
                return _totalluminousflux;
            }
            set
            {
                _totalluminousflux = value;
            }
        }
        private double _lightcolor = 0;
        public double LightColor
        {
            get
            {
                return _lightcolor;
            }
            set
            {
                _lightcolor = value;
            }
        }
        private double _colorrendering = 0;
        public double ColorRendering
        {
            get
            {
                return _colorrendering;
            }
            set
            {
                _colorrendering = value;
            }
        }

        private double _current = 0;
        public double Current
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
            }
        }
        private double _voltage = 0;
        public double Voltage
        {
            get
            {
                return _voltage;
            }
            set
            {
                _voltage = value;
            }
        }
        private double _frequency = 0;
        public double Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _frequency = value;
            }
        }
        private double _complexpower = 0;
        public double ComplexPower
        {
            get
            {
                return _complexpower;
            }
            set
            {
                _complexpower = value;
            }
        }

        private double _realPower = 0;
        public double RealPower
        {
            get
            {
                return _realPower;
            }
            set
            {
                _realPower = value;
            }
        }

        private double _reactivePower = 0;
        public double ReactivePower
        {
            get
            {
                return _reactivePower;
            }
            set
            {
                _reactivePower = value;
            }
        }

        /// <summary>
        /// Defaults to 1, which together with the zero frequency makes DC true.
        /// </summary>
        private double _powerFactor = 1;
        public double PowerFactor
        {
            get
            {
                return _powerFactor;
            }
            set
            {
                _powerFactor = value;
            }
        }
        #endregion

        #region Clone Equals


        /// <summary>
        /// Two lamps are equal when type, count, name, real power, light colour and colour
        /// rendering match exactly. Ballast, fluxes, voltage, current, frequency and the other
        /// powers are ignored, so lamps differing only in flux compare equal. Doubles are compared
        /// with !=, so 0.1+0.2 and 0.3 differ. other must not be null, since its members are read
        /// directly.
        /// </summary>
        public bool Equals(LampData other)
        {
            if (LampType != other.LampType)
            {
                return false;
            }
            if (LampCount != other.LampCount)
            {
                return false;
            }
            if (LampName != other.LampName)
            {
                return false;
            }
            if (RealPower != other.RealPower)
            {
                return false;
            }
            if(LightColor != other.LightColor)
            {
                return false;
            }
            if (ColorRendering != other.ColorRendering)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies all fifteen settable properties into a new instance; strings are shared
        /// references, and DC follows from the copied Frequency and PowerFactor.
        /// </summary>
        public object Clone()
        {
            LampData lampdata = new LampData();
            lampdata.Ballast = Ballast;
            lampdata.LampCount = LampCount;
            lampdata.LampName = LampName;
            lampdata.LampType = LampType;
            lampdata.TotalLampFlux = TotalLampFlux;
            lampdata.TotalLuminousFlux = TotalLuminousFlux;
            lampdata.LightColor = LightColor;
            lampdata.ColorRendering = ColorRendering;

            lampdata.Voltage = Voltage;
            lampdata.Current = Current;
            lampdata.Frequency = Frequency;
            lampdata.ComplexPower = ComplexPower;
            lampdata.RealPower = RealPower;
            lampdata.ReactivePower = ReactivePower;
            lampdata.PowerFactor = PowerFactor;

            return lampdata;
        }
        #endregion
    }
}
