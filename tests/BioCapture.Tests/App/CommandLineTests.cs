/*
 * Checks that CommandLine's default Parser fills the program's CommandLineOptions from short or
 * long flags, leaves a bare recording path without failing, and rejects an unknown flag or a flag
 * with no value, writing a usage text that names both options. Each test parses into a fresh
 * options object, so nothing it sets leaks into CommandLineOptions.Current.
 */
using System;
using System.IO;
using BioCapture;
using CommandLine;
using Xunit;

namespace BioCapture.Tests.App
{
    /// <summary>
    /// Program's command line, parsed into its own CommandLineOptions as Program.Main does.
    /// </summary>
    public class CommandLineTests
    {
        private static CommandLineOptions NewOptions()
        {
            // Passing true lets Activator call a non-public parameterless constructor, so each
            // test gets an object of its own.
            return (CommandLineOptions)Activator.CreateInstance(typeof(CommandLineOptions), true);
        }

        [Theory]
        [InlineData(new[] { "-t", "127.0.0.1:5000" }, "127.0.0.1:5000", null)]
        [InlineData(new[] { "--tcpAddress", "127.0.0.1:5000", "--configFile", "a.json" }, "127.0.0.1:5000", "a.json")]
        [InlineData(new[] { "rec.bcrx", "-c", "a.json" }, null, "a.json")]
        [InlineData(new[] { "rec.bcrx" }, null, null)]
        public void ParsesOptionsAndLeavesTheRecordingPath(string[] args, string tcpAddress, string configFile)
        {
            var options = NewOptions();

            // True means the parse succeeded; a positional argument such as rec.bcrx must not make
            // it fail.
            Assert.True(Parser.Default.ParseArguments(args, options));
            Assert.Equal(tcpAddress, options.TcpAddress);
            Assert.Equal(configFile, options.DeviceConfigFilePath);
        }

        [Theory]
        [InlineData("-x 1")]
        [InlineData("--tcp 127.0.0.1:5000")]
        [InlineData("-t")]
        [InlineData("-t -c a.json")]
        public void UnknownOptionOrMissingValueFailsWithUsage(string commandLine)
        {
            // Splitting on spaces leaves "-t" with no value, or followed by another option that
            // must not be taken as the address.
            var args = commandLine.Split(' ');
            var error = new StringWriter();
            var saved = Console.Error;
            // Usage goes to Console.Error, so it is captured here; the finally restores the real
            // stream even when the assertion fails.
            Console.SetError(error);
            try
            {
                Assert.False(Parser.Default.ParseArguments(args, NewOptions()));
            }
            finally
            {
                Console.SetError(saved);
            }
            Assert.Contains("--tcpAddress", error.ToString());
            Assert.Contains("--configFile", error.ToString());
        }
    }
}
