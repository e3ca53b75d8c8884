// Stand-in for the data relay and the BioRadio behind it: serves the device over TCP on a
// loopback host:port. It keeps a configuration (Get/Set 0x01 and 0x02 answer from it), a device
// clock, the battery voltage, and streams StandInPacketBuilder's packets between start and stop.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;

namespace BcDataRelay
{
    public class StandInRelayServer : IDisposable
    {
        /// <summary>The identity the device answers (Get Identity); its kind comes first.</summary>
        public const string IdentityText = "BioRadio StandIn";

        private readonly object sync = new object();
        private readonly ConfigurationBlocks blocks;
        private TimeSpan clockOffset = TimeSpan.Zero;
        private int markerPressed;
        private ushort nextPacketId;
        private TcpListener listener;
        private readonly System.Collections.Generic.List<Session> sessions = new System.Collections.Generic.List<Session>();

        public StandInRelayServer(BioRadioConfiguration config = null)
        {
            blocks = new ConfigurationBlocks(config ?? DefaultConfiguration());
        }

        /// <summary>Four 24-bit bio-potential channels (gain 1) at 500 Hz; nothing else enabled.</summary>
        public static BioRadioConfiguration DefaultConfiguration()
        {
            var config = new BioRadioConfiguration { Name = "StandIn", SampleRate = 500 };
            foreach (var channel in config.BioPotentialChannels.Take(4))
            {
                channel.Enabled = true;
                channel.Gain = 1;
                channel.BitResolution = 24;
            }
            return config;
        }

        /// <summary>The configuration the device keeps (as last set).</summary>
        public BioRadioConfiguration Configuration
        {
            get { lock (sync) return blocks.ToConfiguration(); }
        }

        public int Port { get; private set; }

        /// <summary>Listens on host:port (port 0: a free one, see Port) and serves every client that connects.</summary>
        public void Start(string host, int port)
        {
            listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "bcdatarelay accept" }.Start();
        }

        /// <summary>The event-marker button: bit 15 of the next status word streamed.</summary>
        public void PressEventMarker()
        {
            Interlocked.Exchange(ref markerPressed, 1);
        }

