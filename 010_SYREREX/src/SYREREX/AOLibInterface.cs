using System;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
using ZALDEDEX;
using ZALDEDEX.WinForms;
using ZALDEDEX.IO;
using ZALDEDEX.IO.ELVIFEN;

namespace SYREREX
{
    //======   ENUMERATIONS   =========================
    #region GUIDs
    /// <summary>
    /// All GUIDs of all COM objects of the SYREREXLib keep listed. GUIDs are enough for 
    /// avoiding overlaps that may result from the usage of long COM names.
    /// </summary>
    static class GUIDs
    {
        #region COM_notation
        /// <summary>
        /// These GUIDs are written into the COM registration and into clients bound to it. Changing
        /// one breaks existing clients, and no two entries may share a value.
        /// </summary>
        public const string COM_IColorimetry = "838E5928-D104-44AE-817E-F89B70A3D9F2";
        public const string COM_Colorimetry = "ABD379D3-A1DB-4A9D-A910-62C843CCE518";

        public const string COM_ITemperatureSensor = "178032ED-B8C7-4125-8725-83ACE76FE8D7";
        public const string COM_TemperatureSensor = "55210A54-9F9A-43A7-A3A0-75F6AC536016";

        public const string COM_IDeviceControl = "B593CEB8-CE82-4165-944A-402ABF414D23";
        public const string COM_IDeviceControlEvents = "EE927160-3C25-4502-925E-05F96458CA35";
        public const string COM_DeviceControl = "C6482963-7D58-4112-AFE3-6A183647226E";

        public const string COM_IMCUControl = "156C28B0-EC86-418B-AEDD-80BB788892DF";
        public const string COM_IMCUControlEvents = "F13FFD6E-B04E-4D33-B9CB-0BCA37BF17B2";
        public const string COM_MCUControl = "9A8ECB62-9090-43B2-8248-12FC12AD1C46";

        /// <summary>
        /// This is the assembly's identity as a COM type library. It follows the same rule: never
        /// change it once clients are registered.
        /// </summary>
        public const string AssemblyGuid = "361188e4-99eb-4e43-a72f-c89451e756dd";

        public const string COM_IArrayTest = "69EE95EB-FD22-4427-BB99-0F0E94A055E2";
        public const string COM_ArrayTest = "3A15B02D-AD23-47B6-9358-9DAF324AC853";

        public const string COM_ErrCode = "DCF7C26F-AE6D-4DB7-A505-E4AA5ED0C091";

        public const string COM_ILMTAOSystem = "F01C62B4-AE0F-4BBF-BCC2-DFEF5DAB34DF";
        public const string COM_SYREREXSystem = "8BA807B8-7482-4EEB-A818-5A11D665DAB1";
            
        public const string COM_ILogger = "D61BB54B-C368-4FEB-BFF4-6F6A3FD10D00";
        public const string COM_Logger = "25DA290E-CA38-4E87-A1CF-62E38F8202D1";

        public const string COM_IGnuPlot = "A5CE0649-AFEE-4814-B319-308917E29153";
        public const string COM_GnuPlot = "8DC79558-7EC7-43BB-8348-D3C2501A9D63";

        public const string COM_IAOBase = "9CF1AC9A-3684-4AF4-9C97-458E3B83D954";

        public const string COM_Units = "9F367D65-E088-46B9-B1A7-214927D7C51C";
        public const string COM_Exponent = "8DC26E5A-5176-432E-B9DF-82A133AC50F8";
        public const string COM_Sign = "2453C6BA-9889-401E-80FB-819B71A129EB";

        public const string COM_IRange = "2BF925F0-1722-4A41-8D3E-4F86A863B2B3";
        public const string COM_Range = "A767A7B9-F621-47A9-A820-4451328B5E4D";

        public const string COM_ICultureInfo = "9E258B04-D47F-4FDC-B05D-3338B1F8D0B9";
        public const string COM_CultureInfo = "77A6C238-C315-4B8E-9046-B9CA9320B19D";

        public const string COM_ISegmentDisplay = "E03E6130-4FBF-4DF4-B865-DD084658F404";
        public const string COM_SegmentDisplay = "167551B2-D3D2-4F21-B52C-C8B6EEED89B1";

        public const string COM_IAOControlEvents = "3D78DF94-78B1-48E7-9148-D6D6425F1FF5";
        public const string COM_AOControl = "F8688593-4E9C-48AB-BA55-9392AAC0D179";

