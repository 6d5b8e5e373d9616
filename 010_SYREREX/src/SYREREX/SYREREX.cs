/*
 * Declares the COM-visible dispatch interfaces and enums through which late-bound clients reach
 * the library's objects. Each interface is IDispatch-only, so clients bind members by DispId
 * rather than by vtable slot, and the fixed GUIDs identify the interfaces and enums to COM.
 * Interfaces with device-style members (Connect, Send, Receive, GetReading, ConnectState) number
 * them the same way across interfaces, so a script written against one can call another by the
 * same IDs. No implementation or shared state is declared here; the enums supply the numeric
 * values the interfaces return and accept.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
	/// <summary>
	/// Dispatch contract that adds write-only Channel, Group, Input and Range setters and
	/// EnableFrontpanelControls to the common device member set. COM interop does not fold
	/// inherited interface members into an exported interface, so every member a dispatch client
	/// must reach is declared on this interface.
	/// </summary>
	[ComVisible(true)]
	[Guid("F57EAE70-A483-4D3A-9EF4-1351EC00CF60")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IS1000Mux : IDevice, IAOBase
	{
		/// <summary>
		/// DispIds 1 to 5 carry the same error, exception and named-property members on every
		/// interface here that uses DispIds; keep the numbers unchanged, because late-bound callers
		/// may have them cached.
		/// </summary>
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		/// <summary>
		/// Identity strings sit at DispIds 90 to 96, and the connection and I/O members start at
		/// 100.
		/// </summary>
		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		/// <summary>
		/// The array is passed by reference, which lets COM callers hand over their array as a
		/// by-reference argument.
		/// </summary>
		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(180)]
		byte ReceiveByte();

		/// <summary>
		/// count is optional, so a dispatch client may omit it and 0 is passed.
		/// </summary>
		[DispId(190)]
		int ReceiveBytes(ref byte[] buffer, int count = 0);

		[DispId(195)]
		bool DataAvailable { get; }

		/// <summary>
		/// Setter-only properties are exposed as put-only: clients can assign them but get no
		/// read-back through this interface.
		/// </summary>
		[DispId(400)]
		int Channel { set; }

		[DispId(410)]
		int Group { set; }

		[DispId(420)]
		int Input { set; }

		[DispId(430)]
		int Range { set; }

		[DispId(440)]
		void EnableFrontpanelControls();
	}

	/// <summary>
	/// Reading contract; Group and Input at DispIds 410 and 420 are getters under the same numbers
	/// that IS1000Mux uses for its setters. DispId 400 differs, though: Status here, Channel there.
	/// </summary>
	[ComVisible(true)]
	[Guid("09465AF9-B4DE-47E2-BAA3-492560A878C4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IS1000MuxReading : IReading, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(100)]
		float Duration { get; }

		[DispId(110)]
		bool IsValid { get; }

		[DispId(115)]
		bool HasValue { get; }

		[DispId(120)]
		object Data { get; }

		[DispId(140)]
		string Text { get; }

		[DispId(150)]
		float Value { get; }

		[DispId(400)]
		int Status { get; }

		[DispId(410)]
		int Group { get; }

		[DispId(420)]
		int Input { get; }
	}

	/// <summary>
	/// Display contract with no device members; every property from DispId 100 on is both readable
	/// and writable.
	/// </summary>
	[ComVisible(true)]
	[Guid("E03E6130-4FBF-4DF4-B865-DD084658F404")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISegmentDisplay : IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(100)]
		float Value { get; set; }

		[DispId(110)]
		ColorScheme ColorScheme { get; set; }

		[DispId(115)]
		int Digits { get; set; }

		[DispId(116)]
		int FixedDecimal { get; set; }

		[DispId(120)]
		Units Unit { get; set; }

		[DispId(130)]
		Exponent ShowExponent { get; set; }

		[DispId(140)]
		SignDrawing ShowSign { get; set; }
	}

	/// <summary>
	/// Base sensor contract, which the industrial 0 to 20 mA and temperature interfaces list among
	/// their bases.
	/// </summary>
	[ComVisible(true)]
	[Guid("483EE1A0-60ED-4F6A-B0A3-99D0BA461710")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISensor : IDevice, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(195)]
		bool DataAvailable { get; }

		/// <summary>
		/// SensorConnected stays at DispId 180 so existing late-bound callers still bind to it; the
		/// Obsolete message marks OpenCircuit as its replacement with inverted meaning.
		/// </summary>
		[Obsolete("Use (inverse!) OpenCircuit property")]
		[DispId(180)]
		short SensorConnected { get; }

		[DispId(190)]
		short OpenCircuit { get; }
	}

	/// <summary>
	/// Service query contract; Status returns the ServiceControllerStatus enum declared further
	/// down.
	/// </summary>
	[ComVisible(true)]
	[Guid("5091C094-260E-44E6-AF77-92A2E3C6BABA")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IServiceController : IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(100)]
		string ServiceName { get; }

		[DispId(110)]
		string DisplayName { get; }

		[DispId(120)]
		ServiceControllerStatus Status { get; }

		[DispId(130)]
		string ExecutablePath { get; }

		/// <summary>
		/// The version comes back as an integer array instead of a single string.
		/// </summary>
		[DispId(140)]
		int[] Version { get; }
	}

	/// <summary>
	/// No InterfaceIsIDispatch members here carry DispId attributes, and the interface does not
	/// derive from IAOBase, so it lacks the error and property members at 1 to 5. Without explicit
	/// DispIds the runtime assigns dispatch IDs itself, so reordering or inserting members can
	/// change the IDs clients see.
	/// </summary>
	[ComVisible(true)]
	[Guid("756ABBAD-8716-4BC4-8CEB-D348A81888BF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISpectralEvaluation
	{
		double Peak { get; }

		double LCenter { get; }

		double DomWavelength { get; }

		float ColormetricStart { get; }

		float ColormetricStop { get; }

		float ColormetricStep { get; }

		double LastColorTemperature { get; }

		double[] Ri { get; }

		double[] Qi { get; }

		double CIE1951ScotopicV { get; }

		double BS5489_1_2013_SPRatio { get; }

		double LastDeltaUV { get; }

		CFIResult CIE224 { get; }

		CFIResult TM30 { get; }

		double Purity { get; }

		double Ra { get; }

		/// <summary>
		/// Several totals come back through out parameters in one call instead of separate
		/// properties.
		/// </summary>
		void HCLE(out float Total400_700, out float Total400_500, out float Total500_600, out float Total600_700);

		double ColorTemperature { get; }

		double DeltaUV { get; }

		double Irradiance { get; }

		double RadiantIntensity { get; }

		double TLCI2012 { get; }

		string CQSVersion { get; }

		double HCLE_PPID { get; }

		void HCLE_PAR(out float Total400_700, out float Total400_500, out float Total500_600, out float Total600_700);

		void HCLE_PPF(out float Phi400_700, out float Phi400_500, out float Phi500_600, out float Phi600_700);

		void UNECE(out float k1, out float k2, out float kRed, out float kUV);

		/// <summary>
		/// A parameterized member next to the fixed TM30_20 and TM30_15 properties.
		/// </summary>
		CFIResult TM30_xx(TM30Version tm30Version);

		CFIResult TM30_20 { get; }

		CFIResult TM30_15 { get; }
	}

	/// <summary>
	/// Timing contract; ElapsedMilliseconds is a double, so fractional milliseconds can be
	/// returned.
	/// </summary>
	[ComVisible(true)]
	[Guid("8012C399-246F-4DFD-8FC1-911B86753240")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IStopwatch : IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(100)]
		void Start();

		[DispId(110)]
		void Stop();

		[DispId(120)]
		void Restart();

		[DispId(130)]
		double ElapsedMilliseconds { get; }
	}

	/// <summary>
	/// Declares only the common members at DispIds 1 to 5.
	/// </summary>
	[ComVisible(true)]
	[Guid("311C6EE3-11F9-45A7-B447-ABC5231CA922")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IStringTransformer : IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);
	}

	/// <summary>
	/// Repeats the full ISensor member set with the same DispIds and adds GetCurrent at 300.
	/// </summary>
	[ComVisible(true)]
	[Guid("A1AA1DBF-5753-4682-8761-B237E1ACE88D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITFIndustrialDual020mA : ISensor, IDevice, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(195)]
		bool DataAvailable { get; }

		[Obsolete("Use (inverse!) OpenCircuit property")]
		[DispId(180)]
		short SensorConnected { get; }

		[DispId(190)]
		short OpenCircuit { get; }

		/// <summary>
		/// Both values come back through ref parameters in a single call.
		/// </summary>
		[DispId(300)]
		void GetCurrent(ref float Sensor0, ref float Sensor1);
	}

	/// <summary>
	/// Camera contract that does not derive from IDevice, so it has no Connect or Disconnect and
	/// reports its link state through IsConnected at 350.
	/// </summary>
	[ComVisible(true)]
	[Guid("B31CB746-46FC-471E-9292-CC1B338E0292")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITTILMDJ1 : IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(50)]
		string[] GetAvailableIDs();

		[DispId(100)]
		string Id { get; set; }

		[DispId(150)]
		string CalibrationFolder { get; set; }

		[DispId(160)]
		float StrayLightFactor { get; set; }

		[DispId(200)]
		bool ExtensionAvailable { get; }

		[DispId(220)]
		float MarginLeft { get; set; }

		[DispId(221)]
		float MarginTop { get; set; }

		[DispId(222)]
		float MarginRight { get; set; }

		[DispId(223)]
		float MarginBottom { get; set; }

		[DispId(224)]
		void SetMargin(float left, float top, float right, float bottom);

		[DispId(230)]
		float MaskedAreaLeft { get; set; }

		[DispId(231)]
		float MaskedAreaRight { get; set; }

		[DispId(234)]
		void SetMaskedArea(float left, float right);

		[DispId(236)]
		void SetGonioRange(float minH, float maxH, float minV, float maxV);

		[DispId(238)]
		void SetOffsets(float camHOffset, float camVOffset, float hOffset, float vOffset);

		/// <summary>
		/// The positions grid is a two-dimensional float array passed by reference.
		/// </summary>
		[DispId(301)]
		bool Initialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection, float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, ref float[,] positions);

		[DispId(311)]
		bool GetPicture();

		[DispId(321)]
		bool Stitching(out float average, out float hFov, out float vFov, out float lsuf);

		[DispId(331)]
		bool PhotometerCorrection(float minPhotometerValue, float maxPhotometerValue);

		[DispId(341)]
		bool GetLID(ref float[,] lid);

		[DispId(350)]
		bool IsConnected { get; }

		/// <summary>
		/// highdynfactor and multipiccount are optional; a caller that omits them gets 3.0 and 1.
		/// </summary>
		[DispId(400)]
		int CaptureColorHighDyn(string file, double startintegrationtime, double highdynfactor = 3.0, int multipiccount = 1);

		/// <summary>
		/// The Grid members take DispIds 300 to 340, each one below its counterpart at 301 to 341,
		/// and GridInitialize takes the same parameter list as Initialize.
		/// </summary>
		[DispId(300)]
		bool GridInitialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection, float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, ref float[,] positions);

		[DispId(310)]
		bool GridPicture();

		[DispId(320)]
		bool GridFinalize(out float average, out float hFov, out float vFov, out float lsuf);

		[DispId(330)]
		bool GridPhotometerCorrection(float minPhotometerValue, float maxPhotometerValue);

		[DispId(340)]
		bool GridStitching(ref float[,] lid);
	}

	/// <summary>
	/// Carries the full device member set, including ReceiveByte and ReceiveBytes at 180 and 190,
	/// with no extra members.
	/// </summary>
	[ComVisible(true)]
	[Guid("CB70B689-AA9E-4672-908F-51566FAF8A9B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITeleControl : IDevice, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(180)]
		byte ReceiveByte();

		[DispId(190)]
		int ReceiveBytes(ref byte[] buffer, int count = 0);

		[DispId(195)]
		bool DataAvailable { get; }
	}

	/// <summary>
	/// DispIds belong to each interface: here 180 and 190 are ReceiveByte and ReceiveBytes, while
	/// on ISensor, one of its bases, the same numbers are SensorConnected and OpenCircuit. Callers
	/// binding through this interface reach the receive members.
	/// </summary>
	[ComVisible(true)]
	[Guid("178032ED-B8C7-4125-8725-83ACE76FE8D7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ITemperatureSensor : ISensor, IDevice, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(180)]
		byte ReceiveByte();

		[DispId(190)]
		int ReceiveBytes(ref byte[] buffer, int count = 0);

		[DispId(195)]
		bool DataAvailable { get; }

		[DispId(300)]
		double GetTemperature();
	}

	/// <summary>
	/// Adds read/write BaudRate, StepperCount and StepperPosition at DispIds 400 to 420 to the
	/// device member set.
	/// </summary>
	[ComVisible(true)]
	[Guid("FC6EC684-E1ED-4D7D-A197-A140E9095E0B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IThorLabsFW : IDevice, IAOBase
	{
		[DispId(1)]
		ErrCode LastError { get; }

		[DispId(2)]
		void ThrowException(string Message, ErrCode ErrNo);

		[DispId(3)]
		string[] Properties { get; }

		[DispId(4)]
		object GetProperty(string propertyName);

		[DispId(5)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(90)]
		string Model { get; }

		[DispId(92)]
		string SerialNo { get; }

		[DispId(94)]
		string Version { get; }

		[DispId(96)]
		string ProductInfo { get; }

		[DispId(100)]
		void Connect(string uriString);

		[DispId(101)]
		void Disconnect();

		[DispId(102)]
		string DeviceType { get; }

		[DispId(110)]
		Reading GetReading();

		[DispId(112)]
		Reading GetMeasurement();

		[DispId(115)]
		Reading LastReading { get; }

		[DispId(117)]
		void SendCommand(string Command);

		[DispId(120)]
		void Send(string text);

		[DispId(121)]
		string Receive();

		[DispId(130)]
		ConnectionState ConnectState { get; }

		[DispId(150)]
		void SendByte(byte Byte);

		[DispId(160)]
		void SendBytes(ref byte[] Bytes);

		[DispId(180)]
		byte ReceiveByte();

		[DispId(190)]
		int ReceiveBytes(ref byte[] buffer, int count = 0);

		[DispId(195)]
		bool DataAvailable { get; }

		[DispId(400)]
		int BaudRate { get; set; }

		[DispId(410)]
		int StepperCount { get; set; }

		[DispId(420)]
		int StepperPosition { get; set; }
	}

	/// <summary>
	/// Clients pass these numbers, so keep the values fixed when adding or reordering members.
	/// </summary>
	[ComVisible(true)]
	[Guid("52488D48-E697-4566-B770-D7EB83857207")]
	public enum InterpolationMethods
	{
		Linear = 0,
		Lagrange2ndOrder = 1,
		Lagrange3rdOrder = 2,
		Histogram = 3,
		/// <summary>
		/// Ten rather than the next value in sequence; a client that passes 4 gets no named member.
		/// </summary>
		CubicSpline = 10
	}

	/// <summary>
	/// Declaration order differs from numeric order: BeamMaximum is 0 and so is the default of an
	/// uninitialized field, not WithinEachPlane.
	/// </summary>
	[ComVisible(true)]
	[Guid("38E3A8EC-C27A-4BFB-9DDD-27E60D2024CE")]
	public enum MaximumDefinition
	{
		WithinEachPlane = 2,
		BeamMaximum = 0,
		CenterBeamIntensity = 1
	}

	/// <summary>
	/// Backed by short, so values travel as 16-bit integers; 0 is NotDefined and is also the
	/// default.
	/// </summary>
	[ComVisible(true)]
	[Guid("D6F8FD3A-5805-4149-B32B-0776F64D01BA")]
	public enum PlaneSystemId : short
	{
		NotDefined = 0,
		AAlpha = 1,
		BBeta = 2,
		CGamma = 3,
		LV = 4,
		VH = 5,
		XY = 6
	}

	/// <summary>
	/// The numbers equal the Windows service state codes, running from 1 for stopped to 7 for
	/// paused, not the declaration order.
	/// </summary>
	[ComVisible(true)]
	[Guid("74C55F00-2C78-4675-91D4-4E68C972CF09")]
	public enum ServiceControllerStatus
	{
		ContinuePending = 5,
		Paused = 7,
		PausePending = 6,
		Running = 4,
		StartPending = 2,
		Stopped = 1,
		StopPending = 3
	}

	/// <summary>
	/// OnlyNegative is 0 and therefore the default; Never uses -1, so the type must stay signed.
	/// </summary>
	[ComVisible(true)]
	[Guid("2453C6BA-9889-401E-80FB-819B71A129EB")]
	public enum SignDrawing
	{
		Never = -1,
		OnlyNegative = 0,
		Always = 1
	}

	/// <summary>
	/// Backed by byte, so values 0 to 9 fit in one byte.
	/// </summary>
	[ComVisible(true)]
	[Guid("C0E500FC-E163-49EF-B8EC-2BE0AD5EEF3B")]
	public enum TFThermocoupleTypes : byte
	{
		B = 0,
		E = 1,
		J = 2,
		K = 3,
		N = 4,
		R = 5,
		S = 6,
		T = 7,
		G8 = 8,
		G32 = 9
	}
}
