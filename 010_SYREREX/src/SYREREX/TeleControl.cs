using System;
using System.Runtime.InteropServices;
using ZALDEDEX.IO.ELVIFEN;
using ZALDEDEX.WinForms;

namespace SYREREX
{
    #region TeleControl
    [Guid(GUIDs.COM_TeleControl)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ITeleControl))]
    public class TeleControl : Device, ITeleControl
    {
        /// <summary>
        /// The cast always holds because the only constructor passes a
        /// ZALDEDEX.IO.ELVIFEN.TeleControl to the base class.
        /// </summary>
        protected ZALDEDEX.IO.ELVIFEN.TeleControl TC
        {
            get { return (ZALDEDEX.IO.ELVIFEN.TeleControl)m_WrappedObject; }
        }

        #region
        /// <summary>
        /// The wrapped device is created once here and kept for the life of this COM object.
        /// </summary>
        public TeleControl() : base(new ZALDEDEX.IO.ELVIFEN.TeleControl()) { }
        #endregion
    }
    #endregion
}
