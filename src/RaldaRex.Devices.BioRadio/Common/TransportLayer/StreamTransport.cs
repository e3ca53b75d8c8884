using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace RaldaRex.Devices.Common.TransportLayer
{
    /// <summary>
    /// A transport over a connected stream: a background thread reads it and hands what it reads
    /// to the link on that thread. The stream ends on Close or when the far end goes away.
    /// </summary>
    public abstract class StreamTransport : Transport
    {
        private readonly object sync = new object();
        private Stream stream;

        /// <summary>Opens the stream to the device; throws IOException when it can't.</summary>
        protected abstract Stream OpenStream();

        public override void Open()
        {
            lock (sync)
            {
                if (stream != null)
                    return;
                Stream opened = OpenStream();
                stream = opened;
                new Thread(() => ReadLoop(opened)) { IsBackground = true, Name = GetType().Name + " reader" }.Start();
            }
        }

        public override void Close()
        {
            Stream closing;
            lock (sync)
            {
                closing = stream;
                stream = null;
            }
            closing?.Close();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Stream current;
            lock (sync)
                current = stream;
            if (current == null)
                throw new IOException("The transport is not open.");
            current.Write(buffer, offset, count);
        }

        private void ReadLoop(Stream source)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int read;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    OnBytesReceived(buffer, 0, read);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            Trace.WriteLineIf(TraceManager.Switch.TraceInfo, GetType().Name + ": stream ended");
            lock (sync)
            {
                if (stream == source)
                    stream = null;
            }
            source.Close();
        }
    }
}
