/*
 * Starts the Windows Forms app: an optional first argument names a file to open, and a TCP address
 * option switches the settings to a TCP device before the main window runs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CommandLine;

namespace BioCapture
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string filePath = string.Empty;
            if (args.Length > 0)
                filePath = args[0];

            // A parse failure or an empty address leaves the settings as they were.
            if (Parser.Default.ParseArguments(args, CommandLineOptions.Current) && !string.IsNullOrEmpty(CommandLineOptions.Current.TcpAddress))
            {
                Properties.Settings.Default.UseTcpDevice = true;
                Properties.Settings.Default.TcpDeviceAddress = CommandLineOptions.Current.TcpAddress;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainWindow main;
            // An empty or missing path falls back to the parameterless window.
            if (File.Exists(filePath))
                main = new MainWindow(filePath);
            else
                main = new MainWindow();
            Application.Run(main);
        }

        
    }
}
