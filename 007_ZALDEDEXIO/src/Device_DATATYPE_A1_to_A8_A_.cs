/*
 * Each class here extends the device type with one more adapter type parameter A, covering four up
 * to nine adapters, and implements IDevice<A> for it. Its constructor runs after the base
 * constructors, so the entry for A is added to the shared VDict after the entries the base classes
 * add. Each entry is keyed by typeof(A) and holds callbacks that cast the untyped adapter and
 * response back to A and DATATYPE. A concrete device must implement one GetData overload per
 * adapter and may override the connect hooks of the adapters it uses. The six classes differ only
 * in arity, so a change must be repeated in each.
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO {
    /// <summary>
    /// Scientific or technical device (measurement instruments)
    /// </summary>
    public abstract class Device<DATATYPE, A1, A2, A3, A> : Device<DATATYPE, A1, A2, A3>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where DATATYPE : Response, new() {
        /// <summary>
        /// Fills the given response from this adapter; it is reached through the VDict entry for
        /// typeof(A) rather than called directly.
        /// </summary>
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            // The lambdas cast with (A) and (DATATYPE), so an adapter or response of another type
            // passed through this entry fails with InvalidCastException. The disconnect callbacks
            // pass through uncast to the base OnBeforeDisconnect and OnAfterDisconnect, so those
            // hooks are shared by all adapters, while the connect hooks are specific to A.
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        /// <summary>
        /// Empty by default; a device overrides it to configure the adapter, as the serial devices
        /// set baud rate, framing and timeouts here.
        /// </summary>
        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        /// <summary>
        /// Empty by default; devices override it to query identity such as model, version and
        /// serial number over the adapter.
        /// </summary>
        protected virtual void OnAfterConnect (A adapter) { }
    }

    /// <summary>
    /// Same pattern as above with four base adapters plus A.
    /// </summary>
    public abstract class Device<DATATYPE, A1, A2, A3, A4, A> : Device<DATATYPE, A1, A2, A3, A4>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where A4 : IAdapter
        where DATATYPE : Response, new() {
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        protected virtual void OnAfterConnect (A adapter) { }
    }

    public abstract class Device<DATATYPE, A1, A2, A3, A4, A5, A> : Device<DATATYPE, A1, A2, A3, A4, A5>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where A4 : IAdapter
        where A5 : IAdapter
        where DATATYPE : Response, new() {
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        protected virtual void OnAfterConnect (A adapter) { }
    }

    public abstract class Device<DATATYPE, A1, A2, A3, A4, A5, A6, A> : Device<DATATYPE, A1, A2, A3, A4, A5, A6>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where A4 : IAdapter
        where A5 : IAdapter
        where A6 : IAdapter
        where DATATYPE : Response, new() {
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        protected virtual void OnAfterConnect (A adapter) { }
    }

    public abstract class Device<DATATYPE, A1, A2, A3, A4, A5, A6, A7, A> : Device<DATATYPE, A1, A2, A3, A4, A5, A6, A7>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where A4 : IAdapter
        where A5 : IAdapter
        where A6 : IAdapter
        where A7 : IAdapter
        where DATATYPE : Response, new() {
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        protected virtual void OnAfterConnect (A adapter) { }
    }

    /// <summary>
    /// Largest arity here: eight base adapters plus A, giving nine adapter types in total.
    /// </summary>
    public abstract class Device<DATATYPE, A1, A2, A3, A4, A5, A6, A7, A8, A> : Device<DATATYPE, A1, A2, A3, A4, A5, A6, A7, A8>, IDevice<A>
        where A : IAdapter
        where A1 : IAdapter
        where A2 : IAdapter
        where A3 : IAdapter
        where A4 : IAdapter
        where A5 : IAdapter
        where A6 : IAdapter
        where A7 : IAdapter
        where A8 : IAdapter
        where DATATYPE : Response, new() {
        protected abstract void GetData (A adapter, DATATYPE data);

        public Device() {
            VDict.Add(typeof(A), new VMethods(
                (a, r) => GetData((A)a, (DATATYPE)r),
                (a, c) => OnBeforeConnect((A)a, c),
                a => OnAfterConnect((A)a),
                c => OnBeforeDisconnect(c),
                OnAfterDisconnect
            ));
        }

        protected virtual void OnBeforeConnect (A adapter, Link connection) { }
        protected virtual void OnAfterConnect (A adapter) { }
    }
}