        public const string COM_IAdapter = "7E50EC2B-135E-46B0-828A-235B225DC2DB";
        public const string COM_Adapter = "D56669FE-F4CB-49D1-91C8-A898084D2498";

        public const string COM_IReading = "6CEB8329-9BAA-45B5-87D1-C78B350A579D";
        public const string COM_Reading = "36DA1B56-AA80-444B-B3B9-BE4F1565C826";

        public const string COM_IValueReading = "796D59D7-82FA-4DD7-824B-836F17671EC1";
        public const string COM_ValueReading = "1A857E4D-6BBC-4586-8804-D4E1951486DA";

        public const string COM_IDevice = "606665A4-C254-4E3D-9C56-B669022D7B0B";
        public const string COM_Device = "BB437BA2-EBA8-4298-B7D1-1FB15ED37137";

        public const string COM_ISerialDevice = "E82E8065-E12C-4CF7-B222-FFC07317D7D3";
        public const string COM_SerialDevice = "271CCADE-3C7B-448D-A992-98A6C611E771";

        public const string COM_ISensor = "483EE1A0-60ED-4F6A-B0A3-99D0BA461710";
        public const string COM_Sensor = "E61CCB9A-C806-44C2-8DB4-B919E4DC32BA";

        public const string COM_IL1009 = "07216D27-0D1B-40E2-BF46-6143640F048C";
        public const string COM_L1009 = "863E58D4-B221-4F1E-9670-4494F679C26E";

        public const string COM_IPwmMux = "3426FA7E-932A-49D5-9C7C-29CD21B8CB2F";
        public const string COM_PwmMux = "2E5D6751-DF8F-47B3-B136-08111AF515B5";

        public const string COM_IPwmMuxReading = "EB4EF424-E02C-4FB7-86B6-8D0F980D5BEA";
        public const string COM_PwmMuxReading = "CA3BFB1D-50E4-437B-877E-949F41C81688";

        public const string COM_IWebControl = "1D6DEAD2-BEAD-48AB-A412-30E863552060";
        public const string COM_IWebControlEvents = "B1BAB10D-6D1E-46B6-A708-6931B6B4DBBC";
        public const string COM_WebControl = "7AAA1232-E3DB-4268-966C-CDB9FBA3CAD6";

        public const string COM_ContentAlignment = "9FD284F5-54B9-4879-8EA9-0587DEC81AEB";

        public const string COM_ColorScheme = "2BA85C67-DCF7-4949-BE8A-058F95FF7A2B";

        public const string COM_IGoniometer = "0B0D7CFA-79B5-4AF8-8B1D-E577EC62B3A7";
        public const string COM_Goniometer = "7293A84C-33CC-4098-8A44-E831909BED3E";

        public const string COM_UpdateMode = "1C6E1472-1956-4A2A-9ACF-E25FB9C6B1D5";

        public const string COM_ISensorControl = "F3526037-0D03-4782-B263-BCC358FA4240";
        public const string COM_ISensorControlEvents = "46906221-0BAD-4273-8B9E-D4A743AB40E4";
        public const string COM_SensorControl = "F29FC554-F8C6-43A1-985D-EB4C0ECCA0A0";

        public const string COM_ITFIndustrialDual020mA = "A1AA1DBF-5753-4682-8761-B237E1ACE88D";
        public const string COM_TFIndustrialDual020mA = "0DCAC265-BBC2-46D1-83A2-ECAB46DA767E";

        public const string COM_TFThermocoupleTypes = "C0E500FC-E163-49EF-B8EC-2BE0AD5EEF3B";

        public const string COM_IS1000Mux = "F57EAE70-A483-4D3A-9EF4-1351EC00CF60";
        public const string COM_S1000Mux = "614AEA60-9EF6-4DC2-8ADC-32927A15F774";

        public const string COM_IS1000MuxReading = "09465AF9-B4DE-47E2-BAA3-492560A878C4";
        public const string COM_S1000MuxReading = "8B5C2DEF-8FBC-447E-AC65-0BB8EF6088C8";

        public const string COM_IRelayCard197730 = "C4856ED5-C35F-454B-AC35-08E712B1179D";
        public const string COM_RelayCard197730 = "DFF4BF3D-B16B-47B8-AEE3-107D7592E14B";

        public const string COM_ServiceControllerStatus = "74C55F00-2C78-4675-91D4-4E68C972CF09";
        public const string COM_IServiceController = "5091C094-260E-44E6-AF77-92A2E3C6BABA";
        public const string COM_ServiceController = "5CCF4F85-DC81-4A30-95BF-1BBBCAD42ECF";

