using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RaldaRex.Devices.Common.TransportLayer;

namespace RaldaRex.Devices.Common
{
    /// <summary>Receives a streamed data packet (DeviceCommand.Vendor_0xb0).</summary>
    public delegate void DataMessageHandler(DeviceDataPacket packet);

    /// <summary>
    /// The device link over a transport, and the one place that frames and unframes packets.
    /// Frame: 0xAA, command, data length (2 bytes big-endian), data, then, when checksums are used,
    /// a 16-bit big-endian checksum = (command + both length bytes + every data byte) &amp; 0xFFFF.
    /// Bytes the transport delivers are unframed and dispatched on the thread that delivers them.
    /// </summary>
    public class HardwareLinkHandler
    {
        public const byte StartByte = 0xAA;
        private const int HeaderLength = 4;

        private readonly Transport transport;
        private readonly object receiveLock = new object();
        private readonly List<byte> pending = new List<byte>();

        private readonly object sendLock = new object();
        private readonly object replyLock = new object();
        private DeviceDataPacket awaitedRequest;
        private DeviceDataPacket reply;

        public HardwareLinkHandler(Transport transport)
        {
            this.transport = transport;
            UsesChecksum = true;
            transport.BytesReceived += OnBytesReceived;
        }

        public bool UsesChecksum { get; set; }

        /// <summary>Streamed data packets, raised on the thread that delivered their bytes.</summary>
        public event DataMessageHandler DataMessageReceived;

        public void Open()
        {
            transport.Open();
        }

        public void Close()
        {
            transport.Close();
        }

        /// <summary>
        /// Sends the command and returns the first packet received after it with the same command
        /// and first data byte. Waits timeoutMs for it, sending again up to retries times in all;
        /// throws TimeoutException when no reply came.
        /// </summary>
        public DeviceDataPacket SendCommand(DeviceDataPacket packet, int retries, int timeoutMs)
        {
            byte[] frame = Frame(packet, UsesChecksum);
            lock (sendLock)
            {
                try
                {
                    for (int attempt = 0; attempt < Math.Max(1, retries); attempt++)
                    {
                        lock (replyLock)
                        {
                            awaitedRequest = packet;
                            reply = null;
                        }
                        transport.Write(frame, 0, frame.Length);
                        lock (replyLock)
                        {
                            if (reply == null)
                                Monitor.Wait(replyLock, timeoutMs);
                            if (reply != null)
                                return reply;
                        }
                        Trace.WriteLineIf(TraceManager.Switch.TraceWarning,
                            string.Format("HardwareLinkHandler: no reply to {0} 0x{1:X2} (attempt {2})", packet.Command, FirstByte(packet), attempt + 1));
                    }
                }
                finally
                {
                    lock (replyLock)
                        awaitedRequest = null;
                }
            }
            throw new TimeoutException(string.Format("The device did not answer {0} 0x{1:X2}.", packet.Command, FirstByte(packet)));
        }

        private static int FirstByte(DeviceDataPacket packet)
        {
            return (packet.Data != null && packet.Data.Length > 0) ? packet.Data[0] : -1;
        }

        private void OnBytesReceived(byte[] buffer, int offset, int count)
        {
            lock (receiveLock)
            {
                for (int i = 0; i < count; i++)
                    pending.Add(buffer[offset + i]);

                while (true)
                {
                    int start = pending.IndexOf(StartByte);
                    if (start < 0)
                    {
                        pending.Clear();
                        return;
                    }
                    pending.RemoveRange(0, start);
                    if (pending.Count < HeaderLength)
                        return;
                    int frameLength = HeaderLength + ((pending[2] << 8) | pending[3]) + (UsesChecksum ? 2 : 0);
                    if (pending.Count < frameLength)
                        return;

                    DeviceDataPacket packet;
                    try
                    {
                        packet = ReadPacket(new MemoryStream(pending.GetRange(0, frameLength).ToArray()), UsesChecksum);
                    }
                    catch (InvalidDataException)
                    {
                        // Not a frame after all: look for the next start byte.
                        pending.RemoveAt(0);
                        continue;
                    }
                    pending.RemoveRange(0, frameLength);
                    Dispatch(packet);
                }
            }
        }

        private void Dispatch(DeviceDataPacket packet)
        {
            if (packet.Command == DeviceDataPacket.DeviceCommand.Vendor_0xb0)
            {
                try
                {
                    DataMessageReceived?.Invoke(packet);
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(TraceManager.Switch.TraceError, "HardwareLinkHandler: data packet handler failed: " + e);
                }
                return;
            }

            lock (replyLock)
            {
                if (awaitedRequest != null && reply == null && packet.Command == awaitedRequest.Command &&
                    packet.Data != null && packet.Data.Length > 0 && FirstByte(awaitedRequest) == packet.Data[0])
                {
                    reply = packet;
                    Monitor.PulseAll(replyLock);
                }
            }
        }

        /// <summary>The frame of a packet, as the device link carries it.</summary>
        public static byte[] Frame(DeviceDataPacket packet, bool usesChecksum)
        {
            byte[] data = packet.Data ?? new byte[0];
            byte[] frame = new byte[HeaderLength + data.Length + (usesChecksum ? 2 : 0)];
            frame[0] = StartByte;
            frame[1] = (byte)packet.Command;
            frame[2] = (byte)(data.Length >> 8);
            frame[3] = (byte)data.Length;
            Buffer.BlockCopy(data, 0, frame, HeaderLength, data.Length);
            if (usesChecksum)
            {
                int checksum = Checksum(frame, HeaderLength + data.Length);
                frame[frame.Length - 2] = (byte)(checksum >> 8);
                frame[frame.Length - 1] = (byte)checksum;
            }
            return frame;
        }

        /// <summary>
        /// Reads the next framed packet from the stream (skipping bytes before a start byte).
        /// Blocks until it is complete; returns null at the end of the stream; throws
        /// InvalidDataException on a bad checksum.
        /// </summary>
        public static DeviceDataPacket ReadPacket(Stream stream, bool usesChecksum)
        {
            int b;
            do
            {
                b = stream.ReadByte();
                if (b < 0)
                    return null;
            } while (b != StartByte);

            byte[] header = ReadExactly(stream, HeaderLength - 1);
            if (header == null)
                return null;
            int length = (header[1] << 8) | header[2];
            byte[] rest = ReadExactly(stream, length + (usesChecksum ? 2 : 0));
            if (rest == null)
                return null;

            byte[] data = new byte[length];
            Buffer.BlockCopy(rest, 0, data, 0, length);
            if (usesChecksum)
            {
                byte[] frame = new byte[HeaderLength + length];
                frame[0] = StartByte;
                Buffer.BlockCopy(header, 0, frame, 1, header.Length);
                Buffer.BlockCopy(data, 0, frame, HeaderLength, length);
                int expected = (rest[length] << 8) | rest[length + 1];
                if (Checksum(frame, frame.Length) != expected)
                    throw new InvalidDataException("Bad checksum in a device packet.");
            }
            return new DeviceDataPacket { Command = (DeviceDataPacket.DeviceCommand)header[0], Data = data };
        }

        /// <summary>Sum of the command, length and data bytes (every byte after the start byte).</summary>
        private static int Checksum(byte[] frame, int length)
        {
            int sum = 0;
            for (int i = 1; i < length; i++)
                sum += frame[i];
            return sum & 0xFFFF;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                    return null;
                done += read;
            }
            return buffer;
        }
    }
}
