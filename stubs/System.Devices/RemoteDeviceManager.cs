// Stand-in for System.Devices.RemoteDeviceManager (the desktop library that reaches a Windows CE
// terminal over ActiveSync): the terminal is the folder named by the environment variable DEVICE_DIR.
using System;
using System.IO;

namespace System.Devices
{
    /// <summary>
    /// The ActiveSync connection. Invoke runs no CE code: it appends a line to DEVICE_DIR/device.log.
    /// </summary>
    public class RemoteDeviceManager : IDisposable
    {
        public DeviceList Devices { get; } = new DeviceList();

        public void Invoke(string dll, string function, byte[] input, out IntPtr output)
        {
            output = IntPtr.Zero;
            RemoteDevice.Log("Invoke", dll, function);
        }

        public void Dispose()
        {
            // Nothing is held open between calls.
        }

        public class DeviceList
        {
            /// <summary>The terminal while the folder DEVICE_DIR exists, otherwise null.</summary>
            public RemoteDevice FirstConnectedDevice
            {
                get { return Directory.Exists(RemoteDevice.DeviceDir) ? new RemoteDevice() : null; }
            }
        }
    }
}
