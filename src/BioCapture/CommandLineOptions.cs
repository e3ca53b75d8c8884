using CommandLine;

namespace BioCapture
{
    /// <summary>
    /// Class that holds the result of parsing the command line switches.
    /// </summary>
    internal class CommandLineOptions
    {
        /// <summary>
        /// Instance of command line options.
        /// </summary>
        public static CommandLineOptions Current { get; private set; }

        /// <summary>
        /// TCP address to connect to bcdatarelay at.
        /// This should be in the format [IP]:[Port].
        /// </summary>
        [Option('t', "tcpAddress", Required = false)]
        public string TcpAddress { get; set; }

        /// <summary>
        /// Path to the device configuration file to find devices in configuration UI.
        /// </summary>
        [Option('c', "configFile", Required = false, HelpText=
            "Path to a device configuration file that will be used to update the configuration UI when opened. " + 
            "Will not automatically program the connected device.")]
        public string DeviceConfigFilePath { get; set; }

        /// <summary>
        /// The static constructor creates the single instance, so Current is never null before the
        /// command line is parsed into it.
        /// </summary>
        static CommandLineOptions()
        {
            CommandLineOptions.Current = new CommandLineOptions();
        }

        /// <summary>
        /// The private constructor means only this class creates instances, leaving Current as the
        /// one shared copy.
        /// </summary>
        private CommandLineOptions() { }
    }
}
