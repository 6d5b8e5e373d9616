/*
 * Exposes a device, resolved by the base Sensor from a type name, to COM as a temperature sensor,
 * and the constructor rejects it when Device.IsSensor reports false for its type. GetTemperature
 * reads one generic sample from that device, treats its payload as a Quantity and returns its
 * numeric value, turning failures into ThrowException calls with device error codes.
 */
using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO;
using ZALDEDEX.Quantities;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(ITemperatureSensor))]
    [Guid("55210A54-9F9A-43A7-A3A0-75F6AC536016")]

    public class TemperatureSensor : Sensor, ITemperatureSensor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TemperatureSensor(string typeName) : base(typeName)
        {
            // check if it implements required interface
            if (Device.IsSensor(ELVIFEN42Device.GetType()) == false)
                throw new ArgumentException(typeName + " is not a temperature sensor or IMeasureDevice");
        } // TemperatureSensor()

        /// <summary>
        /// GetTemperature() TemperatureSensor interface method
        /// </summary>
        public Double GetTemperature()
        {
            try
            {
                // A payload that is not a Quantity throws InvalidCastException here, and a null
                // payload fails on the next line; both land in the general handler.
                Quantity q = (Quantity)(ELVIFEN42Device.GetDataGeneric().DataObj);
                return q.Value;
            }
            catch (TimeoutException ex)
            {
                ThrowException(ex.Message, ErrCode.DeviceTimeout);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                ThrowException(ex.Message, ErrCode.DeviceSocket);
            }
            catch (Exception ex)
            {
                // Other exception types also get the DeviceSocket code, with the type name
                // appended so the cause can still be told apart.
                ThrowException(ex.Message + "[" + ex.GetType().FullName + "]", ErrCode.DeviceSocket);
            }
            // Reached only if ThrowException returns instead of throwing.
            return 0.0;
        } // GetTemperature()

    } // TemperatureSensor class

} // Root namespace
