/*
 * Declares the late-bound COM contract through which managed code drives a camera and
 * image-analysis server. It covers opening and closing the server, capture with exposure, filter,
 * trigger and smear settings, image and region lists, statistics, coordinate systems, a parameter
 * dialog and lens control. Every method returns an int and passes any other result back through
 * ref parameters, so each call has the same shape: fill the ref variables, call, check the int,
 * then read the ref variables. Calls are routed by DispId through IDispatch, not by declaration
 * order. Getters and setters for the same setting appear as adjacent pairs that use matching value
 * types.
 */
namespace lmk4Lib {
    /// <summary>
    /// ComImport means no managed code implements this interface; instances come from the COM
    /// runtime, for example by casting a server object created through COM. InterfaceIsIDispatch
    /// makes each call go through IDispatch::Invoke with the member's DispId, with arguments packed
    /// as variants, so reordering declarations changes nothing but editing a DispId changes which
    /// server entry is called. TypeIdentifier lets the runtime treat this declaration as equivalent
    /// to other declarations with the same identity. For that reason the GUID, the
    /// namespace-qualified name and the members must be kept as they are.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("6CDCB305-A3A8-4AB0-8E0F-C7A6DE8510DF")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ILMKAxServer {
        
        /// <summary>
        /// Takes no arguments, and the int it returns is its only result. PreserveSig on every
        /// member hands the server's int straight to the caller, so checking it is the caller's
        /// job; what each value means is defined by the server, not here. DispId 1, not the
        /// method's position, is what links it to the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int iOpen();
        
        /// <summary>
        /// p__iQuestion is passed to the server by value, and nothing comes back except the int.
        /// This interface does not define which values are accepted; the server does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        int iClose([System.Runtime.InteropServices.InAttribute()] int p__iQuestion);
        
        /// <summary>
        /// Has no ref parameter, so whatever it reports can arrive only in the returned int. That
        /// is the same channel every other method here uses for its status value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        int iIsOpen();
        
        /// <summary>
        /// All five doubles are ref, with In and Out, so C# requires each to be assigned before the
        /// call, and the assigned value is also sent to the server. Declare five locals, for
        /// example all 0.0, pass them, and read them after checking the int. The order is current,
        /// previous, next, minimum, maximum. Because all five have the same type, swapping two
        /// positions compiles and silently swaps the values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int iGetIntegrationTime(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drCurrentTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drPreviousTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drNextTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMinTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMaxTime);
        
