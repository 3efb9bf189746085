// Stand-in for Forks.Utils.TraceLog, the trace of a request's steps.
using System.Diagnostics;

namespace Forks.Utils {

    public static class TraceLog {

        public static void WriteLine(string format, params object[] args) {
            Trace.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }

        public static void NewLineRaw(string category, string text) {
            Trace.WriteLine(text, category);
        }
    }
}
