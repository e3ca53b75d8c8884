/*
 * Runs BioRadioDevice end to end through BioRadioDeviceManager against a StandInRelayServer that
 * each test instance starts on a free loopback port. Open registers every device so that Dispose
 * can disconnect it before the server stops. Dispose also clears BLUETOOTH_STANDIN_DEVICES, which
 * the Bluetooth tests set. Acquire drains every signal while streaming, and the tests compare
 * sample counts against elapsed time, configurations, battery, device time, discovery and error
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BcDataRelay;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using Xunit;

namespace BioCapture.Tests.Devices
{
    /// <summary>A BioRadio through the data relay and the Bluetooth stand-in, against the device stand-in on a free loopback port.</summary>
    public class RelayDeviceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and device
        /// list.
        /// </summary>
        private readonly StandInRelayServer server = new StandInRelayServer();
        private readonly List<BioRadioDevice> devices = new List<BioRadioDevice>();

        public RelayDeviceTests()
        {
            // Port 0 asks for a free port, and the chosen one is read back later from server.Port.
            server.Start("127.0.0.1", 0);
        }

        public void Dispose()
        {
            foreach (var device in devices)
                try { device.Disconnect(); } catch (Exception) { }
            server.Stop();
            // Clearing the variable keeps one test's Bluetooth mapping from reaching later tests.
            Environment.SetEnvironmentVariable("BLUETOOTH_STANDIN_DEVICES", null);
        }

        BioRadioDevice Open()
        {
            var device = new BioRadioDeviceManager().GetTcpDevice("127.0.0.1:" + server.Port);
            devices.Add(device);
            return device;
        }

        /// <summary>
        /// Builds one list per signal across all groups, drains each signal every 50 ms while
        /// streaming, then drains once more after StopAcquisition so samples buffered at the stop
        /// are counted. seconds is read after the stop, so it spans the start, the loop and the
        /// stop.
        /// </summary>
        static Dictionary<Signal, List<double>> Acquire(BioRadioDevice device, int milliseconds, out double seconds)
        {
            var samples = device.SignalGroups.SelectMany(g => g).ToDictionary(s => s, s => new List<double>());
            var clock = Stopwatch.StartNew();
            device.StartAcquisition();
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Thread.Sleep(50);
                foreach (var pair in samples)
                    pair.Value.AddRange(pair.Key.GetScaledValueArray());
            }
            device.StopAcquisition();
            seconds = clock.Elapsed.TotalSeconds;
            foreach (var pair in samples)
                pair.Value.AddRange(pair.Key.GetScaledValueArray());
            return samples;
        }

        [Fact]
        public void OpenedThroughTheRelayItReadsTheStandInsConfiguration()
        {
            var device = Open();

            // Without SetConfiguration, the device reads back the server's DefaultConfiguration,
            // which gives 4 biopotential signals.
            Assert.Equal(StandInRelayServer.DefaultConfiguration(), device.GetConfiguration());
            Assert.Equal(4, device.BioPotentialSignals.Count());
        }

        [Fact]
        public void AProgrammedConfigurationStreamsTheWaveformAtItsRate()
        {
            var device = Open();
            var config = SdCardPlaybackTests.MixedConfiguration();
            // The rate is set to 1000, so about 1000 samples per elapsed second are expected on
            // each biopotential signal.
            config.SampleRate = 1000;

            device.SetConfiguration(config);
            var samples = Acquire(device, 1000, out double seconds);

            Assert.Equal(config, server.Configuration);
            Assert.Equal(new[] { 3, 6, 3, 1 }, new[] { device.BioPotentialSignals, device.MemsSignals, device.PulseOxSignals, device.AuxiliarySignals }.Select(g => g.Count()));
            int count = samples[device.BioPotentialSignals.First()].Count;
            // The band is asymmetric: for seconds = 1.05 it runs from 650 to 1150. This tolerates
            // start-up lag but rejects a doubled stream.
            Assert.InRange(count, 1000 * (seconds - 0.4), 1000 * (seconds + 0.1));
            SdCardPlaybackTests.AssertWaveform(device, samples, 1000);
            Assert.Equal(0UL, device.DroppedPacketCount);
        }

        [Fact]
        public void AStartThatFailsAndIsTriedAgainStreamsEachSampleOnce()
        {
            var device = Open();
            device.LockDevice();
            // The server restarts on the same port after the stop, so the device's address still
            // works after Disconnect and Connect.
            int port = server.Port;
            server.Stop();
            Assert.ThrowsAny<Exception>(() => device.StartAcquisition());
            device.Disconnect();
            server.Start("127.0.0.1", port);
            device.Connect();

            var samples = Acquire(device, 1000, out double seconds);

            // At the expected 500 samples per second and seconds = 1.05, the range is 325 to 575;
            // samples streamed twice after the retry (about 1050) fall outside it.
            Assert.InRange(samples[device.BioPotentialSignals.First()].Count, 500 * (seconds - 0.4), 500 * (seconds + 0.1));
        }

        [Fact]
        public void ItReportsBatteryAndKeepsTheDeviceTime()
        {
            var device = Open();

            // The voltage is compared to 6 decimal places against BatteryVoltageCounts times
            // 0.00244.
            Assert.Equal(StandInPacketBuilder.BatteryVoltageCounts * 0.00244, device.GetBatteryInfo().Voltage, 6);
            device.SetDeviceTime();
            // The device time must read back within 3 seconds of local time, either way.
            Assert.InRange((device.GetDeviceTime() - DateTime.Now).TotalSeconds, -3, 3);
        }

        [Fact]
        public void BluetoothDiscoversTheNamedStandInAndOpensIt()
        {
            // The value gives an address, a name after "=", and a host and port after "@",
            // pointing the Bluetooth path at the running server.
            Environment.SetEnvironmentVariable("BLUETOOTH_STANDIN_DEVICES", "0x00A0B1C2D3E4=BioRadio StandIn@127.0.0.1:" + server.Port);
            var manager = new BioRadioDeviceManager();

            var found = manager.DiscoverBluetoothDevices();
            var device = manager.GetBluetoothDevice(0x00A0B1C2D3E4);
            devices.Add(device);

            Assert.Equal("BioRadio StandIn", Assert.Single(found).Name);
            Assert.Equal(StandInRelayServer.DefaultConfiguration(), device.GetConfiguration());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ABluetoothAddressThatAnswersNothingFails(bool named)
        {
            // Starting and then stopping a listener gives a port that nothing listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // When named is false the variable is not set here, and both paths must fail with the
            // same message.
            if (named)
                Environment.SetEnvironmentVariable("BLUETOOTH_STANDIN_DEVICES", "0x00A0B1C2D3E4=BioRadio StandIn@127.0.0.1:" + closedPort);

            var e = Assert.ThrowsAny<Exception>(() => new BioRadioDeviceManager().GetBluetoothDevice(0x00A0B1C2D3E4));
            Assert.Equal("Unable to connect to specified address.", e.Message);
        }

        [Fact]
        public void StoppingTheStandInMidStreamEndsInDeviceDisconnected()
        {
            var device = Open();
            var errors = new List<CommunicationErrorArgs.DaqDeviceError>();
            device.CommunicationError += (s, e) => { lock (errors) errors.Add(e.Error); };

            device.StartAcquisition();
            Thread.Sleep(200);
            server.Stop();
            // Waits up to 100 × 100 ms = 10 s for DeviceDisconnected and stops early once it
            // appears.
            for (int i = 0; i < 100 && !errors.Contains(CommunicationErrorArgs.DaqDeviceError.DeviceDisconnected); i++)
                Thread.Sleep(100);

            Assert.Contains(CommunicationErrorArgs.DaqDeviceError.DeviceDisconnected, errors);
            // After reporting the disconnect, the device must also show that it is no longer
            // acquiring.
            Assert.False(device.IsAcquiring);
        }
    }
}
