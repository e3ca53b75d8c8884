/*
 * Connects a TCP client to Host and Port when the base class opens the transport, and returns its
 * network stream for the reader thread and for writes. A failed connection closes the client and
 * is rethrown as IOException.
 */
using System.IO;
using System.Net.Sockets;

namespace RaldaRex.Devices.Common.TransportLayer
{
    /// <summary>The data relay at host:port, which passes the device's bytes both ways.</summary>
    public class TcpTransport : StreamTransport
    {
        public TcpTransport(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; private set; }

        public int Port { get; private set; }

        protected override Stream OpenStream()
        {
            var client = new TcpClient();
            try
            {
                client.Connect(Host, Port);
            }
            catch (SocketException e)
            {
                client.Close();
                throw new IOException("No data relay answers at " + Host + ":" + Port + ".", e);
            }
            // NoDelay sends small command frames at once instead of holding them to batch with
            // later writes.
            client.NoDelay = true;
            return client.GetStream();
        }
    }
}
