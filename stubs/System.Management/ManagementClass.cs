// Stand-in for WMI (the framework's System.Management), which Linux lacks and Mono leaves unimplemented.
// It answers the two WMI classes that LicensesCode reads from Linux itself:
// Win32_DiskDrive from /sys/block, Win32_NetworkAdapterConfiguration from the network interfaces.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class PropertyData
    {
        public PropertyData(object value) { Value = value; }
        public object Value { get; }
    }

    public class ManagementObject : IDisposable
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
        public object this[string propertyName] => Properties[propertyName].Value;
        public void Dispose() { }
    }

    public class ManagementObjectCollection : List<ManagementObject> { }

    public class ManagementClass
    {
        private readonly string path;

        public ManagementClass(string path) { this.path = path; }

        public ManagementObjectCollection GetInstances()
        {
            var instances = new ManagementObjectCollection();
            if (path == "Win32_DiskDrive")
            {
                // A disk that reports no model (a virtio disk, say) gives no instance.
                foreach (string disk in Directory.GetDirectories("/sys/block"))
                {
                    string model = Path.Combine(disk, "device", "model");
                    if (File.Exists(model))
                        instances.Add(new ManagementObject { Properties = { ["Model"] = new PropertyData(File.ReadAllText(model).Trim()) } });
                }
            }
            else if (path == "Win32_NetworkAdapterConfiguration")
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    bool ipEnabled = nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback;
                    // WMI writes a MAC as upper-case hex pairs joined by colons: 02:FC:00:00:00:01
                    string mac = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                    instances.Add(new ManagementObject { Properties = { ["IPEnabled"] = new PropertyData(ipEnabled), ["MacAddress"] = new PropertyData(mac) } });
                }
            }
            return instances;
        }
    }
}
