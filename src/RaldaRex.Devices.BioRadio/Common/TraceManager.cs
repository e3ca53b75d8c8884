using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RaldaRex.Devices.Common
{
    /// <summary>
    /// Traces function entry and exit through System.Diagnostics.Trace, filtered by the
    /// "RaldaRex.Devices" switch (configurable in the application's config file; Error by default).
    /// </summary>
    public static class TraceManager
    {
        public static readonly TraceSwitch Switch = new TraceSwitch("RaldaRex.Devices", "Device library tracing", "Error");

        [ThreadStatic]
        private static Stack<KeyValuePair<TraceLevel, string>> functions;

        public static void FunctionEntry(object instance, string functionName)
        {
            FunctionEntry(TraceLevel.Verbose, instance, functionName);
        }

        public static void FunctionEntry(TraceLevel level, object instance, string functionName)
        {
            string name = (instance == null ? "" : instance.GetType().Name + ".") + functionName;
            if (functions == null)
                functions = new Stack<KeyValuePair<TraceLevel, string>>();
            functions.Push(new KeyValuePair<TraceLevel, string>(level, name));
            Trace.WriteLineIf(Switch.Level >= level, "Enter " + name);
        }

        /// <summary>Traces the exit of the function last entered on this thread.</summary>
        public static void FunctionExit()
        {
            if (functions == null || functions.Count == 0)
                return;
            var function = functions.Pop();
            Trace.WriteLineIf(Switch.Level >= function.Key, "Exit " + function.Value);
        }
    }
}
