/*
 * Finds BioRadio devices over Bluetooth, opens a device at a Bluetooth address, and builds
 * playback devices from recorded files. A live device is a BioRadioDevice on a HardwareLinkHandler
 * that wraps a BluetoothTransport. A playback device instead wraps a RingBufferTransport. It is
 * returned inside a VirtualDeviceAdapter together with the open file stream, the recording's start
 * time and the configuration decoded from the recording's 3072-byte header.
 * ChannelConfigurationFactory turns the channel blocks in that header into typed configurations.
 */
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace RaldaRex.Devices.BioRadio
{
    /// <summary>
    /// Provides functions to discover and connect BioRadio devices.
    /// </summary>
    public class BioRadioDeviceManager : DeviceManager<BioRadioDevice>
    {
        private const string _VALID_DEVICE_NAME = "BioRadio";

        /// <summary>
        /// deviceType is ignored: every device this manager builds is a BioRadioDevice on the given
        /// link.
        /// </summary>
        internal override BioRadioDevice CreateSpecificDevice(DeviceTypeCode deviceType, string deviceId, HardwareLinkHandler handler)
        {
            return new BioRadioDevice(handler, deviceId);
        }

        /// <summary>
        /// Gets a BioRadioDevice over Bluetooth, given the device macid
        /// </summary>    
        public override BioRadioDevice GetBluetoothDevice(long macID)
        {
            BluetoothTransport bluetoothTransport = new BluetoothTransport(macID);
            HardwareLinkHandler linkHandler = new HardwareLinkHandler(bluetoothTransport);
            BioRadioDevice newDevice = null;

            try
            {
                // The device id is empty here. If the constructor throws, both the link and the
                // transport are closed first. A wrapping exception that carries the original as
                // its inner exception is then thrown.
                newDevice = new BioRadioDevice(linkHandler, "");
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(TraceManager.Switch.TraceError, "BioRadioDevice:GetBluetoothDevice() exception:" + e.Message);
                newDevice = null;
                linkHandler.Close();
                bluetoothTransport.Close();
                linkHandler = null;
                bluetoothTransport = null;
                throw new Exception("Unable to connect to specified address.",e);
            }

            return newDevice;
        }

        public BluetoothDeviceInfo[] DiscoverBluetoothDevices()
        {
            // Searches for devices that match the BioRadio name filter, passing 5 as the search's
            // second argument, and copies the results into an array.
            return BluetoothTransport.SearchDevices(_VALID_DEVICE_NAME, 5).ToArray<BluetoothDeviceInfo>();
        }

        /// <summary>
        /// Creates a "VirtualDevice" that you can use as if it were an actual device 
        /// connected to a transport.  However, the actual device transport method 
        /// will instead read data from a file.
        /// You will use this device to play back previously collected data.
        /// </summary>
        /// <returns>A VirtualDeviceAdapter that will read data from the specified file.</returns>
        public override VirtualDeviceAdapter CreateVirtualDevice(string fileName)
        {
            // The stream is not closed here. It is handed to the adapter at the end, positioned
            // past the header bytes just read.
            var fs = File.OpenRead(fileName);
            byte[] buffer = new byte[3072];
            // Header layout used below: bytes 2–5 hold the file marker and 6–12 the start time.
            // Bytes 13–30 hold the global configuration. Then come 20 channel blocks of 128 bytes
            // from offset 31, ending at offset 2591, inside the 3072-byte buffer.
            fs.Read(buffer, 0, 3072);
            string fileMarker = Encoding.UTF8.GetString(buffer, 0x2, 4);
            // The year is big-endian over two bytes: 0x01 then 0x02 gives 258.
            int year = (buffer[6] << 8) | buffer[7];
            int month = buffer[8];
            int day = buffer[9];
            int hour = buffer[10];
            int minute = buffer[11];
            int second = buffer[12];
            DateTime startTime;
            try
            {
                startTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Time fields that form no valid date yield DateTime.MinValue instead of failing
                // the load.
                startTime = DateTime.MinValue;
            }
            
            // The 18 bytes are the 16-byte name, the flag byte and the sample-rate multiplier, the
            // layout that BioRadioConfiguration's byte constructor reads.
            BioRadioConfiguration initialConfig = new BioRadioConfiguration((buffer.Skip(13)).Take(18).ToArray());
            byte[] chanArray = new byte[128];
            for (int c = 0; c < 20; c++)
            {
                // Block c starts at 31 + 128·c, so block 2 begins at offset 287.
                Buffer.BlockCopy(buffer, 31+128*c, chanArray,0,128);
                var chan = ChannelConfigurationFactory.GetChannelConfiguration(chanArray);
                // The channel indexer ignores assignments below index 10. So the fixed
                // bio-potential, event marker and MEMS slots are copied into with AssignFrom,
                // while external sensor slots take the new object itself.
                if (c < 10)
                    initialConfig.Channels[c].AssignFrom(chan);
                else
                    initialConfig.Channels[c] = chan;
            }

            // 16384 * 64 is 1,048,576 bytes. The device's link and the adapter are both given this
            // same transport.
            RingBufferTransport newTransport = new RingBufferTransport(16384 * 64);
            BioRadioDevice newDevice = new BioRadioDevice(new HardwareLinkHandler(newTransport), fileMarker, initialConfig);            
            VirtualDeviceAdapter adapter = new VirtualDeviceAdapter(newDevice, newTransport, fs, startTime);            

            return adapter;
        }

        #region IDisposable Members

        /// <summary>
        /// Only traces entry and exit; nothing is released.
        /// </summary>
        public void Dispose()
        {
            TraceManager.FunctionEntry(TraceLevel.Info, this, "Dispose()");
            TraceManager.FunctionExit();
        }

        #endregion
    }
}
