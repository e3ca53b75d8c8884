// Stand-in for the data relay and the BioRadio behind it: writes a recording as the device
// leaves it on its SD card (header as BioRadioDeviceManager.CreateVirtualDevice reads it, then
// the framed packet stream).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RaldaRex.Devices.BioRadio.Configuration;

namespace BcDataRelay
{
    public static class StandInSdCard
    {
        public const int HeaderSize = 3072;
        /// <summary>The 4-byte marker at offset 2 of the header (it becomes the virtual device's name).</summary>
        public const string FileMarker = "BRSD";

        /// <summary>
        /// Writes seconds * 125 packets (numbered from 0, packet id = number), the event-marker
        /// button pressed in the packet at each of markerSeconds (packet round(t * 125)). Packets
        /// numbered in leftOut are not written; those in repeated are written twice.
        /// </summary>
        public static void Write(string path, BioRadioConfiguration config, DateTime startTime, double seconds,
            IEnumerable<double> markerSeconds, IEnumerable<long> leftOut = null, IEnumerable<long> repeated = null)
        {
            var blocks = new ConfigurationBlocks(config);
            byte[] header = new byte[HeaderSize];
            Encoding.ASCII.GetBytes(FileMarker, 0, 4, header, 2);
            header[6] = (byte)(startTime.Year >> 8);
            header[7] = (byte)startTime.Year;
            header[8] = (byte)startTime.Month;
            header[9] = (byte)startTime.Day;
            header[10] = (byte)startTime.Hour;
            header[11] = (byte)startTime.Minute;
            header[12] = (byte)startTime.Second;
            Buffer.BlockCopy(blocks.Global, 0, header, 13, blocks.Global.Length);
            for (int c = 0; c < 20; c++)
                Buffer.BlockCopy(blocks.Channels[c], 0, header, 31 + 128 * c, blocks.Channels[c].Length);

            var markers = new HashSet<long>(markerSeconds.Select(t => (long)Math.Round(t * 125)));
            var skip = new HashSet<long>(leftOut ?? Enumerable.Empty<long>());
            var twice = new HashSet<long>(repeated ?? Enumerable.Empty<long>());
            var builder = new StandInPacketBuilder(blocks.ToConfiguration());
            using (var file = File.Create(path))
            {
                file.Write(header, 0, header.Length);
                long packets = (long)Math.Round(seconds * 125);
                for (long n = 0; n < packets; n++)
                {
                    if (skip.Contains(n))
                        continue;
                    byte[] framed = builder.BuildFramed(n, (ushort)n, markers.Contains(n));
                    file.Write(framed, 0, framed.Length);
                    if (twice.Contains(n))
                        file.Write(framed, 0, framed.Length);
                }
            }
        }
    }
}
