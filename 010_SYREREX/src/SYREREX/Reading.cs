/*
 * Wraps a device Response for COM clients, exposing its duration, validity, raw data object and a
 * float view of it.
 */
using System;

using System.Runtime.InteropServices;
using ZALDEDEX.IO;
using ZALDEDEX.Quantities;
using static ZALDEDEX.Util;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IReading))]
    [Guid("36DA1B56-AA80-444B-B3B9-BE4F1565C826")]
    public class Reading : AOBase, IReading
    {
        protected new Response reading => (Response)m_WrappedObject;
        protected Reading(){}

        internal Reading(Response response)
        {
            m_WrappedObject = response;
        }

        public float Duration => reading.Duration;
        public bool HasValue => reading.DataObj is Quantity || reading.DataObj is float;

        public bool IsValid => reading.IsValid;

        public object Data => reading.DataObj;

        public float Value
        {
            get
            {
                // A Quantity gives its value as a float; any other response must be a
                // ResponseData<float>, or the cast throws InvalidCastException.
                if(reading.DataObj is Quantity q) return (float)q.Value;
                return ((ResponseData<float>)reading).Data;
            }
        }

        /// <summary>
        /// Throws NullReferenceException when the response carries no data object.
        /// </summary>
        public string Text => reading.DataObj.ToString();
    }
    
}
