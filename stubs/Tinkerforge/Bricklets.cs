// Stand-in for the Tinkerforge C# bindings (Tinkerforge.dll, not served here): the bricklets that
// ZALDEDEX.IO drives, with only the getters/setters it calls. A plain simulation of the hardware:
// each bricklet answers from public fields (raw units of the bindings) that a test can set; the
// RS232 bricklet is looped back (what is written is read again).
using System;
using System.Collections.Generic;

namespace Tinkerforge
{
	public class BrickletTemperature : Device
	{
		public static string DEVICE_DISPLAY_NAME = "Temperature Bricklet";
		protected override int DeviceIdentifier => 216;
		/// <summary>°C/100</summary>
		public short Temperature = 2150;
		public BrickletTemperature(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		/// <summary>
		/// Returns the public field a test sets instead of querying the bricklet over the
		/// IPConnection as the bindings do; only the connection check is kept, and the other
		/// getters in this file work the same way.
		/// </summary>
		public short GetTemperature() { CheckConnected(); return Temperature; }
	}

	public class BrickletHumidity : Device
	{
		public static string DEVICE_DISPLAY_NAME = "Humidity Bricklet";
		protected override int DeviceIdentifier => 27;
		/// <summary>%RH/10</summary>
		public int Humidity = 455;
		public BrickletHumidity(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public int GetHumidity() { CheckConnected(); return Humidity; }
	}

	public class BrickletHumidityV2 : Device
	{
		public static string DEVICE_DISPLAY_NAME = "Humidity Bricklet 2.0";
		protected override int DeviceIdentifier => 283;
		/// <summary>%RH/100</summary>
		public int Humidity = 4550;
		public BrickletHumidityV2(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public int GetHumidity() { CheckConnected(); return Humidity; }
	}

	public class BrickletIndustrialDual020mA : Device
	{
		public static string DEVICE_DISPLAY_NAME = "Industrial Dual 0-20mA Bricklet";
		protected override int DeviceIdentifier => 228;
		/// <summary>nA per sensor</summary>
		public int[] Current = { 4000000, 20000000 };
		public BrickletIndustrialDual020mA(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public int GetCurrent(byte sensor) { CheckConnected(); return Current[sensor]; }
	}

	/// <summary>What the PTC bricklets share: a temperature and whether a sensor is connected.</summary>
	public abstract class SimulatedPTC : Device
	{
		/// <summary>°C/100</summary>
		public int Temperature = 2150;
		public bool SensorConnected = true;
		protected SimulatedPTC(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public int GetTemperature() { CheckConnected(); return Temperature; }
		public bool IsSensorConnected() { CheckConnected(); return SensorConnected; }
	}

	public class BrickletPTC : SimulatedPTC
	{
		public static string DEVICE_DISPLAY_NAME = "PTC Bricklet";
		protected override int DeviceIdentifier => 226;
		public BrickletPTC(string uid, IPConnection ipcon) : base(uid, ipcon) { }
	}

	public class BrickletPTCV2 : SimulatedPTC
	{
		public static string DEVICE_DISPLAY_NAME = "PTC Bricklet 2.0";
		protected override int DeviceIdentifier => 2101;
		public BrickletPTCV2(string uid, IPConnection ipcon) : base(uid, ipcon) { }
	}

	public class BrickletIndustrialPTC : SimulatedPTC
	{
		public static string DEVICE_DISPLAY_NAME = "Industrial PTC Bricklet";
		protected override int DeviceIdentifier => 2164;
		public BrickletIndustrialPTC(string uid, IPConnection ipcon) : base(uid, ipcon) { }
	}

	public class BrickletRotaryPoti : Device
	{
		public static string DEVICE_DISPLAY_NAME = "Rotary Poti Bricklet";
		protected override int DeviceIdentifier => 215;
		/// <summary>-150..150</summary>
		public short Position;
		public BrickletRotaryPoti(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public short GetPosition() { CheckConnected(); return Position; }
	}

