// Stand-in for System.Management.ManagementClass (WMI, absent here; Mono's System.Management throws
// NotImplementedException): Win32_NetworkAdapterConfiguration built from this machine's network
// interfaces.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    /// <summary>A WMI class; only Win32_NetworkAdapterConfiguration is known here.</summary>
    public class ManagementClass
    {
        const string AdapterClass = "Win32_NetworkAdapterConfiguration";

        readonly string path;

        /// <param name="path">@"\\machine\root\cimv2:ClassName"</param>
        public ManagementClass(string path)
        {
            this.path = path;
        }

        /// <summary>Binds to the class; throws for a class that is not known here.</summary>
        public void Get()
        {
            if (!path.EndsWith(":" + AdapterClass, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Класс WMI не найден: " + path);
        }

        /// <summary>One instance per network interface other than loopback, with Description and
        /// IPAddress (the addresses, IPv4 first, or null when there are none).</summary>
        public ManagementObjectCollection GetInstances()
        {
            Get();
            return new ManagementObjectCollection(NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n =>
                {
                    string[] addresses = n.GetIPProperties().UnicastAddresses
                        .OrderBy(a => a.Address.AddressFamily == AddressFamily.InterNetwork ? 0 : 1)
                        .Select(a => a.Address.ToString().Split('%')[0])
                        .ToArray();
                    ManagementObject instance = new ManagementObject();
                    instance.Properties.Add("Description", n.Description);
                    instance.Properties.Add("IPAddress", addresses.Length > 0 ? addresses : null);
                    return instance;
                }));
        }
    }
}