        public const string COM_ConnectionState = "0A562A99-73F0-4259-BDCB-E4FFF70EEDEA";

        public const string COM_ITTILMDJ1 = "B31CB746-46FC-471E-9292-CC1B338E0292";
        public const string COM_TTILMDJ1 = "A8435716-0657-4B99-9402-7078EDCC2C50";

        public const string COM_IThorLabsFW = "FC6EC684-E1ED-4D7D-A197-A140E9095E0B";
        public const string COM_ThorLabsFW = "F965E27D-FB35-4201-826F-A94DF789A48A";

        public const string COM_IMarCator1075R = "BDF537C0-EEFB-4425-9FE7-25DE80313684";
        public const string COM_MarCator1075R = "1568E410-D0FA-471D-80BE-C53841ABCD01";

        public const string COM_IPwmSwitch = "EC01DB62-7226-4D77-931A-3A17D509386A";
        public const string COM_PwmSwitch = "14E2D858-991D-43DE-B53B-2640595F35BD";

        public const string COM_IStringTransformer = "311C6EE3-11F9-45A7-B447-ABC5231CA922";
        public const string COM_StringTransformer = "BC048415-44AB-468D-A1CD-B6773E46BC08";

        public const string COM_IDataTable = "14DD60C8-4464-4BEB-9216-236E231EA71A";
        public const string COM_DataTable = "1E8DBF0C-595D-48A5-B4D7-E1D10D49FEA1";

        public const string COM_II1000SD = "44418569-0B64-43CC-865E-B830C2DB8B44";
        public const string COM_I1000SD = "E2992121-EE74-4281-858C-1C9990B19C5E";

        #region TeleControl
        /// <summary>
        /// A COM class and its interface each need their own GUID, so every class here comes as a
        /// pair with an I-prefixed entry.
        /// </summary>
        public const string COM_ITeleControl = "CB70B689-AA9E-4672-908F-51566FAF8A9B";
        public const string COM_TeleControl = "5AF49B9D-FAA9-45C2-A630-6D67B1414D85";

        #endregion

        public const string COM_IGenericDevice = "01CF879E-8AF7-486C-A444-24C98CD2D3F6";
        public const string COM_GenericDevice = "451A47A0-BDC1-4DA8-A694-F79C70DC7166";

        public const string COM_IWFCDevice = "80D427AA-DA19-4C26-9604-0410C00EBBBC";
        public const string COM_IWFCDevice_Events = "814E37A2-E955-4C34-A597-0AB8C801F198";
        public const string COM_WFCDevice = "F392A88E-7C22-424F-8595-FDB7A34438EC";

        public const string COM_IAGGAC = "525C4036-14AA-4823-A102-E0A6B6688F6A";
        public const string COM_AGGAC = "8F447F1C-8ECF-42CE-BC3A-A0AE8644D213";

        public const string COM_TM30Versions = "B1C94680-3AD5-4AF9-9959-90A6AF651296";

        public const string COM_IResponse = "BBB9B1B7-2092-4262-808E-7BBEF78DC503";
        public const string COM_Response = "27E03E29-76C9-4E26-963A-6CFCD5A35022";

        public const string COM_AngularEncoder = "128BA8D8-3426-4AC8-8E2F-A144A48D4D3C";

        public const string COM_PlaneSystemId = "D6F8FD3A-5805-4149-B32B-0776F64D01BA";

        public const string COM_DirectRatioComputations = "5E3C16E0-236D-4B5E-81E5-07AFD4269D38";

        public const string COM_ColorimetricObserver = "C139A57D-9F70-4304-9B89-8C74166A07FD";

        public const string COM_InterpolationMethods = "52488D48-E697-4566-B770-D7EB83857207";

        public const string COM_CalculationMethods = "B1538AD5-4582-407D-BD31-703226FCF7B6";

        public const string COM_IPlaneSystem = "A04E70EB-CF6F-4B8F-8D00-B956FFDBBF7F";
        public const string COM_PlaneSystem = "E981D1C6-2995-41D6-B384-C786320D3E5F";

        public const string COM_IIntensityDistribution = "54BF68B8-67D0-4CE8-9802-98A15F20C2EF";
        public const string COM_IntensityDistribution = "3A939A19-77D4-46FB-8A77-8774AFA64D0F";