	public class BrickletLCD20x4 : Device
	{
		public static string DEVICE_DISPLAY_NAME = "LCD 20x4 Bricklet";
		protected override int DeviceIdentifier => 212;
		/// <summary>The 4 lines of 20 characters shown.</summary>
		public readonly char[][] Lines = { new string(' ', 20).ToCharArray(), new string(' ', 20).ToCharArray(), new string(' ', 20).ToCharArray(), new string(' ', 20).ToCharArray() };
		public BrickletLCD20x4(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public void WriteLine(byte line, byte position, string text)
		{
			CheckConnected();
			// Only writes the characters into Lines for a test to read, where the bindings send
			// them to the display; characters past column 20 are dropped.
			for (int i = 0; i < text.Length && position + i < 20; ++i)
				Lines[line][position + i] = text[i];
		}
	}

	/// <summary>What the thermocouple bricklets share: a temperature, the configuration and the error state.</summary>
	public abstract class SimulatedThermocouple : Device
	{
		/// <summary>°C/100</summary>
		public int Temperature = 2150;
		public bool OverUnder, OpenCircuit;
		byte averaging = 3, type = 3, filter = 0;
		protected SimulatedThermocouple(string uid, IPConnection ipcon) : base(uid, ipcon) { }
		public int GetTemperature() { CheckConnected(); return Temperature; }
		public void GetConfiguration(out byte averaging, out byte thermocoupleType, out byte filter)
		{
			CheckConnected(); averaging = this.averaging; thermocoupleType = type; filter = this.filter;
		}
		public void SetConfiguration(byte averaging, byte thermocoupleType, byte filter)
		{
			CheckConnected(); this.averaging = averaging; type = thermocoupleType; this.filter = filter;
		}
		public void GetErrorState(out bool overUnder, out bool openCircuit)
		{
			CheckConnected(); overUnder = OverUnder; openCircuit = OpenCircuit;
		}
	}

	public class BrickletThermocouple : SimulatedThermocouple
	{
		public static string DEVICE_DISPLAY_NAME = "Thermocouple Bricklet";
		protected override int DeviceIdentifier => 266;
		public BrickletThermocouple(string uid, IPConnection ipcon) : base(uid, ipcon) { }
	}

	public class BrickletThermocoupleV2 : SimulatedThermocouple
	{
		public static string DEVICE_DISPLAY_NAME = "Thermocouple Bricklet 2.0";
		protected override int DeviceIdentifier => 2109;
		public BrickletThermocoupleV2(string uid, IPConnection ipcon) : base(uid, ipcon) { }
	}

	public class BrickletRS232 : Device
	{
		public static string DEVICE_DISPLAY_NAME = "RS232 Bricklet";
		protected override int DeviceIdentifier => 254;
		readonly Queue<char> loop = new Queue<char>();
		byte baudrate = 11, parity, stopbits = 1, wordlength = 8, hardwareFlowcontrol, softwareFlowcontrol;
		public BrickletRS232(string uid, IPConnection ipcon) : base(uid, ipcon) { }

		public byte Write(char[] message, byte length)
		{
			// Queues the characters for Read to return in order instead of sending them over a
			// serial line as the bindings do.
			CheckConnected();
			for (int i = 0; i < length; ++i)
				loop.Enqueue(message[i]);
			return length;
		}

		/// <summary>Up to 60 characters per call, as the bricklet sends them.</summary>
		public void Read(out char[] message, out byte length)
		{
			CheckConnected();
			message = new char[60];
			length = 0;
			while (length < 60 && loop.Count > 0)
				message[length++] = loop.Dequeue();
		}

		public void GetConfiguration(out byte baudrate, out byte parity, out byte stopbits, out byte wordlength,
			out byte hardwareFlowcontrol, out byte softwareFlowcontrol)
		{
			CheckConnected();
			baudrate = this.baudrate; parity = this.parity; stopbits = this.stopbits; wordlength = this.wordlength;
			hardwareFlowcontrol = this.hardwareFlowcontrol; softwareFlowcontrol = this.softwareFlowcontrol;
		}

		public void SetConfiguration(byte baudrate, byte parity, byte stopbits, byte wordlength,
			byte hardwareFlowcontrol, byte softwareFlowcontrol)
		{
			CheckConnected();
			// Only stored for GetConfiguration to echo; unlike the bricklet, these settings change
			// nothing about the loopback.
			this.baudrate = baudrate; this.parity = parity; this.stopbits = stopbits; this.wordlength = wordlength;
			this.hardwareFlowcontrol = hardwareFlowcontrol; this.softwareFlowcontrol = softwareFlowcontrol;
		}
	}
}
