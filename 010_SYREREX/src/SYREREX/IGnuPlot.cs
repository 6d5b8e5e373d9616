/*
 * Declares a COM plot driver. Four string settings name the binary, output file, terminal and
 * script. Two Plot3d_CG methods take C and G axis arrays and a two-dimensional float value grid,
 * all by reference. The manualMax variant adds GMax and VMax float arguments. The IAOBase members
 * keep DispIds 1 to 5, and the settings follow at 11 to 14.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
    [Guid("A5CE0649-AFEE-4814-B319-308917E29153")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGnuPlot : IAOBase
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
        [DispId(11)]
        // ReSharper disable once InconsistentNaming
        string WinBinary { get; set; }

        [DispId(12)]
        string PltOutFile { get; set; }

        [DispId(13)]
        string Terminal { get; set; }

        [DispId(14)]
        string PltScript { get; set; }

        // ---| Methods |---

        [DispId(15)]
        void Plot3d_CG(string Title, ref float[] C, ref float[] G, ref float[,] Values);

        /// <summary>
        /// Takes the same arguments as Plot3d_CG plus the two caller-supplied float limits.
        /// </summary>
        [DispId(16)]
        void Plot3d_CG_manualMax(string Title, ref float[] C, ref float[] G, ref float[,] Values, float GMax, float VMax);
    }
}
