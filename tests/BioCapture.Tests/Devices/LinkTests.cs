/*
 * Exercises HardwareLinkHandler at three levels: Frame and ReadPacket on a plain stream,
 * SendCommand against a TCP loopback server on a background thread, and BioPotentialSignal
 * buffering and XML serialization. In the loopback test, the server thread and the test share the
 * received list. Unsolicited data packets go to DataMessageReceived while SendCommand waits for
 * the reply that matches its request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using Xunit;

namespace BioCapture.Tests.Devices
{
    public class LinkTests
    {
        static DeviceDataPacket Packet(DeviceDataPacket.DeviceCommand command, params byte[] data)
        {
            return new DeviceDataPacket { Command = command, Data = data };
        }

        [Fact]
        public void FramesReadBackAndABadChecksumIsRefused()
        {
            var stream = new MemoryStream();
            // The 300-byte payload counts 0 to 255 and then wraps to 0 to 43 when cast to byte,
            // which the check on Data[299] relies on (299 % 256 = 43).
            byte[] first = HardwareLinkHandler.Frame(Packet(DeviceDataPacket.DeviceCommand.Vendor_0xb0, Enumerable.Range(0, 300).Select(i => (byte)i).ToArray()), true);
            byte[] second = HardwareLinkHandler.Frame(Packet(DeviceDataPacket.DeviceCommand.Get, 0x04), true);
            stream.WriteByte(0x55); // noise before a start byte is skipped
            stream.Write(first, 0, first.Length);
            stream.Write(second, 0, second.Length);
            // MemoryStream.Write copies the bytes at the time of the call. The clean copy written
            // above stays intact, and only the third frame in the stream carries the flipped bit.
            second[4] ^= 0x01;
            stream.Write(second, 0, second.Length);
            stream.Position = 0;

            // All four reads share one stream and run in order. The third read throws
            // InvalidDataException on the altered frame, and the fourth returns null because no
            // bytes remain.
            DeviceDataPacket a = HardwareLinkHandler.ReadPacket(stream, true);
            DeviceDataPacket b = HardwareLinkHandler.ReadPacket(stream, true);
            Assert.Throws<InvalidDataException>(() => HardwareLinkHandler.ReadPacket(stream, true));
            // At end of stream ReadPacket returns null rather than throwing, and ServeDevice's
            // read loop depends on that to stop.
            Assert.Null(HardwareLinkHandler.ReadPacket(stream, true));

            Assert.Equal(DeviceDataPacket.DeviceCommand.Vendor_0xb0, a.Command);
            Assert.Equal(300, a.Data.Length);
            Assert.Equal(299 % 256, a.Data[299]);
            Assert.Equal(DeviceDataPacket.DeviceCommand.Get, b.Command);
            Assert.Equal(new byte[] { 0x04 }, b.Data);
        }

        /// <summary>
        /// A device on a loopback port that ignores the first `ignored` commands, then answers each
        /// with a data packet, a reply to another sub-command, and the reply (sub-command, 42).
        /// </summary>
        static void ServeDevice(TcpListener listener, int ignored, List<DeviceDataPacket> received)
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                DeviceDataPacket command;
                while ((command = HardwareLinkHandler.ReadPacket(stream, true)) != null)
                {
                    lock (received)
                        received.Add(command);
                    // received.Count already includes the command just added. With ignored = 1,
                    // the first command gets no answer and the second gets the three replies.
                    if (received.Count <= ignored)
                        continue;
                    // For a request whose first data byte is 0x03, the non-matching reply starts
                    // with 0x04 and the matching one carries {0x03, 42}. Reading command.Data[0]
                    // requires every command to carry at least one data byte.
                    foreach (var reply in new[] {
                        Packet(DeviceDataPacket.DeviceCommand.Vendor_0xb0, 0, 7),
                        Packet(command.Command, (byte)(command.Data[0] + 1), 1),
                        Packet(command.Command, command.Data[0], 42) })
                    {
                        byte[] frame = HardwareLinkHandler.Frame(reply, true);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
            }
        }

        [Theory]
        [InlineData(1, 3, true)]   // first attempt unanswered, the retry is answered
        [InlineData(5, 3, false)]  // never answered within the attempts: throws
        public void SendCommandRetriesAndReturnsOnlyTheMatchingReply(int ignored, int attempts, bool answered)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the transport.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var received = new List<DeviceDataPacket>();
            // Catching IOException ends the server thread quietly when the link drops during a
            // read. IsBackground keeps a blocked server thread from holding the test process open.
            var server = new Thread(() => { try { ServeDevice(listener, ignored, received); } catch (IOException) { } }) { IsBackground = true };
            server.Start();
            var link = new HardwareLinkHandler(new TcpTransport("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            var data = new List<DeviceDataPacket>();
            // The lock guards the list in case the event is raised on another thread than the one
            // that asserts on it.
            link.DataMessageReceived += p => { lock (data) data.Add(p); };
            try
            {
                link.Open();
                var request = Packet(DeviceDataPacket.DeviceCommand.Get, 0x03);
                if (answered)
                {
                    // With ignored = 1 and 3 attempts, the first send goes unanswered and the
                    // retry is answered. SendCommand must then pass over the data packet and the
                    // 0x04 reply and return {0x03, 42}.
                    DeviceDataPacket reply = link.SendCommand(request, attempts, 300);
                    Assert.Equal(new byte[] { 0x03, 42 }, reply.Data);
                    // Only two commands reached the server, so retrying stopped once a reply
                    // matched. The single data packet went to DataMessageReceived instead of being
                    // returned.
                    Assert.Equal(2, received.Count);
                    Assert.Equal(DeviceDataPacket.DeviceCommand.Vendor_0xb0, Assert.Single(data).Command);
                }
                else
                {
                    // With ignored = 5, none of the 3 attempts gets an answer, so each is sent
                    // once and the call ends in TimeoutException.
                    Assert.Throws<TimeoutException>(() => link.SendCommand(request, attempts, 200));
                    Assert.Equal(attempts, received.Count);
                }
            }
            finally
            {
                // Closing the link lets the server's read loop end; stopping the listener releases
                // the port even if no client was accepted.
                link.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void SignalBuffersUpToItsSizeAndDrainsScaled()
        {
            var group = new SignalGroup();
            var config = new BioPotentialChannelConfiguration { ChannelIndex = 1, Enabled = true, Gain = 1, BitResolution = 24 };
            // With 3 as the second argument, three samples are accepted and a fourth throws
            // InternalBufferOverflowException.
            var signal = new BioPotentialSignal(group, 3, 500, config);

            Assert.Same(signal, Assert.Single(group));
            // At gain 1 and 24 bits, scaling is linear in the raw value: 8388608 / 2 = 4194304
            // reads as 2.25 and -8388608 as -4.5, while RawPadValue reads as NaN.
            signal.AddSample(0, 8388608 / 2);
            signal.AddSample(0, BioRadioSignal.RawPadValue);
            signal.AddSample(0, -8388608);
            Assert.Throws<InternalBufferOverflowException>(() => signal.AddSample(0, 1));

            double[] values = signal.GetScaledValueArray();
            Assert.Equal(new[] { 2.25, double.NaN, -4.5 }, values);
            // GetScaledValueArray drains what it returns, so a second call straight after is
            // empty.
            Assert.Empty(signal.GetScaledValueArray());
            signal.AddSample(0, 1);
            // After Flush on RawDataStream, the sample just added is no longer returned.
            signal.RawDataStream.Flush();
            Assert.Empty(signal.GetScaledValueArray());
        }

        [Fact]
        public void SignalsSurviveAnXmlRoundTrip()
        {
            var group = new SignalGroup();
            var config = new BioPotentialChannelConfiguration { ChannelIndex = 2, Name = "EMG", Enabled = true, Gain = 4, BitResolution = 16 };
            var signal = new BioPotentialSignal(group, null, 2000, config) { Enabled = false };
            // The serializer is typed on the base list, so the element has to come back as
            // BioPotentialSignal for the IsType check to pass.
            var serializer = new XmlSerializer(typeof(List<BioRadioSignal>));
            var stream = new MemoryStream();
            serializer.Serialize(stream, new List<BioRadioSignal> { signal });
            stream.Position = 0;

            var back = Assert.Single((List<BioRadioSignal>)serializer.Deserialize(stream));

            Assert.IsType<BioPotentialSignal>(back);
            // At gain 4 the range is ±1.125, a quarter of the ±4.5 seen at gain 1 in the buffer
            // test. The units read "V", and the disabled flag survives the round trip.
            Assert.Equal(("EMG", "V", 1.125, -1.125, 2000, false), (back.Name, back.Units, back.MaxValue, back.MinValue, back.SamplesPerSecond, back.Enabled));
            // At 2000 samples per second the interval is 10,000,000 / 2000 = 5000 ticks.
            Assert.Equal(TimeSpan.FromTicks(5000), back.SampleInterval);
            Assert.Equal(config, back.Configuration);
        }
    }
}
