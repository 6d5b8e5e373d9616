/*
 * Declares a COM goniometer contract. Connect takes two URIs, one for the goniometer unit and one
 * for the control unit. MoveTo drives the two axes A1 and A2 and returns a bool. IAOBase members
 * keep DispIds 1 to 5.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
    [Guid("0B0D7CFA-79B5-4AF8-8B1D-E577EC62B3A7")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGoniometer : IAOBase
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

        // ---| methods |---
        [DispId(100)]
        void Connect(string GoniometerUnitUri, string ControlUnitUri);

        /// <summary>
        /// Disconnects a connected goniometer.
        /// </summary>
        [DispId(101)]
        void Disconnect();

        /// <summary>
        /// Every argument after A2 is optional: the attempt counts default to 2, the speed limits
        /// to 0 and the stop flags to false. A late-bound MoveTo(a1, a2) therefore runs with those
        /// values.
        /// </summary>
        [DispId(110)]
        bool MoveTo(float A1, float A2, int attemptsA1 = 2, int attemptsA2 = 2, int maxSpeed1 = 0, int maxSpeed2 = 0,
            bool stopA1 = false,
            bool stopA2 = false);
    }
}
