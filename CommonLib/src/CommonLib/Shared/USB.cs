/*
 * Finds the USB disk behind a drive name by walking WMI associations from each USB disk drive to
 * its partitions and then to their logical disks. It returns the first disk whose logical disk
 * name matches. Only the disk's serial number is kept.
 */
using System;
using System.Management;

namespace CommonLib.Shared
{
    /// <summary>
    /// Ordnet einem Laufwerksbuchstaben sein USB-Geraet zu (WMI).
    /// </summary>
    public class USB
    {
        public class USBDevice
        {
            public string SerialNumber { get; private set; }

            internal USBDevice(string serialNumber)
            {
                SerialNumber = serialNumber;
            }
        }

        /// <summary>
        /// Das USB-Geraet des Laufwerks (z.B. "E:\"); null, wenn es keines ist oder WMI fehlt.
        /// </summary>
        public static USBDevice FindDriveLetter(string driveName)
        {
            try
            {
                // "E:\" becomes "E:", the form used in Win32_LogicalDisk.Name; a null driveName
                // throws here and ends up in the catch below.
                string letter = driveName.TrimEnd('\\', '/');
                using (var disks = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
                {
                    foreach (ManagementObject disk in disks.Get())
                    {
                        foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                        {
                            foreach (ManagementObject logical in partition.GetRelated("Win32_LogicalDisk"))
                            {
                                if (string.Equals((string)logical["Name"], letter, StringComparison.OrdinalIgnoreCase))
                                    return new USBDevice(Convert.ToString(disk["SerialNumber"]).Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached when no USB disk matches, or after any WMI or input error was swallowed
            // above.
            return null;
        }
    }
}
