/*
 * Base response that records its creation time and exposes timing, a count and an untyped data
 * object for subclasses to fill.
 */
using System;
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO {
    public class Response : IRespone {
        public virtual bool IsValid { get; internal set; } = true;
        public Response() { TimeStart = DateTime.Now; }

        /// <summary>
        /// Walks the type and its base types until a closed ResponseData&lt;T&gt; is found, and
        /// returns true only if T is Quantity or derives from it; null or no match gives false.
        /// </summary>
        public static bool IsQuantity (Type data) {
            if (data != null)
                do {
                    if (data.IsGenericType && data.GetGenericTypeDefinition() == typeof(ResponseData<>)) {
                        Type quantity = data.GetGenericArguments()[0];
                        return quantity == typeof(Quantity) || quantity.IsSubclassOf(typeof(Quantity));
                    }
                    data = data.BaseType;
                } while (data != null);

            return false;
        }

        public DateTime TimeStart { get; protected set; }
        public DateTime TimeLast { get; protected set; }
        public int Count { get; protected set; }
        public float Duration { get { _ = TimeLast; return (float)(TimeLast - TimeStart).TotalMilliseconds; } }

        public virtual object DataObj { get; }
        public override string ToString () => DataObj.ToString();
    }
}
