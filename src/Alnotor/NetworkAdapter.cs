/*
 * Queries WMI's Win32_NetworkAdapterConfiguration class on the local machine and wraps each
 * instance as a NetworkAdapter holding its trimmed description and first IP address.
 * GetNetworkAdapters builds the list, optionally dropping adapters without an address, and returns
 * an empty array on any failure. GetAdapterIp and DefaultIP both run that filtered query and pick
 * one entry from it.
 */
using System;
using System.Collections;

namespace Alnotor
{
    public class NetworkAdapter
    {
        public NetworkAdapter()
        {
        }

        public NetworkAdapter(string description, string iPAddress)
        {
            this.description = description;
            this.iPAddress = iPAddress;
        }

		public NetworkAdapter(System.Management.ManagementBaseObject instance)
		{
			this.description = instance.Properties["Description"].Value.ToString().Trim();
			// IPAddress is read as a string array and only its first element is kept; a null
			// property becomes the empty string.
			this.iPAddress = instance.Properties["IPAddress"].Value != null ?
				(instance.Properties["IPAddress"].Value as string[])[0] : string.Empty;
		}

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        string description;

        public string IPAddress
        {
            get { return iPAddress; }
            set { iPAddress = value; }
        }
        string iPAddress;

        public override string ToString()
        {
            return this.IPAddress;
        }

        static string queryArea = "Win32_NetworkAdapterConfiguration";

		internal static NetworkAdapter[] GetNetworkAdapters(bool onlyWithIp)
		{
			try
			{
				string machine = Environment.MachineName;
				// With the class name appended below, the path takes the form
				// \\HOST\root\cimv2:Win32_NetworkAdapterConfiguration for the local machine.
				string scope = @"\\" + machine + @"\root\cimv2";

				System.Management.ManagementClass nwAdapters =
					new System.Management.ManagementClass(scope + ":" + queryArea);
				nwAdapters.Get();
				System.Management.ManagementObjectCollection instances = nwAdapters.GetInstances();
				if (instances == null)
				{
					return new NetworkAdapter[] { };
				}
				ArrayList result = new ArrayList();

				foreach (System.Management.ManagementObject instance in instances)
				{
					NetworkAdapter adapter = new NetworkAdapter(instance);
					if (onlyWithIp)
					{
						if ((adapter.IPAddress == null) || (adapter.IPAddress.Length == 0))
							continue;
					}
					result.Add(adapter);
				}

                return result.ToArray(typeof(NetworkAdapter)) as NetworkAdapter[];
			}
			catch
			{
                // Any exception, whether from WMI access or from reading a property in the
                // constructor, yields an empty array instead of propagating.
                return new NetworkAdapter[] { };
			}
		}

        internal static string GetAdapterIp(string adapterName)
        {
            NetworkAdapter[] adapters = NetworkAdapter.GetNetworkAdapters(true);
            foreach (NetworkAdapter adapter in adapters)
            {
                // The match is an exact, case-sensitive comparison with the trimmed Description,
                // and the method returns null when no adapter that has an address matches.
                if (adapter.Description == adapterName) return adapter.IPAddress;
            }

            return null;
        }

        public static string DefaultIP
        {
            get
            {
                NetworkAdapter[] adapters = NetworkAdapter.GetNetworkAdapters(true);

                // The result keeps the order in which GetInstances enumerated the adapters, so the
                // default is simply the first adapter reporting an address.
                if (adapters.Length == 0) return "";
                return adapters[0].IPAddress;
            }
        }
	}
}
