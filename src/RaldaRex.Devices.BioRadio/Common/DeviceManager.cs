using System;
using System.Globalization;
using RaldaRex.Devices.Common.TransportLayer;

namespace RaldaRex.Devices.Common
{
    public interface IDeviceManager<T> where T : DaqDevice
    {
        T GetBluetoothDevice(long macID);

        VirtualDeviceAdapter CreateVirtualDevice(string fileName);
    }

    /// <summary>Finds and opens devices of one kind.</summary>
    public abstract class DeviceManager<T> : IDeviceManager<T> where T : DaqDevice
    {
        public abstract T GetBluetoothDevice(long macID);

        public abstract VirtualDeviceAdapter CreateVirtualDevice(string fileName);

        /// <summary>Builds the device of the given kind on an open link.</summary>
        internal abstract T CreateSpecificDevice(DeviceTypeCode deviceType, string deviceId, HardwareLinkHandler handler);

        /// <summary>
        /// Opens the device behind the data relay at "host:port". The device's identity (which
        /// starts with its kind, e.g. "BioRadio") becomes its id; throws when nothing answers there.
        /// </summary>
        public T GetTcpDevice(string address)
        {
            int colon = address.LastIndexOf(':');
            if (colon <= 0)
                throw new FormatException("Expected host:port, got '" + address + "'.");
            var transport = new TcpTransport(address.Substring(0, colon), int.Parse(address.Substring(colon + 1), CultureInfo.InvariantCulture));
            var handler = new HardwareLinkHandler(transport);
            try
            {
                handler.Open();
                string deviceId = DaqDevice.ReadDeviceIdentity(handler);
                foreach (DeviceTypeCode deviceType in Enum.GetValues(typeof(DeviceTypeCode)))
                {
                    if (deviceId.StartsWith(deviceType.ToString(), StringComparison.OrdinalIgnoreCase))
                        return CreateSpecificDevice(deviceType, deviceId, handler);
                }
                throw new NotSupportedException("Unknown device '" + deviceId + "' at " + address + ".");
            }
            catch
            {
                handler.Close();
                throw;
            }
        }
    }
}
