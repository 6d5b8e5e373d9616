using System;

namespace Tools.Windows.WindowsManagementInstrumentation
{
    /// <summary>
    /// Contains WMI infos.
    /// </summary>
    public static class WmiInfos
    {
        /// <summary>
        /// The WMI information about the name of the first CPU, as string.
        /// </summary>
        public static WmiInfo<string> ProcessorName
        {
            get
            {
                // Each read of this property builds a new WmiInfo around a new WmiQuery, so no
                // instance is shared between callers. Win32_Processor returns one row per physical
                // processor.
                return new WmiInfo<string>(new WmiQuery("Win32_Processor", "Name"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the first CPUs description.
        /// </summary>
        public static WmiInfo<string> ProcessorDescription
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_Processor", "Description"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the first CPU maximum possible
        /// clock speed.
        /// </summary>
        /// <remarks>
        /// Given value will be formatted in MHz if
        /// less than 1 GHz and GHz if >= 1GHz.
        /// Please note that the advertised clock speed of your CPU might not
        /// be reached if running on battery or if the OS decides that it is
        /// not worth drawing and dissipating that much heat at the moment.
        /// </remarks>
        public static WmiInfo<uint> ProcessorMaxClockSpeed
        {
            get
            {
                // The raw MaxClockSpeed value is in MHz, so a reading of 2400 is 2.4 GHz.
                return new WmiInfo<uint>(new WmiQuery("Win32_Processor", "MaxClockSpeed"),
                    WmiInfoUnit.Megahertz,
                    WmiInfoUnit.Gigahertz);
            }
        }

        /// <summary>
        /// Gets the WMI information about the first CPU number of physical cores.
        /// </summary>
        public static WmiInfo<uint> NumberOfCores
        {
            get
            {
                return new WmiInfo<uint>(new WmiQuery("Win32_Processor", "NumberOfCores"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the first CPU number of logical processors.
        /// </summary>
        public static WmiInfo<uint> NumberOfLogicalProcessors
        {
            get
            {
                return new WmiInfo<uint>(new WmiQuery("Win32_Processor", "NumberOfLogicalProcessors"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the total physical memory
        /// that the system has.
        /// </summary>
        public static WmiInfo<ulong> TotalPhyicalMemory
        {
            get
            {
                // TotalPhysicalMemory is reported in bytes, so 17179869184 bytes is 16 GiB.
                return new WmiInfo<ulong>(new WmiQuery("Win32_ComputerSystem", "TotalPhysicalMemory"),
                    WmiInfoUnit.Byte,
                    WmiInfoUnit.Gibibyte);
            }
        }

        /// <summary>
        /// Gets the WMI information about the name of the systems video controller.
        /// </summary>
        public static WmiInfo<string> VideoControllerName
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_VideoController", "Name"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the video controller's driver version.
        /// </summary>
        public static WmiInfo<string> VideoControllerDriverVersion
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_VideoController", "DriverVersion"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS name.
        /// </summary>
        public static WmiInfo<string> BiosName
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "Name"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS description.
        /// </summary>
        public static WmiInfo<string> BiosDescription
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "Description"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS version.
        /// </summary>
        public static WmiInfo<string> BiosVersion
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "Version"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS caption.
        /// </summary>
        public static WmiInfo<string> BiosCaption
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "Caption"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS manufacturer.
        /// </summary>
        public static WmiInfo<string> BiosManufacturer
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "Manufacturer"));
            }
        }

        /// <summary>
        /// Gets the WMI information about the BIOS serial number. This is usually the mainboards ID.
        /// </summary>
        public static WmiInfo<string> BiosSerialNumber
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_BIOS", "SerialNumber"));
            }
        }

        /// <summary>
        /// Gets the WMI information about logical disk drive types.
        /// </summary>
        public static WmiInfo<uint> LogicalDiskDriveType
        {
            get
            {
                // The value is a numeric drive type code, not text. Win32_LogicalDisk yields one
                // row per drive, so the query results hold one value per drive.
                return new WmiInfo<uint>(new WmiQuery("Win32_LogicalDisk", "DriveType"));
            }
        }

        /// <summary>
        /// Gets the WMI information about logical disk names.
        /// </summary>
        public static WmiInfo<string> LogicalDiskName
        {
            get
            {
                // Names come back one per drive, in the order WMI returns the drives.
                return new WmiInfo<string>(new WmiQuery("Win32_LogicalDisk", "Name"));
            }
        }

        /// <summary>
        /// Gets the WMI information about logical disk device IDs.
        /// </summary>
        public static WmiInfo<string> LogicalDiskDeviceID
        {
            get
            {
                return new WmiInfo<string>(new WmiQuery("Win32_LogicalDisk", "DeviceID"));
            }
        }

        /// <summary>
        /// Gets the WMI information about logical disk sizes.
        /// </summary>
        public static WmiInfo<ulong> LogicalDiskSize
        {
            get
            {
                // Size is reported in bytes, one value per drive. A drive without media can report
                // no size, so an entry may be null.
                return new WmiInfo<ulong>(new WmiQuery("Win32_LogicalDisk", "Size"),
                    WmiInfoUnit.Byte,
                    WmiInfoUnit.Gibibyte);
            }
        }

        /// <summary>
        /// Gets the WMI information about logical disk free space.
        /// </summary>
        public static WmiInfo<ulong> LogicalDiskFreeSpace
        {
            get
            {
                // FreeSpace is in bytes, one value per drive. It may be null for a drive without
                // media, the same as Size.
                return new WmiInfo<ulong>(new WmiQuery("Win32_LogicalDisk", "FreeSpace"),
                    WmiInfoUnit.Byte,
                    WmiInfoUnit.Gibibyte);
            }
        }
    }
}
