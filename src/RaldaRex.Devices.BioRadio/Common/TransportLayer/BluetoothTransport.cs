using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bluetooth;

namespace RaldaRex.Devices.Common.TransportLayer
{
    /// <summary>A Bluetooth device found by discovery.</summary>
    public class BluetoothDeviceInfo
    {
        public long Address { get; set; }

        public string Name { get; set; }
    }

    /// <summary>The serial stream of a Bluetooth device, given its address.</summary>
    public class BluetoothTransport : StreamTransport
    {
        public BluetoothTransport(long address)
        {
            Address = address;
        }

        public long Address { get; private set; }

        /// <summary>The nearby devices whose name starts with the given name, at most maxDevices of them.</summary>
        public static IEnumerable<BluetoothDeviceInfo> SearchDevices(string name, int maxDevices)
        {
            return BluetoothStandIn.Discover()
                .Where(d => d.Name != null && d.Name.StartsWith(name))
                .Take(maxDevices)
                .Select(d => new BluetoothDeviceInfo { Address = d.Address, Name = d.Name })
                .ToList();
        }

        protected override Stream OpenStream()
        {
            return BluetoothStandIn.Connect(Address);
        }
    }
}
