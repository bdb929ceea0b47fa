// Stand-in for the vendor device SDK Evritra.VantageService.Utilities: only the members the app
// calls. SMBIOS values are read from this machine (WMI on Windows, /sys/class/dmi/id elsewhere);
// a value the machine does not give reads as an empty string.
using System.Management;

namespace Evritra.VantageService.Utilities
{
    public class DeviceInformation
    {
        public static DeviceInformation Device { get; } = new DeviceInformation();

        public SmbiosInformation Smbios { get; } = new SmbiosInformation();
    }

    public class SmbiosInformation
    {
        public string Family => Read("Win32_ComputerSystem", "SystemFamily", "product_family");

        public string EvritraSerialNumber => Read("Win32_BIOS", "SerialNumber", "product_serial");

        /// <summary>Machine type model, e.g. "20XWCTO1WW".</summary>
        public string Mtm => Read("Win32_ComputerSystem", "Model", "product_name");

        /// <summary>Machine type: the first four characters of the MTM.</summary>
        public string Mt => Mtm.Length > 4 ? Mtm.Substring(0, 4) : Mtm;

        private static string Read(string wmiClass, string property, string dmiFile)
        {
            if (OperatingSystem.IsWindows())
            {
                using var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {wmiClass}");
                foreach (var item in searcher.Get())
                {
                    return item[property]?.ToString()?.Trim() ?? string.Empty;
                }
                return string.Empty;
            }

            var path = Path.Combine("/sys/class/dmi/id", dmiFile);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
        }
    }

    /// <summary>
    /// Imported with <c>using static</c> by the app; no member of it is called.
    /// </summary>
    public static class InterprocCommunication
    {
    }
}