        /// <summary>
        /// The requested time goes in by value, and the time the server applied comes back in
        /// p__drRealizedTime. A caller that asks for 10.0 has to read the realized value rather
        /// than assume 10.0 was applied. Only the second argument is written back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int iSetIntegrationTime(
                    [System.Runtime.InteropServices.InAttribute()] 
                    double p__dWishedTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drRealizedTime);
        
        /// <summary>
        /// Takes no arguments and has no output parameter, so no scanned time is returned by this
        /// call. Integration times are exposed separately, through iGetIntegrationTime's ref
        /// doubles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        int iAutoScanTime();
        
        /// <summary>
        /// Returns only the int and hands back no image data. Pixel values in this interface are
        /// reached only through methods that address images by index, such as iImageGetSize and
        /// iImageGetDumpToMemory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        int iGrab();
        
        /// <summary>
        /// Twelve outputs, mixing ints, BStr strings and doubles, all ref with In and Out, so each
        /// must be assigned before the call. Here p__drMaxTime comes before p__drMintTime, the
        /// reverse of iGetIntegrationTime, where the minimum precedes the maximum. The two filter
        /// strings are marshaled as BSTR: a null string goes in as a null BSTR, and the server's
        /// string replaces the variable's content. p__ulpPicCount is a plain int here, despite its
        /// prefix.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        int iCaptureGetLastInfo(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSuccess, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irAlgorithm, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrGreyFilter, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrColorFilter, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__ulpPicCount, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMaxTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMintTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drOverflow, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMaxLoad, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drCaptureTime, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSmear, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drFrequency);
        
        /// <summary>
        /// Returns the current filter twice: as an int in p__irCurrentFilter and as BStr text in
        /// p__srCurrentFilter. The int has the type iSetFilterWheel takes; the string is a separate
        /// output, and this code does not derive either one from the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        int iGetFilterWheel(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irCurrentFilter, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__srCurrentFilter);
        
        /// <summary>
        /// Takes only an int, and there is no overload that takes a name. A filter known only by
        /// the string from iGetFilterWheel must be mapped to its int before it can be set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        int iSetFilterWheel([System.Runtime.InteropServices.InAttribute()] int p__iCurrentFilter);
        
        /// <summary>
        /// Returns the image count in p__irNumber. Other members address images by an index
        /// (p__iNumber, p__iImage, p__iIndex, p__iImageIndex), and this count is the bound to loop
        /// to. This interface does not say whether those indexes start at 0 or 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int iGetNumberImages(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irNumber);
        
        /// <summary>
        /// Passes the image index and the file name by value; nothing is written back. The file
        /// name is marshaled as a BSTR, so a null string reaches the server as a null BSTR, not as
        /// an empty one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        int iSaveImage(
                    [System.Runtime.InteropServices.InAttribute()] int p__iNumber, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qFileName);
        
        /// <summary>
        /// Has exactly the same signature as iSaveImage and differs only by DispId, 18 against 16.
        /// Exchanging the two DispIds would therefore turn a load into a save with no compile
        /// error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        int iLoadImage(
                    [System.Runtime.InteropServices.InAttribute()] int p__iNumber, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qFileName);
        
        /// <summary>
        /// p__iList selects a region list, and p__irSize returns its length. iDeleteRegion,
        /// iGetPropertiesRegion, iGetRegionName and iGetIndexOfRegion all take the same p__iList
        /// value as their first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        int iGetRegionListSize(
                    [System.Runtime.InteropServices.InAttribute()] int p__iList, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSize);
        
        /// <summary>
        /// Identifies a region by the pair p__iList and p__iIndex. Whether later indexes in the
        /// same list shift after a delete is decided by the server, not here. A loop that deletes
        /// several entries is therefore safest when it re-reads iGetRegionListSize instead of using
        /// a count read earlier.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        int iDeleteRegion(
                    [System.Runtime.InteropServices.InAttribute()] int p__iList, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iIndex);
        
        /// <summary>
        /// Uses the same list and index pair as iDeleteRegion, and returns a type, a point count
        /// and the X and Y coordinates. The coordinates come back as System.Array, whose element
        /// type and bounds the server sets. Callers read them through the Array API or by casting.
        /// p__irPoints and the array lengths are separate outputs, and nothing here forces them to
        /// agree.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        int iGetPropertiesRegion(
                    [System.Runtime.InteropServices.InAttribute()] int p__iList, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iIndex, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irType, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irPoints, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slY);
        
        /// <summary>
        /// Maps a list and index pair to a name, returned as a BSTR. It is the reverse of
        /// iGetIndexOfRegion, which maps a list and name pair to an index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        int iGetRegionName(
                    [System.Runtime.InteropServices.InAttribute()] int p__iList, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iIndex, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrName);
        
        /// <summary>
        /// p__iStatistic picks a statistic, and p__irSize returns its size. That size is the count
        /// to loop over with p__iObject in iGetStatisticObject.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        int iGetStatisticSize(
                    [System.Runtime.InteropServices.InAttribute()] int p__iStatistic, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSize);
        
        /// <summary>
        /// p__iImage and p__iRegion are ref, with In and Out, even though their prefix has no r.
        /// The values assigned before the call are sent to the server and then overwritten by its
        /// results. Those results form the same image and region pair that iHaveStatistic and
        /// iCreateStatistic take by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        int iGetStatisticObject(
                    [System.Runtime.InteropServices.InAttribute()] int p__iStatistic, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iObject, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iRegion);
        
        /// <summary>
        /// p__iObject is passed by value. The count comes back in p__irNumber, and two System.Array
        /// outputs come back side by side in p__slrX and p__slrValues. The server sets their
        /// element type and length, so bound loops by the arrays themselves as well as by the
        /// count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        int iGetGreyHistogramValues(
                    [System.Runtime.InteropServices.InAttribute()] int p__iObject, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irNumber, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrValues);
        
        /// <summary>
        /// Same shape as iGetGreyHistogramValues, with a third array, p__slrY, between the X and
        /// value arrays. All three are typed System.Array, so passing them in the wrong order still
        /// compiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        int iGetGreyProjectionValues(
                    [System.Runtime.InteropServices.InAttribute()] int p__iObject, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irNumber, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrY, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrValues);
        
        /// <summary>
        /// Looks up by image and region passed by value, and returns three ints: a presence value,
        /// a type and an index. p__irIndex has the shape of the p__iObject and p__iStatistic
        /// arguments used by the statistic getters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        int iHaveStatistic(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iRegion, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irHave, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irType, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irIndex);
        
        /// <summary>
        /// Type, image, region and parameter count go in by value, and the parameter list goes as a
        /// ref System.Array. The count and the array are separate arguments, and nothing in this
        /// declaration ties them together: three parameters mean p__iNumberParam = 3 and a
        /// three-element array, both supplied by the caller. Because the array is In and Out, the
        /// server may replace it, so read it again after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        int iCreateStatistic(
                    [System.Runtime.InteropServices.InAttribute()] int p__iTyp, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iRegion, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iNumberParam, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrParamList);
        
        /// <summary>
        /// Mirrors iCreateStatistic: p__iTyp is the same first argument, but the target is named by
        /// p__iObject, and the count and list come back instead of going in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        int iGetStatisticParameter(
                    [System.Runtime.InteropServices.InAttribute()] int p__iTyp, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iObject, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irNumberParam, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__slrParamList);
        
        /// <summary>
        /// Takes a single path string by value. iSetNewCamera2 is the other way to choose a camera;
        /// it takes a camera name and a lens name as two strings. iGetCameraLensPath returns a path
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        int iSetNewCamera([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qPathToLens);
        
        /// <summary>
        /// Passes only the path, by value, and nothing comes back except the int. Its shape matches
        /// iLoadProtokoll, and the two differ only in DispId, 45 against 46.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        int iSaveProtokoll([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qPathName);
        
        /// <summary>
        /// Same signature as iSaveProtokoll. Keep the DispIds of the two apart, since the compiler
        /// cannot tell the methods apart by their arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        int iLoadProtokoll([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qPathName);
        
        /// <summary>
        /// The path string is passed unchanged as a BSTR and is resolved by the server, not by this
        /// interface. This is a separate entry point from iLoadProtokoll, although both take one
        /// path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        int iImportHDF5Protocol([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qPathName);
        
        /// <summary>
        /// p__iShowStatus is an int code sent by value. This interface does not list which values
        /// are accepted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        int iShow([System.Runtime.InteropServices.InAttribute()] int p__iShowStatus);
        
        /// <summary>
        /// Returns text through a BStr ref parameter. It is the only member here that yields a
        /// free-form message besides the int each method returns. C# requires the string variable
        /// to be assigned before the call; null is sent as a null BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(55)]
        int iGetErrorInformation([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__rErrorInformation);
        
        /// <summary>
        /// A generic name-to-value lookup. The name goes in by value, and the value always comes
        /// back as a string, even when it holds a number. A numeric result such as "12.5" must be
        /// parsed by the caller before use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(56)]
        int iGetCameraParameter(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qParameterName, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrParameterValue);
        
        /// <summary>
        /// Looks up a name within p__iList and returns the index in p__irIndex. That index has the
        /// form expected as p__iIndex by iDeleteRegion, iGetPropertiesRegion and iGetRegionName for
        /// the same list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        int iGetIndexOfRegion(
                    [System.Runtime.InteropServices.InAttribute()] int p__iList, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qName, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irIndex);
        
        /// <summary>
        /// Takes an operation code string and three image indexes: two sources and one destination,
        /// all by value. The operands are positional, p__iSrcImage1 before p__iSrcImage2. Swapping
        /// them changes the result of any code whose outcome depends on operand order, yet both are
        /// ints, so the compiler cannot catch the swap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        int imageArithmeticII(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qCode, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iSrcImage1, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iSrcImage2, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iDstImage);
        
        /// <summary>
        /// Takes one source image plus a string operand instead of a second image. p__qParameter is
        /// text, so a numeric operand travels in its string form, for example "2.5".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(62)]
        int imageArithmeticIP1(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qCode, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iSrcImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qParameter, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iDstImage);
        
        /// <summary>
        /// Returns line and column bounds as first and last pairs, plus p__irDimensions. If the
        /// bounds are inclusive, the width is last minus first plus one: columns 0 to 639 give 640.
        /// These four values come back in the same order that iImageGetDumpToMemory takes them in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(69)]
        int iImageGetSize(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irFirstLine, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irLastLine, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irFirstColumn, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irLastColumn, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irDimensions);
        
        /// <summary>
        /// Takes an image index and a window of lines and columns by value, in the order
        /// iImageGetSize returns them, so the values from that call can be passed straight through.
        /// p__rDump comes back as a System.Array whose rank and element type the server sets; read
        /// its lengths from the array, not from the window arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        int iImageGetDumpToMemory(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iFirstLine, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iLastLine, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iFirstColumn, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iLastColumn, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__rDump);
        
        /// <summary>
        /// Returns five BStr outputs. All are strings, even ones whose names suggest numbers, such
        /// as p__qrCameraNumber and p__qrLensNumber. Each variable must be assigned before the
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(74)]
        int iGetProgramInfo(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrProgramType, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrProgramVersion, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrCameraType, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrCameraNumber, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrLensNumber);
        
        /// <summary>
        /// The maximum time comes before the minimum time here, the reverse of
        /// iGetIntegrationTime's minimum-then-maximum order. Both are doubles, so swapping them
        /// compiles silently. p__dFactor and p__iPicCount follow, and every argument is passed by
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(76)]
        int iColorHighDynPic2(
                    [System.Runtime.InteropServices.InAttribute()] double p__dMaxTime, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dMinTime, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dFactor, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iPicCount);
        
        /// <summary>
        /// Takes one exposure time by value and returns only the int. iMultiPic2 has the same first
        /// argument and adds a picture count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(77)]
        int iSinglePic2([System.Runtime.InteropServices.InAttribute()] double p__dExposureTime);
        
        /// <summary>
        /// p__dExposureTime matches iSinglePic2, and p__iCountPic adds the number of pictures.
        /// Nothing but the int comes back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(78)]
        int iMultiPic2(
                    [System.Runtime.InteropServices.InAttribute()] double p__dExposureTime, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iCountPic);
        
        /// <summary>
        /// Takes the name of a parameter set as a BSTR, by value. Any capture settings it changes
        /// are not returned by this call and have to be read back through their own getters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(79)]
        int iLoadCaptureParameterSet([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qParameterSet);
        
        /// <summary>
        /// Sends one int by value. The matching getter is iGetSmear; iCaptureGetLastInfo also
        /// reports a smear value, p__irSmear, of the same type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(80)]
        int iSetSmear([System.Runtime.InteropServices.InAttribute()] int p__iSmear);
        
        /// <summary>
        /// Returns the int in p__irSmear, which has the type iSetSmear takes, so the value read can
        /// be passed back unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(81)]
        int iGetSmear(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSmear);
        
        /// <summary>
        /// Sends a double by value. iGetModulationFrequency returns a double, and
        /// iCaptureGetLastInfo reports a p__drFrequency double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(82)]
        int iSetModulationFrequency([System.Runtime.InteropServices.InAttribute()] double p__dModFrequency);
        
        /// <summary>
        /// Returns the double through p__drModFrequency, which must be assigned first because it is
        /// ref.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(83)]
        int iGetModulationFrequency(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drModFrequency);
        
        /// <summary>
        /// Sends an int by value. This is a separate member from iAutoScanTime, which takes no
        /// arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(84)]
        int iSetAutoscan([System.Runtime.InteropServices.InAttribute()] int p__iAutoscan);
        
        /// <summary>
        /// Returns the int set by the iSetAutoscan counterpart's type, through the ref
        /// p__irAutoscan.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(85)]
        int iGetAutoscan(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irAutoscan);
        
        /// <summary>
        /// Sends an int by value; the matching getter is iGetScatteredLight.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(86)]
        int iSetScatteredLight([System.Runtime.InteropServices.InAttribute()] int p__iScatteredLight);
        
        /// <summary>
        /// Returns the int in p__irScatteredLight.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(87)]
        int iGetScatteredLight(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irScatteredLight);
        
        /// <summary>
        /// Sends the mode and a timeout together in one call, so changing just one of them still
        /// requires passing the other. Read both with iGetTriggerMode first, then send them back
        /// with the one change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(88)]
        int iSetTriggerMode(
                    [System.Runtime.InteropServices.InAttribute()] int p__iTriggerMode, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dTimeout);
        
        /// <summary>
        /// Returns the mode and the timeout in the order iSetTriggerMode takes them, so both values
        /// can be passed straight back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(89)]
        int iGetTriggerMode(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irTriggerMode, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drTimeout);
        
        /// <summary>
        /// Takes a camera name and a lens name as two BStr strings by value. Both are strings, so
        /// exchanging them compiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(103)]
        int iSetNewCamera2(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qNameCamera, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qNameLens);
        
        /// <summary>
        /// Reads the name of the image at p__iImageIndex into a BSTR. iSetImageName writes a name
        /// for an index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(113)]
        int iGetImageName(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImageIndex, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qsImageName);
        
        /// <summary>
        /// p__iColorImage is an int passed by value, and the name is a BSTR. The new image's index
        /// comes back in p__irIndex. Use that returned index rather than assuming it equals the
        /// count from iGetNumberImages.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(115)]
        int iImageCreate(
                    [System.Runtime.InteropServices.InAttribute()] int p__iColorImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qImageName, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irIndex);
        
        /// <summary>
        /// Removes the image at p__iIndex. Whether other image indexes shift afterwards is up to
        /// the server, so counts and indexes held by the caller may need to be read again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(116)]
        int iImageDelete([System.Runtime.InteropServices.InAttribute()] int p__iIndex);
        
        /// <summary>
        /// Takes an index and a new name by value. Its index parameter plays the same role as
        /// p__iImageIndex in iGetImageName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(118)]
        int iSetImageName(
                    [System.Runtime.InteropServices.InAttribute()] int p__iIndex, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qName);
        
        /// <summary>
        /// All three parameters are ref with In and Out, including p__dFactor despite its lack of
        /// an r. Each must be assigned before the call, and all three are overwritten by the
        /// server's values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(119)]
        int iGetConvertingUnits(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qName, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qUnit, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__dFactor);
        
        /// <summary>
        /// Takes the same three values as iGetConvertingUnits returns, in the same order: name,
        /// unit, factor. A read-modify-write can therefore pass them straight back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(120)]
        int iSetConvertingUnits(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qName, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qUnit, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dFactor);
        
        /// <summary>
        /// Returns the factor in p__dFactor, which is ref even though its prefix lacks r.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        int iGetRecalibrationFactor(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__dFactor);
        
        /// <summary>
        /// Sends a double by value; iGetRecalibrationFactor is the counterpart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(122)]
        int iSetRecalibrationFactor([System.Runtime.InteropServices.InAttribute()] double p__dFactor);
        
        /// <summary>
        /// Returns a System.Array list and an int selection. p__iSelect has the type
        /// iSetFocusFactor takes, and the list's element type and bounds are set by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(123)]
        int iGetFocusFactorList(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qList, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iSelect);
        
        /// <summary>
        /// Takes a single int index. It has the shape of p__iSelect from iGetFocusFactorList, so a
        /// value read there can be passed back here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(124)]
        int iSetFocusFactor([System.Runtime.InteropServices.InAttribute()] int p__iIndex);
        
        /// <summary>
        /// Returns two arrays: the full list and the selected entries. Their element types and
        /// lengths are set by the server. iSetGreyFilterList takes only the selection array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(125)]
        int iGetGreyFilterList(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qList, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qSelected);
        
        /// <summary>
        /// Returns an int presence value and two arrays, names and values, for the image at
        /// p__iImage. The arrays come back side by side, and their lengths are whatever the server
        /// supplies, so check both before pairing entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(136)]
        int iGetImageCaptureParameter(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irHaveParam, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qslParamNames, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qslParamValues);
        
        /// <summary>
        /// Returns five strings for one image: a value and a unit for X, then for Y, then an area
        /// unit. Values come back as text, so numeric use requires parsing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(137)]
        int iCoordSystemGetValueUnit(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrValueX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrUnitX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrValueY, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrUnitY, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrUnitArea);
        
        /// <summary>
        /// Returns an int flag and four doubles, interleaved by axis: ScalingX, OffsetX, ScalingY,
        /// OffsetY. Reading them as two scalings followed by two offsets would mix up the axes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(141)]
        int iCoordSystemGetCartesian(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irIsCartesian, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drScalingX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drOffsetX, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drScalingY, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drOffsetY);
        
        /// <summary>
        /// Returns an int flag and five doubles: p__drXm, p__drYm, p__drFactorR, p__drFactorP and
        /// p__drOffsetP, in that order. Unlike iCoordSystemGetCartesian, there is no offset for the
        /// first factor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(142)]
        int iCoordSystemGetPolar(
                    [System.Runtime.InteropServices.InAttribute()] int p__iImage, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irIsPolar, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drXm, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drYm, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drFactorR, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drFactorP, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drOffsetP);
        
        /// <summary>
        /// The exposure times come back in a System.Array. The parameter is ref with In and Out, so
        /// the array passed in is sent as well and may be replaced; read the variable again after
        /// the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(147)]
        int iColorAutoScanTime(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qslExposureTimes);
        
        /// <summary>
        /// The exposure-time array comes first and the count second. Because the array is ref, the
        /// server may replace it, so an array shared with other code can change under that code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(148)]
        int iColorCaptureMultiPic(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qslExposureTimes, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iCountPic);
        
        /// <summary>
        /// Takes the exposure-time array plus a start ratio, a factor and a count. iHighDynPic3
        /// takes the same ratio, factor and count, but with one exposure time in place of the
        /// array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(149)]
        int iColorCaptureHighDyn(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qslExposureTimes, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dStartRatio, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dFactor, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iCountPic);
        
        /// <summary>
        /// p__iUseRegion comes first, then the edges in the order top, bottom, left, right.
        /// iCamera_GetFocusAndContrast uses top, left, bottom, right instead, so passing the same
        /// four ints in the same order to both places the region differently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(151)]
        int iCamera_SetOverdriveRegion(
                    [System.Runtime.InteropServices.InAttribute()] int p__iUseRegion, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iTop, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iBottom, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iLeft, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iRight);
        
        /// <summary>
        /// Returns the flag and the edges in the order iCamera_SetOverdriveRegion takes them, so
        /// the values read can be passed back unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(152)]
        int iCamera_GetOverdriveRegion(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irUseRegion, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irTop, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irBottom, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irLeft, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irRight);
        
        /// <summary>
        /// Sends an int by value; the counterpart is iGetSuppressProgressDialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(157)]
        int iSetSuppressProgressDialog([System.Runtime.InteropServices.InAttribute()] int p__iSuppress);
        
        /// <summary>
        /// Returns the int through the ref p__irSuppress.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(158)]
        int iGetSuppressProgressDialog(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSuppress);
        
        /// <summary>
        /// Sends an int by value. This is separate from iSetSuppressProgressDialog, although both
        /// take one parameter named p__iSuppress.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(159)]
        int iSetSuppressOverflow([System.Runtime.InteropServices.InAttribute()] int p__iSuppress);
        
        /// <summary>
        /// Returns the int in p__irSuppress. This is distinct from the progress-dialog getter,
        /// which has the same signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(160)]
        int iGetSuppressOverflow(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__irSuppress);
        
        /// <summary>
        /// Takes two ints and a double timeout together, so changing one requires resending the
        /// others. They can be read first with iGetDarkening, which returns them in the same order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(161)]
        int iSetDarkening(
                    [System.Runtime.InteropServices.InAttribute()] int p__iDarkening, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iSwitchMonitorOff, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dTimeout);
        
        /// <summary>
        /// All three parameters are ref with In and Out despite the lack of an r in their prefixes,
        /// so each must be assigned first and is overwritten by the server's values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(162)]
        int iGetDarkening(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iDarkening, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iSwitchMonitorOff, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__dTimeout);
        
        /// <summary>
        /// Takes only the selection array, not the full list from iGetGreyFilterList. It is ref
        /// with In and Out, so the server may hand back a different array in the caller's variable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(191)]
        int iSetGreyFilterList([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref System.Array p__qSelected);
        
        /// <summary>
        /// Takes one exposure time, a start ratio, a factor and a count, all by value. The ratio,
        /// factor and count appear in the same order in iColorCaptureHighDyn.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(192)]
        int iHighDynPic3(
                    [System.Runtime.InteropServices.InAttribute()] double p__dExposureTime, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dStartRatio, 
                    [System.Runtime.InteropServices.InAttribute()] double p__dFactor, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iCountPic);
        
        /// <summary>
        /// Returns a double in p__drMaxCameraTime. iSetMaxCameraTime takes a value of the same
        /// type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(194)]
        int iGetMaxCameraTime(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drMaxCameraTime);
        
        /// <summary>
        /// Sends a double by value; iGetMaxCameraTime is the counterpart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(195)]
        int iSetMaxCameraTime([System.Runtime.InteropServices.InAttribute()] double p__dMaxCameraTime);
        
        /// <summary>
        /// Takes a file name as a BSTR. It is the first of the LID calls, which continue with
        /// iLIDgetCountParam, iLIDgetParamName, iLIDexecute and iLIDcloseDialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(232)]
        int iLIDopenDialog([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    string p__qFileName);
        
        /// <summary>
        /// Returns a count in p__iCount, which is ref even without an r in its prefix. That count
        /// is the bound for p__iIndex in iLIDgetParamName and iLIDexecute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(233)]
        int iLIDgetCountParam(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p__iCount);
        
        /// <summary>
        /// Reads the name for one index into a BSTR. The same index value can then be given to
        /// iLIDexecute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(234)]
        int iLIDgetParamName(
                    [System.Runtime.InteropServices.InAttribute()] int p__iIndex, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qParamName);
        
        /// <summary>
        /// Takes an int index of the same kind iLIDgetParamName uses. Nothing comes back except the
        /// int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(235)]
        int iLIDexecute([System.Runtime.InteropServices.InAttribute()] int p__iIndex);
        
        /// <summary>
        /// Takes no arguments and ends the LID sequence begun by iLIDopenDialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(236)]
        int iLIDcloseDialog();
        
        /// <summary>
        /// The edges come in the order top, left, bottom, right, unlike iCamera_SetOverdriveRegion
        /// and iSetFocusParameter, which use top, bottom, left, right. Two doubles, focus and
        /// contrast, come back through ref parameters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(246)]
        int iCamera_GetFocusAndContrast(
                    [System.Runtime.InteropServices.InAttribute()] int p__iTop, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iLeft, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iBottom, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iRight, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drFocus, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drContrast);
        
        /// <summary>
        /// p__iWholeImage comes first, then edges in the same top, left, bottom, right order as
        /// iCamera_GetFocusAndContrast. One double comes back in p__drSaturation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(247)]
        int iCamera_GetSaturation(
                    [System.Runtime.InteropServices.InAttribute()] int p__iWholeImage, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iTop, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iLeft, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iBottom, 
                    [System.Runtime.InteropServices.InAttribute()] int p__iRight, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p__drSaturation);
        
        /// <summary>
        /// Returns a path as a BSTR through a ref string, which must be assigned before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(259)]
        int iGetCameraLensPath([System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p__qrCameraLensPath);
        
        /// <summary>
        /// Returns an int in p_have. Parameters from here on use a p_ prefix, but the ref and
        /// In/Out rules are the same as above.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(329)]
        int iHaveControllableLens(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_have);
        
        /// <summary>
        /// Takes no arguments; only the int is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(330)]
        int iLensInit();
        
        /// <summary>
        /// Returns a double in p_value. iSetFocus takes a value of the same type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(331)]
        int iGetFocus(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p_value);
        
        /// <summary>
        /// Sends a double by value; iGetFocus is the counterpart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(332)]
        int iSetFocus([System.Runtime.InteropServices.InAttribute()] double p_value);
        
        /// <summary>
        /// Takes p_subsampling and then edges in the order top, bottom, left, right. This matches
        /// iCamera_SetOverdriveRegion, not iCamera_GetFocusAndContrast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(333)]
        int iSetFocusParameter(
                    [System.Runtime.InteropServices.InAttribute()] int p_subsampling, 
                    [System.Runtime.InteropServices.InAttribute()] int p_top, 
                    [System.Runtime.InteropServices.InAttribute()] int p_bottom, 
                    [System.Runtime.InteropServices.InAttribute()] int p_left, 
                    [System.Runtime.InteropServices.InAttribute()] int p_right);
        
        /// <summary>
        /// Returns the five ints in the order iSetFocusParameter takes them, so they can be passed
        /// straight back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(334)]
        int iGetFocusParameter(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_subsampling, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_top, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_bottom, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_left, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_right);
        
        /// <summary>
        /// p_linear and p_adaptive go in by value; sharpness and edge come back as doubles.
        /// iReFocus returns the same two outputs without taking the two flags.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(335)]
        int iAutoFocus(
                    [System.Runtime.InteropServices.InAttribute()] int p_linear, 
                    [System.Runtime.InteropServices.InAttribute()] int p_adaptive, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p_sharpness, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p_edge);
        
        /// <summary>
        /// Returns two ints, minimum then maximum. They give a range against which a value can be
        /// checked before iSetAperture is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(336)]
        int iGetMinMaxAperture(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_minimum, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_maximum);
        
        /// <summary>
        /// Returns an int in p_value; iSetAperture takes a value of the same type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(337)]
        int iGetAperture(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref int p_value);
        
        /// <summary>
        /// Sends an int by value. iGetMinMaxAperture returns the two ints that bound it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(338)]
        int iSetAperture([System.Runtime.InteropServices.InAttribute()] int p_value);
        
        /// <summary>
        /// Returns sharpness and edge as doubles, the same pair iAutoFocus returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(344)]
        int iReFocus(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p_sharpness, 
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    ref double p_edge);
        
        /// <summary>
        /// Returns the lens identifier as a string through a ref BSTR. This is a separate call from
        /// iGetProgramInfo, whose p__qrLensNumber is also a string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(357)]
        int iGetLensID(
                    [System.Runtime.InteropServices.InAttribute()] 
                    [System.Runtime.InteropServices.OutAttribute()] 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] 
                    ref string p_lensID);

        /// <summary>
        /// Describes a region by height, width, top and left rather than by four edges, followed by
        /// two int show values. To compare it with calls that take edges, convert with left plus
        /// width: if width counts columns, left 100 with width 50 puts the first column past the
        /// region at 150.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(408)]
        int iSPA_GetMeasurementRegion(
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_height,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_width,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_top,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_left,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_showRegion,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_showDisplay);

        /// <summary>
        /// Returns four ints through ref parameters, in the order fpga, firmware, build, lens. Each
        /// must be assigned before the call and is overwritten by the server.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(416)]
        int iCamera_Firmware(
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_fpga, 
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_firmware,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_build,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.OutAttribute()]
            ref int p_lens);
    }
}
