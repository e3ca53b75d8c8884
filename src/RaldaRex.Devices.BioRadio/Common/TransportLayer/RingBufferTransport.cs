using System;
using System.IO;

namespace RaldaRex.Devices.Common.TransportLayer
{
    /// <summary>
    /// An in-memory transport: bytes written to it go into a ring buffer and are handed to the link
    /// at once, on the writing thread. It plays recorded device bytes into a link.
    /// </summary>
    public class RingBufferTransport : Transport
    {
        private const int DefaultCapacity = 16384;
        private readonly object sync = new object();
        private readonly byte[] ring;
        private int head;
        private int count;

        public RingBufferTransport() : this(DefaultCapacity) { }

        public RingBufferTransport(int capacity)
        {
            ring = new byte[capacity];
        }

        public override void Open() { }

        public override void Close() { }

        /// <summary>
        /// Puts the bytes into the ring and hands them to the link. Throws
        /// InternalBufferOverflowException when they don't fit.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (sync)
            {
                if (count > ring.Length - this.count)
                    throw new InternalBufferOverflowException("The ring buffer can't hold " + count + " more bytes.");
                for (int i = 0; i < count; i++)
                    ring[(head + this.count + i) % ring.Length] = buffer[offset + i];
                this.count += count;

                while (this.count > 0)
                {
                    int run = Math.Min(this.count, ring.Length - head);
                    int start = head;
                    head = (head + run) % ring.Length;
                    this.count -= run;
                    OnBytesReceived(ring, start, run);
                }
            }
        }
    }
}