        public const string COM_IAngleList = "D71C6D96-56D0-4C2E-937D-0569EC04EAA0";
        public const string COM_AngleList = "08B080B1-D025-4502-BCEC-D6EE7B312E35";

        public const string COM_ICircularAngleList = "1713B340-CB59-4D87-B6A6-6277EC640160";
        public const string COM_CircularAngleList = "D79C5954-3CFC-48DC-98A9-0DCD12756508";

        public const string COM_ICIEXYZVector = "BDD0366C-67D9-464C-A594-A0D0DFF3A02B";
        public const string COM_CIEXYZVector = "ED488354-5DA8-44C5-B92B-8E7EA3E136AB";

        public const string COM_ICFIResult = "9C4AC33A-7031-48B6-B197-236435FBD694";
        public const string COM_CFIResult = "61CEF783-142D-4EEC-B32B-6E16541E0192";

        public const string COM_ISpectralEvaluation = "756ABBAD-8716-4BC4-8CEB-D348A81888BF";
        public const string COM_SpectralEvaluation = "82CA34FF-B399-419F-ADCD-1481116BAED5";

        public const string COM_MaximumDefinition = "38E3A8EC-C27A-4BFB-9DDD-27E60D2024CE";

        public const string COM_FlipTypes = "49F08793-F7B4-492A-9EE3-7A193437D628";

        public const string COM_IULong64 = "B1285CD1-F85A-4590-8B3F-A7C11A48C428";
        public const string COM_ULong64 = "696FD230-012A-4F3A-BA56-976B3154C5D9";

        public const string COM_IStopwatch = "8012C399-246F-4DFD-8FC1-911B86753240";
        public const string COM_Stopwatch = "384AE751-0A50-4D13-83C5-2984B930E67A";

        public const string COM_HorizontalAlignment = "F4EF58CD-BE32-4F60-9949-A83544219CA9";

        public const string COM_IBlinkCycle = "80E71F4F-1037-487E-8ED0-FBC863091FE7"; 
        public const string COM_BlinkCycle = "883E74AA-A6A3-4939-974A-20EE5FF36275"; 

        public const string COM_IBlinkSignal = "63B51C7A-DC21-4B6B-9987-34C0323F64C3"; 
        public const string COM_BlinkSignal = "74467A9C-D1E9-4CDE-950E-D4A45764F185";


        #endregion

    }
    #endregion

    //******************* ENUMERATIONS  ***********************

    #region AngularEncoder
    /// <summary>
    /// The angular encoder types that can be selected.
    /// </summary>
    [Guid(GUIDs.COM_AngularEncoder), ComVisible(true)]
    public enum AngularEncoder : short
    {
        /// <summary>
        /// These values are sent across COM as shorts and may be stored by clients. They are sparse
        /// on purpose, so never renumber them; add new members at unused values.
        /// </summary>
        A13p360m0 = 5,
        A16pm180 = 10,
        A17p360m0 = 30,
        A17pm180 = 40,
        A17pm288 = 50,
        A18pm288 = 60,
        A20pm223 = 70,
    }
    #endregion

    #region ColorScheme
    /// <summary>
    /// A color scheme which can be used for backgrounds and the user control.
    /// </summary>
    [Guid(GUIDs.COM_ColorScheme), ComVisible(true)]
    public enum ColorScheme 
    {
        /// <summary>
        /// Don't show any coloured background 
        /// </summary>
        None=-1,
        /// <summary>
        /// The values mirror ZALDEDEX.WinForms.ColorScheme so the two enums can be converted by
        /// casting. Keep both lists equal.
        /// </summary>
        Red=0,
        Green=1,
        Amber=2,
        Grey=3 
    };
    #endregion
    
    #region CalculationMethods
    /// <summary>
    /// Definition of which basis to be used in the calculation of cie values.
    /// </summary>
    [Guid(GUIDs.COM_CalculationMethods), ComVisible(true)]
    public enum CalculationMethods
    {
        /// <summary>
        /// The standard 1nm observer visual sensitivity function.
        /// </summary>
        Use1nmValues,
        /// <summary>
        /// The standard 5nm observer visual sensitivity function
        /// </summary>
        Use5nmValues,
        /// <summary>
        /// Interpolation of the 1nm values is in discrete space.
        /// </summary>
        InterpolateColorMatchingFunction1nmValues,
        /// <summary>
        /// Interpolation of the 5nm values is in discrete space.
        /// </summary>
        InterpolateColorMatchingFunction5nmValues,
    }
    #endregion
    
