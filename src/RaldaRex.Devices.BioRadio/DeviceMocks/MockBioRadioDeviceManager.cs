/*
 * Device manager for tests that hands out new MockBioRadioDevice objects instead of finding
 * hardware. Virtual devices and COM ports are not supported and throw.
 */
using System;
using System.Collections.Generic;
using RaldaRex.Devices.Common;

namespace RaldaRex.Devices.BioRadio.DeviceMocks
{
    class MockBioRadioDeviceManager : IDeviceManager<BioRadioDevice>
    {
        #region IDeviceManager Members

        public VirtualDeviceAdapter CreateVirtualDevice(string fileName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<BioRadioDevice> GetDevices()
        {
            // Discovery finds nothing: the list is always empty.
            return new List<MockBioRadioDevice>();
        }

        public BioRadioDevice GetFirstDevice()
        {
            return new MockBioRadioDevice();
        }

        public BioRadioDevice GetBluetoothDevice(long macID)
        {
            // macID is ignored; each call returns a new mock.
            return new MockBioRadioDevice();
        }

        public BioRadioDevice GetDeviceByComPort(string comPort)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
