// Stand-in for the computer's Bluetooth stack (no Bluetooth radio here).
// Its "nearby devices" are those named in the environment variable BLUETOOTH_STANDIN_DEVICES:
//   address=name@host:port;address=name@host:port;...
// where address is the device's MAC as a long, written in decimal, as 0x-prefixed hex or as
// colon-separated hex bytes (00:11:22:33:44:55). Discovery lists them; connecting opens a TCP
// stream to the device's host:port (normally a bcdatarelay stand-in). Nothing named, nothing found.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;

namespace Bluetooth
{
    /// <summary>A nearby device as the stand-in stack sees it.</summary>
    public class BluetoothStandInDevice
    {
        public long Address { get; set; }
        public string Name { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
    }

    public static class BluetoothStandIn
    {
        public const string DevicesVariable = "BLUETOOTH_STANDIN_DEVICES";

        /// <summary>Lists the devices named in BLUETOOTH_STANDIN_DEVICES (empty when none).</summary>
        public static IList<BluetoothStandInDevice> Discover()
        {
            var devices = new List<BluetoothStandInDevice>();
            string text = Environment.GetEnvironmentVariable(DevicesVariable);
            if (string.IsNullOrWhiteSpace(text))
                return devices;
            foreach (string entry in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                int at = entry.LastIndexOf('@');
                int colon = entry.LastIndexOf(':');
                if (eq <= 0 || at < eq || colon < at)
                    throw new FormatException(DevicesVariable + ": expected address=name@host:port, got '" + entry + "'");
                devices.Add(new BluetoothStandInDevice
                {
                    Address = ParseAddress(entry.Substring(0, eq).Trim()),
                    Name = entry.Substring(eq + 1, at - eq - 1),
                    Host = entry.Substring(at + 1, colon - at - 1).Trim(),
                    Port = int.Parse(entry.Substring(colon + 1).Trim(), CultureInfo.InvariantCulture)
                });
            }
            return devices;
        }

        /// <summary>
        /// Opens the stream of the device at the given address. Throws IOException when no such
        /// device is nearby or it does not answer.
        /// </summary>
        public static Stream Connect(long address)
        {
            foreach (var device in Discover())
            {
                if (device.Address != address)
                    continue;
                var client = new TcpClient();
                try
                {
                    client.Connect(device.Host, device.Port);
                }
                catch (SocketException e)
                {
                    client.Close();
                    throw new IOException("Bluetooth device " + address.ToString("X12") + " does not answer.", e);
                }
                client.NoDelay = true;
                return client.GetStream();
            }
            throw new IOException("No Bluetooth device " + address.ToString("X12") + " in range.");
        }

        private static long ParseAddress(string text)
        {
            if (text.Contains(":"))
                return long.Parse(text.Replace(":", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return long.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
