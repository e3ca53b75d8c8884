namespace RaldaRex.Devices.Common
{
    /// <summary>One packet of the device link: a command byte and its data.</summary>
    public class DeviceDataPacket
    {
        public enum DeviceCommand : byte
        {
            Get = 0x01,
            Set = 0x02,
            VendorSpecific = 0x03,
            /// <summary>Streamed data (packet id, status word, samples).</summary>
            Vendor_0xb0 = 0xB0
        }

        public DeviceCommand Command { get; set; }

        public byte[] Data { get; set; }
    }
}
