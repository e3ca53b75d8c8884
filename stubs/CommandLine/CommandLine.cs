// Stand-in for the old CommandLineParser 1.9 API (namespace CommandLine) that BioCapture's Program
// calls: Parser.Default.ParseArguments(string[] args, object options) returning bool, filling the
// options object's properties marked with OptionAttribute from "-t value" / "--tcpAddress value".
// A value without an option is left alone; an unknown option, a missing value or a missing
// required option gives false and a usage text on the error stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; private set; }
        public string LongName { get; private set; }
        public bool Required { get; set; }
        public string HelpText { get; set; }
    }

    public sealed class Parser
    {
        private readonly TextWriter helpWriter;

        public Parser(TextWriter helpWriter)
        {
            this.helpWriter = helpWriter;
        }

        /// <summary>
        /// The parser that writes its usage text to the error stream (as it is when asked for).
        /// </summary>
        public static Parser Default
        {
            get { return new Parser(Console.Error); }
        }

        public bool ParseArguments(string[] args, object options)
        {
            var optionProperties = options.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(p => new { Property = p, Option = p.GetCustomAttributes(typeof(OptionAttribute), true).OfType<OptionAttribute>().FirstOrDefault() })
                .Where(p => p.Option != null)
                .ToList();
            var seen = new HashSet<PropertyInfo>();

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg.Length < 2 || arg[0] != '-')
                    continue; // a value without an option, such as a file path

                var match = arg.StartsWith("--")
                    ? optionProperties.FirstOrDefault(p => p.Option.LongName == arg.Substring(2))
                    : arg.Length == 2 ? optionProperties.FirstOrDefault(p => p.Option.ShortName == arg[1]) : null;
                if (match == null)
                    return Fail(optionProperties.Select(p => p.Option), "Unknown option: " + arg);

                if (match.Property.PropertyType == typeof(bool))
                {
                    match.Property.SetValue(options, true, null);
                }
                else
                {
                    if (i + 1 >= args.Length || (args[i + 1].StartsWith("-") && args[i + 1].Length > 1))
                        return Fail(optionProperties.Select(p => p.Option), "Option " + arg + " needs a value.");
                    match.Property.SetValue(options, Convert.ChangeType(args[++i], match.Property.PropertyType), null);
                }
                seen.Add(match.Property);
            }

            var missing = optionProperties.FirstOrDefault(p => p.Option.Required && !seen.Contains(p.Property));
            if (missing != null)
                return Fail(optionProperties.Select(p => p.Option), "Required option --" + missing.Option.LongName + " is missing.");
            return true;
        }

        private bool Fail(IEnumerable<OptionAttribute> options, string message)
        {
            if (helpWriter != null)
            {
                helpWriter.WriteLine(message);
                helpWriter.WriteLine("Usage:");
                foreach (var option in options)
                    helpWriter.WriteLine("  -{0}, --{1}{2}  {3}", option.ShortName, option.LongName, option.Required ? " (required)" : "", option.HelpText);
            }
            return false;
        }
    }
}
