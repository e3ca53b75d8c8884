/*
 * Test double for a BioRadio device whose Connect and Disconnect only flip IsConnected, with its
 * link over an in-memory RingBufferTransport instead of hardware.
 */
using RaldaRex.Devices.BioRadio.Signals;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
namespace RaldaRex.Devices.BioRadio.DeviceMocks
{
    class MockBioRadioDevice : BioRadioDevice
    {
        public override bool Connect()
        {
            this.IsConnected = true;
            // Connect always reports success.
            return true;
        }

        public override void Disconnect()
        {
            this.IsConnected = false;
        }

        public MockBioRadioDevice()
        {
            this.Connection = new HardwareLinkHandler(new RingBufferTransport());
            InitializeSignalGroups(null);
        }
    }
}
