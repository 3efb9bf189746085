// Stand-in for Forks.Utils.Logger, a named log written to the trace listeners.
using System;
using System.Diagnostics;

namespace Forks.Utils {

    public sealed class Logger {

        private readonly string mName;

        public Logger(string name) {
            mName = name;
        }

        public void Debug(string message) {
            Trace.WriteLine(message, mName);
        }

        public void Info(string message) {
            Trace.TraceInformation("{0}: {1}", mName, message);
        }

        public void Warning(string message) {
            Trace.TraceWarning("{0}: {1}", mName, message);
        }

        public void Error(string message) {
            Trace.TraceError("{0}: {1}", mName, message);
        }

        public void Fail(string message) {
            Trace.TraceError("{0}: {1}", mName, message);
        }
    }
}
