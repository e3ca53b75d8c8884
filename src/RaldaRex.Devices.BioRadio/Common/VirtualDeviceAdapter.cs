using System;
using System.IO;
using RaldaRex.Devices.Common.TransportLayer;

namespace RaldaRex.Devices.Common
{
    /// <summary>
    /// Plays a device recording (a header, then the device's packet stream) into a virtual device
    /// through a ring-buffer transport, one chunk at a time. It starts the device's (virtual)
    /// acquisition itself; the packets of each chunk are handled before FeedNextChunk returns.
    /// </summary>
    public class VirtualDeviceAdapter
    {
        private readonly RingBufferTransport transport;
        private readonly Stream recording;
        private readonly long dataLength;
        private long played;

        /// <summary>The recording is played from its current position (just after its header).</summary>
        public VirtualDeviceAdapter(DaqDevice device, RingBufferTransport transport, Stream recording, DateTime recordingStartTime)
        {
            BaseDevice = device;
            this.transport = transport;
            this.recording = recording;
            dataLength = recording.Length - recording.Position;
            RecordingStartTime = recordingStartTime;
            device.StartAcquisition();
        }

        public DaqDevice BaseDevice { get; private set; }

        public DateTime RecordingStartTime { get; private set; }

        public bool EndOfFileReached { get; private set; }

        /// <summary>How much of the packet stream has been played, 0 to 1.</summary>
        public double Progress
        {
            get
            {
                return dataLength <= 0 ? 1.0 : Math.Min(1.0, (double)played / dataLength);
            }
        }

        /// <summary>Plays up to byteCount more bytes of the recording; closes it at its end.</summary>
        public void FeedNextChunk(int byteCount)
        {
            if (EndOfFileReached)
                return;
            byte[] buffer = new byte[byteCount];
            int read = recording.Read(buffer, 0, byteCount);
            if (read > 0)
            {
                played += read;
                transport.Write(buffer, 0, read);
            }
            if (read <= 0 || played >= dataLength)
            {
                EndOfFileReached = true;
                recording.Close();
            }
        }
    }
}