    #region ColorimetricObserver
    /// <summary>
    /// Definition of the observer to be used in cie calculations.
    /// </summary>
    [Guid(GUIDs.COM_ColorimetricObserver), ComVisible(true)]
    public enum ColorimetricObserver
    {
        CIE1931,
        CIE1964,
    }
    #endregion

    #region ConnectionState
    /// <summary>
    /// The state of a connection.
    /// </summary>
    [Guid(GUIDs.COM_ConnectionState), ComVisible(true)]
    public enum ConnectionState : short
    {
        /// <summary>
        /// The values run 0 to 3 in declaration order, with Disconnected as the default of 0.
        /// Reordering the members changes what clients receive.
        /// </summary>
        Disconnected,
        Disconnecting,
        Connecting,
        Connected,
    }
    #endregion
    
    #region DirectRatioComputations
    /// <summary>
    /// Definition of the method to be used for the calculation of the direct ratio.
    /// </summary>
    [Guid(GUIDs.COM_DirectRatioComputations), ComVisible(true)]
    public enum DirectRatioComputations
    {
        LiTG3_5_ZoneMultiplicator,
        DINEN13032_2
    }
    #endregion
    
    #region ErrCode
    /// <summary>
    /// An error code which is generated by the hardware controller in use. Error bits are listening by 
    /// diving the error number by 256.
    /// </summary>
    [Flags]
    [Guid(GUIDs.COM_ErrCode), ComVisible(true)]
    public enum ErrCode : short
    {
        /// <summary>
        /// No Error has been encountered
        /// </summary>
        NoError=0,
        /// <summary>
        /// Bits 6 to 14 each mark a category. Bit 5 is part of CategoryMask but has no named member
        /// of its own.
        /// </summary>
        FileIO = 1 << 6,
        Arg = 1 << 7,
        DeviceIO = 1 << 8,
        NA9 = 1 << 9,
        NA10 = 1 << 10,
        NA11 = 1 << 11,
        NA12 = 1 << 12,
        NA13 = 1 << 13,
        NA14 = 1 << 14,
        /// <summary>
        /// CategoryMask covers bits 5 to 14: 32768 - 32 = 32736 (0x7FE0). The low five bits (0 to
        /// 31) hold the error within its category.
        /// </summary>
        CategoryMask=(1 << 5)|FileIO|Arg|DeviceIO|NA9|NA10|NA11|NA12|NA13|NA14,
        //category 0 (communication)
        Timeout=1,
        Socket=2,
        //category 1 (device)
        DeviceTimeout=Timeout|DeviceIO,
        DeviceSocket=Socket|DeviceIO
    };
    #endregion

    #region Exponent
    /// <summary>
    /// There are two basic ways to signal an exponent: using sub/super letters or using exponent letters
    /// </summary>
    [Guid(GUIDs.COM_Exponent), ComVisible(true)]
    public enum Exponent
    {
        None,
        /// <summary>
        /// Shows only the first letter with a small exponent added to the right.
        /// </summary>
        OneDigit,
        /// <summary>
        /// Shows one digit with exponent and a '-' sign if the exponent is negativ.
        /// </summary>
        OneDigitWithSign=17,
        /// <summary>
        /// The whole string is shown with exponent.
        /// </summary>
        TwoDigits=2,
        TwoDigitsWithSign=18
    };
    #endregion

    #region FlipTypes
    /// <summary>
    /// An enumeration to collect flip types.
    /// </summary>
    [Guid(GUIDs.COM_FlipTypes), ComVisible(true)]
    public enum FlipTypes
    {
        /// <summary>
        /// Flip = C0 & C180
        /// </summary>
        C0_C180,
        /// <summary>
        /// Flip = C90 & C270
        /// </summary>
        C90_C270,
        /// <summary>
        /// Flip = Top-Down
        /// </summary>
        UpDown,
    }
    #endregion

    #region HorizontalAlignment
    /// <summary>
    /// Sometimes it is necessary to know the exactly minimum of the base area. This enumeration
    /// provides the description where the intersection of the vertical symmetry line and the
    /// base line is located.
    /// </summary>
    [Guid(GUIDs.COM_HorizontalAlignment), ComVisible(true)]
    public enum HorizontalAlignment 
    { 
        /// <summary>
        /// The values are Left 0, Center 1 and Right 2 whatever the declaration order, so the
        /// default of 0 is Left.
        /// </summary>
        Center=1, 
        Left=0, 
        Right=2 
    };
    #endregion
}