        /// <summary>Stops listening and drops every connection (as a device switched off).</summary>
        public void Stop()
        {
            listener?.Stop();
            lock (sessions)
            {
                foreach (var session in sessions)
                    session.Close();
                sessions.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var session = new Session(this, listener.AcceptTcpClient());
                    lock (sessions)
                        sessions.Add(session);
                    new Thread(session.Run) { IsBackground = true, Name = "bcdatarelay session" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private class Session
        {
            private readonly StandInRelayServer server;
            private readonly TcpClient client;
            private readonly Stream stream;
            private readonly object writeLock = new object();
            private volatile bool streaming;
            private Thread streamThread;

            public Session(StandInRelayServer server, TcpClient client)
            {
                this.server = server;
                this.client = client;
                client.NoDelay = true;
                stream = client.GetStream();
            }

            public void Close()
            {
                streaming = false;
                client.Close();
            }

            public void Run()
            {
                try
                {
                    while (true)
                    {
                        DeviceDataPacket command;
                        try
                        {
                            command = HardwareLinkHandler.ReadPacket(stream, true);
                        }
                        catch (InvalidDataException)
                        {
                            continue;
                        }
                        if (command == null)
                            break;
                        if (command.Data == null || command.Data.Length == 0)
                            continue;
                        DeviceDataPacket reply = Answer(command);
                        if (reply != null)
                            Send(reply);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                finally
                {
                    Close();
                    lock (server.sessions)
                        server.sessions.Remove(this);
                }
            }

            private DeviceDataPacket Answer(DeviceDataPacket command)
            {
                byte sub = command.Data[0];
                byte[] data = new byte[] { sub };
                switch (command.Command)
                {
                    case DeviceDataPacket.DeviceCommand.Get:
                        data = Get(command.Data);
                        break;
                    case DeviceDataPacket.DeviceCommand.Set:
                        Set(command.Data);
                        break;
                    case DeviceDataPacket.DeviceCommand.VendorSpecific:
                        if (sub == DeviceCommandCodes.StreamStart)
                            StartStreaming();
                        else if (sub == DeviceCommandCodes.StreamStop)
                            StopStreaming();
                        break;
                    default:
                        return null;
                }
                return new DeviceDataPacket { Command = command.Command, Data = data };
            }

            private byte[] Get(byte[] request)
            {
                byte sub = request[0];
                lock (server.sync)
                {
                    if (sub == DeviceCommandCodes.GlobalBlock)
                        return new[] { sub }.Concat(server.blocks.Global).ToArray();
                    if (sub == DeviceCommandCodes.ChannelBlock && request.Length > 1 && request[1] >= 1 && request[1] <= 20)
                        return new[] { sub }.Concat(server.blocks.Channels[request[1] - 1]).ToArray();
                    if (sub == DeviceCommandCodes.DeviceTime)
                    {
                        DateTime now = DateTime.Now + server.clockOffset;
                        return new byte[] { sub, (byte)(now.Year >> 8), (byte)now.Year, (byte)now.Month, (byte)now.Day,
                            (byte)now.Hour, (byte)now.Minute, (byte)now.Second };
                    }
                    if (sub == DeviceCommandCodes.Status)
                    {
                        int battery = StandInPacketBuilder.BatteryVoltageCounts;
                        return new byte[] { sub, 0, 0, 0, 0, (byte)(battery >> 8), (byte)battery, 0 };
                    }
                    if (sub == DeviceCommandCodes.Identity)
                        return new[] { sub }.Concat(Encoding.ASCII.GetBytes(IdentityText)).ToArray();
                }
                return new[] { sub };
            }

            private void Set(byte[] request)
            {
                byte sub = request[0];
                lock (server.sync)
                {
                    if (sub == DeviceCommandCodes.GlobalBlock && request.Length >= 19)
                        server.blocks.Global = request.Skip(1).Take(18).ToArray();
                    else if (sub == DeviceCommandCodes.ChannelBlock && request.Length > 2 && request[1] >= 1 && request[1] <= 20)
                        server.blocks.Channels[request[1] - 1] = request.Skip(1).ToArray();
                    else if (sub == DeviceCommandCodes.DeviceTime && request.Length >= 8)
                    {
                        var time = new DateTime((request[1] << 8) | request[2], request[3], request[4], request[5], request[6], request[7]);
                        server.clockOffset = time - DateTime.Now;
                    }
                }
            }

            private void StartStreaming()
            {
                if (streaming)
                    return;
                streaming = true;
                var builder = new StandInPacketBuilder(server.Configuration);
                streamThread = new Thread(() => StreamPackets(builder)) { IsBackground = true, Name = "bcdatarelay stream" };
                streamThread.Start();
            }

            private void StopStreaming()
            {
                streaming = false;
                streamThread?.Join(1000);
            }

            /// <summary>Packet n of the stream leaves 8 n ms after start.</summary>
            private void StreamPackets(StandInPacketBuilder builder)
            {
                var clock = Stopwatch.StartNew();
                try
                {
                    for (long n = 0; streaming; n++)
                    {
                        long wait = n * 8 - clock.ElapsedMilliseconds;
                        if (wait > 0)
                            Thread.Sleep((int)wait);
                        if (!streaming)
                            break;
                        bool marker = Interlocked.Exchange(ref server.markerPressed, 0) == 1;
                        ushort id;
                        lock (server.sync)
                            id = server.nextPacketId++;
                        Send(builder.Build(n, id, marker));
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }

            private void Send(DeviceDataPacket packet)
            {
                byte[] bytes = HardwareLinkHandler.Frame(packet, true);
                lock (writeLock)
                    stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
