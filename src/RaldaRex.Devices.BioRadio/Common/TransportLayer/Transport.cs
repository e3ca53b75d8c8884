using System;

namespace RaldaRex.Devices.Common.TransportLayer
{
    /// <summary>Delivers bytes that arrived from the device.</summary>
    public delegate void BytesReceivedHandler(byte[] buffer, int offset, int count);

    /// <summary>
    /// A byte path to a device. Bytes from the device are raised through BytesReceived on the
    /// thread that delivers them.
    /// </summary>
    public abstract class Transport
    {
        public event BytesReceivedHandler BytesReceived;

        public abstract void Open();

        public abstract void Close();

        /// <summary>Sends bytes to the device.</summary>
        public abstract void Write(byte[] buffer, int offset, int count);

        protected void OnBytesReceived(byte[] buffer, int offset, int count)
        {
            BytesReceived?.Invoke(buffer, offset, count);
        }
    }
}
