using System;
using System.Runtime.InteropServices;

namespace ZALDEDEX.IO.Peak.Can.BasicAPI
{
    /// <summary>
    /// Represents information about a PCAN channel
    /// </summary>
    public struct TPCANChannelInformation
    {
        /// <summary>
        /// Fields marshal in declaration order, so reordering them breaks the native layout; the
        /// handle goes across as two bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort channel_handle;
        /// <summary>
        /// Marshalled as a single byte, whatever size the enum itself has.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public TPCANDevice device_type;
        public byte controller_number;
        public UInt32 device_features;
        /// <summary>
        /// ByValTStr inlines a fixed 33-character buffer, and the marshaller cuts longer names to
        /// leave room for the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string device_name;
        public UInt32 device_id;
        public UInt32 channel_condition;
    }

    /// <summary>
    /// Represents a PCAN message
    /// </summary>
    public struct TPCANMsg
    {
        /// <summary>
        /// 11/29 bit Message identifier
        /// </summary>
        public uint ID;

        /// <summary>
        /// Type of the message
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public TPCANMessageType MSGTYPE;

        /// <summary>
        /// Data Length Code of the message (0..8)
        /// </summary>
        public byte LEN;

        /// <summary>
        /// Data of the message (DATA[0]..DATA[7])
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] DATA;
    }

    /// <summary>
    /// Represents a PCAN FD message
    /// </summary>
    public struct TPCANMsgFD
    {
        /// <summary>
        /// 11/29 bit Message identifier
        /// </summary>
        public uint ID;

        /// <summary>
        /// Type of the message
        /// </summary>

        [MarshalAs(UnmanagedType.U1)]
        public TPCANMessageType MSGTYPE;

        /// <summary>
        /// Data Length Code of the message (0..15)
        /// </summary>
        public byte DLC;

        /// <summary>
        /// Data of the message (DATA[0]..DATA[63])
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] DATA;
    }

    /// <summary>
    /// Represents a timestamp of a received PCAN message
    /// Total Microseconds = micros + 1000 * millis + 0x100000000 * 1000 * millis_overflow
    /// </summary>
    public struct TPCANTimestamp
    {
        /// <summary>
        /// Base-value: milliseconds: 0.. 2^32-1
        /// </summary>
        public uint millis;
        /// <summary>
        /// Roll-arounds of millis
        /// </summary>
        public ushort millis_overflow;
        /// <summary>
        /// Microseconds: 0..999
        /// </summary>
        public ushort micros;
    }
    /// <summary>
    /// Represents a baud rate
    /// </summary>
    public enum TPCANBaudrate : ushort
    {
        /// <summary>
        /// These codes do not follow speed order: 125K is 796 while 100K is 17199, so never compare
        /// them as numbers.
        /// </summary>
        PCAN_BAUD_1M = 20,

        PCAN_BAUD_800K = 22,

        PCAN_BAUD_500K = 28,

        PCAN_BAUD_250K = 284,

        PCAN_BAUD_125K = 796,

        PCAN_BAUD_100K = 17199,

        PCAN_BAUD_95K = 49998,

        PCAN_BAUD_83K = 34091,

        PCAN_BAUD_50K = 18223,

        PCAN_BAUD_47K = 5140,

        PCAN_BAUD_33K = 35631,

        PCAN_BAUD_20K = 21295,

        PCAN_BAUD_10K = 26415,

        PCAN_BAUD_5K = 32639,

    }

    /// <summary>
    /// Represents the type of PCAN hardware to be initialized
    /// </summary>
    public enum TPCANType : byte
    {
        /// <summary>
        /// PCAN-ISA 82C200
        /// </summary>
        PCAN_TYPE_ISA = 0x01,

        /// <summary>
        /// PCAN-ISA SJA1000
        /// </summary>
        PCAN_TYPE_ISA_SJA = 0x09,

        /// <summary>
        /// PHYTEC ISA
        /// </summary>
        PCAN_TYPE_ISA_PHYTEC = 0x04,

        /// <summary>
        /// PCAN-Dongle 82C200
        /// </summary>
        PCAN_TYPE_DNG = 0x02,

        /// <summary>
        /// PCAN-Dongle EPP 82C200
        /// </summary>
        PCAN_TYPE_DNG_EPP = 0x03,

        /// <summary>
        /// PCAN-Dongle SJA1000
        /// </summary>
        PCAN_TYPE_DNG_SJA = 0x05,

        /// <summary>
        /// PCAN-Dongle EPP SJA1000
        /// </summary>
        PCAN_TYPE_DNG_SJA_EPP = 0x06
    }


    /// <summary>
    /// Represents the mode of a CANMessage
    /// </summary>
    public enum TPCANMode : byte
    {

        /// <summary>
        /// Mode is Standard (11 bit identifier)
        /// </summary>
        PCAN_MODE_STANDARD = 0x00,
        /// <summary>
        /// Mode is extended (29 bit identifier)
        /// </summary>
        PCAN_MODE_EXTENDED = 0x02
    }
}
