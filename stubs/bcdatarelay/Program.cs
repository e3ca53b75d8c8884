// Stand-in for the data relay and the BioRadio behind it.
//   bcdatarelay HOST:PORT                              serve the device on that loopback address
//                                                      (Enter presses the event-marker button)
//   bcdatarelay --sdcard FILE SECONDS [MARKER_SECONDS...]  write an SD-card recording
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace BcDataRelay
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "--sdcard")
            {
                StandInSdCard.Write(args[1], StandInRelayServer.DefaultConfiguration(), DateTime.Now,
                    double.Parse(args[2], CultureInfo.InvariantCulture),
                    args.Skip(3).Select(a => double.Parse(a, CultureInfo.InvariantCulture)));
                return 0;
            }
            int colon = args.Length == 1 ? args[0].LastIndexOf(':') : -1;
            if (colon <= 0)
            {
                Console.Error.WriteLine("usage: bcdatarelay HOST:PORT | bcdatarelay --sdcard FILE SECONDS [MARKER_SECONDS...]");
                return 2;
            }
            var server = new StandInRelayServer();
            server.Start(args[0].Substring(0, colon), int.Parse(args[0].Substring(colon + 1), CultureInfo.InvariantCulture));
            Console.WriteLine("Stand-in BioRadio on " + args[0].Substring(0, colon) + ":" + server.Port + "; Enter presses the event-marker button.");
            while (Console.ReadLine() != null)
                server.PressEventMarker();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
