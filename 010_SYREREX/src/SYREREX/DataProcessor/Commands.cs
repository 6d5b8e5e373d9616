namespace SYREREX.DataProcessor {
    /// <summary>
    /// Commands for TTILMD.dll that are part of the communication contract between it and LMCS.
    /// </summary>
    public enum Commands
    {
       /// <summary>
       /// Returns the specified data property value. Count and first Parameter define the selected property.
       /// </summary>
       Get,

       /// <summary>
       /// Sets the specified data property to the specified value. Count and first Parameter define the selected device and property, the second parameter is the value to be set. 
       /// </summary>
       Set,

       /// <summary>
       /// Tells the data processor to stop operating and to safely end the process..
       /// </summary>
       Quit,

       /// <summary>
       /// Members have no explicit values, so each takes its position; Get is 0, Set 1, Quit 2 and
       /// this entry 3.
       /// </summary>
       TTILMD_ExtensionAvailable,
       /// <summary>
       /// Inserting, removing or reordering any member shifts every later number and breaks the
       /// contract with the other side.
       /// </summary>
       TTILMD_CalibrationFolder,
       TTILMD_Id,
       TTILMD_StrayLightFactor,
       TTILMD_MarginLeft,
       TTILMD_MarginRight,
       TTILMD_MarginTop,
       TTILMD_MarginBottom,
       TTILMD_MaskedAreaLeft,
       TTILMD_MaskedAreaRight,
       TTILMD_GetAvailableIDs,
       TTILMD_SetMargin,
       TTILMD_SetMaskedArea,
       TTILMD_SetGonioRange,
       TTILMD_SetOffsets,
       TTILMD_Initialize,
       TTILMD_GetPicture,
       TTILMD_Stitching,
       TTILMD_GetLID,
       TTILMD_PhotometerCorrection,
       TTILMD_IsConnected,
       /// <summary>
       /// New commands can only be appended after this last member without renumbering the existing
       /// ones.
       /// </summary>
       TTILMD_CaptureColorHighDyn
    }
}
