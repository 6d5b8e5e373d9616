/*
 * Holds the fixed COM identities of the library's interfaces, classes and enum, and the error
 * codes that ThrowException records.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRALIO {
	/// <summary>
	/// Each constant feeds a Guid attribute, and COM clients find a type by that value, so changing
	/// one breaks every client bound to the old value.
	/// </summary>
	internal static class GUIDs {
		public const string AssemblyGuid = "2D78AA27-86CA-4A88-90C5-1532C930A2C3";

		public const string COMC_AOSystem = "326CFFD1-A6DB-4821-A63B-F26C78B0FDB0";
		public const string COMC_AOVersion = "5CBAFFB5-CF8E-4B20-ACC2-DFEE5656A94D";

		public const string COMC_Colorimetry = "BD85AC1E-3A5B-4946-99C5-7A27575ADBE1";
		public const string COMC_IO = "6496A807-0EC3-49CA-AAA0-888E692CA720";

		public const string COMC_TransferData = "24D4886D-27AE-4641-AC2A-A9137D161D84";
		public const string COMC_TransferString = "08FE11B5-310A-4693-9579-F9FF27AE34DD";

		public const string COMC_Adapter = "443D75AA-0B9C-4D85-9DCF-4CCB9EE25533";
		public const string COMC_SerialAdapter = "1CE0419A-F7A3-494A-ADBF-C4245F03193E";

		public const string COMC_TF = "3B34EFB4-E703-4696-AAA6-D9FEB024C12B";

		public const string COMC_Device = "3B87DBFD-36F3-45CF-A014-E5B6BCD162B8";
		public const string COMC_Sensor = "BFF7DF76-F624-48C3-AB0B-B01DF263EAEB";
		public const string COMC_TemperatureSensor = "036214CD-7BDC-45C5-A19B-874308006AC7";
		public const string COMC_WylerReading = "038C524F-8C5D-408C-919B-9DB11E85FE84";
		public const string COMC_WylerSCS044 = "539F4A13-AFF6-45E4-9D4C-5A1FD74F94CF";

		public const string COMC_TFPTC = "20EA4CE8-C8E7-49AF-A255-A5AB027627D0";
		public const string COMC_TFThermocouple = "A6865313-C30A-472C-9C78-EFCCB43DC2F4";

		public const string COMC_Logger = "EA96E3B9-F0A7-43C6-94E4-4F6ABAD47B86";
		public const string COMC_WindowsServiceController = "E90CCFF0-759A-45B4-A213-06FC4BC4E903";

		public const string COMC_BitmapTest = "701146F7-E281-4986-A6F0-AF3E1514B4CE";

		public const string COMC_GnuPlot = "B8F264CC-617F-4AB6-AA9F-AD37CC8068A7";
		public const string COMC_InteropArrayList = "CD4B0ED3-9212-433D-99D4-F11EF3E793AC";
		public const string COMI_MyCollectionInterface= "0490E147-F2D2-4909-A4B8-3533D2F264D0";
		public const string COMC_MyObject = "2DEECB1A-6841-412A-AA7D-A08426251948";

		public const string COMI_SYREREX = "22A757E3-E05C-412B-8D94-4E08EF5540AE";
		public const string COMI_SYREREXEvents = "E8506E04-801E-4764-A91A-94BA1D9C0A80";
		public const string COMC_SYREREX = "537FC828-5498-4FAE-BE0C-91988353FBFA";

		public const string COME_ErrCode = "771BD194-B340-4EC6-BFBE-7944EB17E7B3";

		public const string COMC_Base = "7A0BA95D-CA48-4A3D-B5D7-D8C9541D1E81";

		public const string COMI_AOObject = "632F6E0E-F4FC-4BA3-8D2E-CD7CFB97E2CA";
		public const string COMI_AOObjectEvents = "50B517E1-11B9-4550-81EC-27B5B005BB70";
	}

	[ComVisible(true)]
	[Guid(GUIDs.COME_ErrCode)]
	public enum ErrCode : short {
		/// <summary>
		/// Each named code is a distinct single bit, from 64 up to 16384.
		/// </summary>
		NoError = 0,
		/// <summary>
		/// GnuPlot records this when writing its plot file fails.
		/// </summary>
		FileIO = 1 << 6, // 64
		/// <summary>
		/// GnuPlot records this when starting the plotting program fails.
		/// </summary>
		Arg = 1 << 7, // 128
		NA8 = 1 << 8, // 256
			 NA9 = 1 << 9, // 512,
		NA10 = 1 << 10, // 1024
			 NA11 = 1 << 11, // 2048
			 NA12 = 1 << 12, // 4096
			 NA13 = 1 << 13, // 8192
			 NA14 = 1 << 14, // 16384

		/// <summary>
		/// 32736 is the sum of bits 5 to 14 (32 through 16384), so ANDing a value with it keeps
		/// every named code and clears bits 0 to 4 and bit 15.
		/// </summary>
		CategoryMask = 32736
	}
}
