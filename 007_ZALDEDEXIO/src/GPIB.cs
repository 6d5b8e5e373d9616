/*
 * Abstract GPIB bus adapter. Its static helpers take a device, cast the device's link to a bus
 * link to get the GPIB address, and forward Clear, Trigger, Local or Remote to the abstract
 * per-address methods of the link's adapter.
 */
using System;

namespace ZALDEDEX.IO {

    [IsAdapterType]
    public abstract class GPIB : AdapterBus<IGPIB, GpibAddr>, IGPIB {
        protected GpibAddr address = 0;

        public GPIB (Uri BoardUri) : base(BoardUri) { }

        /// <summary>
        /// Open state comes from the address's Ud being non-negative, not from a separate flag.
        /// </summary>
        public override bool IsOpen => address.Ud >= 0;

        public static void Clear (IDevice<IGPIB> dvc) => ((IGPIB)dvc.Link.Adapter).Clear(((LinkBus<IGPIB, GpibAddr>)dvc.Link).Address);
        public static void Trigger (IDevice<IGPIB> dvc) => ((IGPIB)dvc.Link.Adapter).Trigger(((LinkBus<IGPIB, GpibAddr>)dvc.Link).Address);
        public static void Local (IDevice<IGPIB> dvc) => ((IGPIB)dvc.Link.Adapter).Local(((LinkBus<IGPIB, GpibAddr>)dvc.Link).Address);
        public static void Remote (IDevice<IGPIB> dvc) => ((IGPIB)dvc.Link.Adapter).Remote(((LinkBus<IGPIB, GpibAddr>)dvc.Link).Address);
        public override GpibAddr GetAddressFromString (string addressString) => new GpibAddr(addressString);
        public abstract void Clear (GpibAddr Address);
        public abstract void Trigger (GpibAddr Address);
        public abstract void Remote (GpibAddr Address);
        public abstract void Local (GpibAddr Address);
    }
}
