/*
 * Two marker attributes: IsAdapterType tags adapter classes, and IsAdapterTypeInterface tags
 * interfaces while keeping the Type passed to its constructor.
 */
using System;

namespace ZALDEDEX.IO {

    [AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class IsAdapterType : System.Attribute { }

    [AttributeUsage(AttributeTargets.Interface, Inherited = true)]
    public sealed class IsAdapterTypeInterface : Attribute {
        public readonly Type AdapterType;
        public IsAdapterTypeInterface (Type AdapterType) { this.AdapterType = AdapterType; }
    }
}
