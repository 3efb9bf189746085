// Stand-in for the Forks log (Forks.Utils.Logging): the process log and its handlers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Forks.Utils.Logging {

    public enum LogLevel {
        Debug,
        Info,
        Warning,
        Error,
        Fail
    }

    public interface ILogHandler {

        void Write(DateTime time, string source, LogLevel level, string message);
    }

    public static class Log {

        private static ILogHandler mHandler;

        public static void Init(ILogHandler handler) {
            mHandler = handler;
        }

        public static void New(string source, LogLevel level, string message) {
            var handler = mHandler;
            if (handler != null) handler.Write(DateTime.Now, source, level, message);
        }

        internal static string Format(DateTime time, string source, LogLevel level, string message) {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", time, level, source, message);
        }
    }

    /// <summary>Hands each entry to all its handlers.</summary>
    public sealed class CompositeLogHandler : ILogHandler {

        private readonly List<ILogHandler> mHandlers;

        public CompositeLogHandler(int capacity) {
            mHandlers = new List<ILogHandler>(capacity);
        }

        public void Add(ILogHandler handler) {
            mHandlers.Add(handler);
        }

        public void Write(DateTime time, string source, LogLevel level, string message) {
            foreach (var handler in mHandlers) handler.Write(time, source, level, message);
        }
    }

    /// <summary>Appends to a file; past maxBytes the file moves to "name.1" (older ones up), keeping at most maxFiles.</summary>
    public sealed class FileLogHandler : ILogHandler {

        private readonly string mPath;
        private readonly long mMaxBytes;
        private readonly int mMaxFiles;

        public FileLogHandler(string path, long maxBytes, int maxFiles) {
            mPath = path;
            mMaxBytes = maxBytes;
            mMaxFiles = maxFiles;
        }

        public void Write(DateTime time, string source, LogLevel level, string message) {
            lock (this) {
                var info = new FileInfo(mPath);
                if (info.Exists && info.Length > mMaxBytes) Roll();
                File.AppendAllText(mPath, Log.Format(time, source, level, message) + Environment.NewLine);
            }
        }

        private void Roll() {
            for (int i = mMaxFiles - 1; i >= 1; i--) {
                var from = i == 1 ? mPath : mPath + "." + (i - 1);
                var to = mPath + "." + i;
                if (!File.Exists(from)) continue;
                if (File.Exists(to)) File.Delete(to);
                File.Move(from, to);
            }
            if (File.Exists(mPath)) File.Delete(mPath);
        }
    }

    public sealed class ConsoleLogHandler : ILogHandler {

        public void Write(DateTime time, string source, LogLevel level, string message) {
            Console.WriteLine(Log.Format(time, source, level, message));
        }
    }

    /// <summary>Writes to the system event log under a source name.</summary>
    public sealed class EventLogLogHandler : ILogHandler {

        private readonly string mSource;

        public EventLogLogHandler(string source) {
            mSource = source;
        }

        public void Write(DateTime time, string source, LogLevel level, string message) {
            var type = level >= LogLevel.Error ? EventLogEntryType.Error : level == LogLevel.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information;
            EventLog.WriteEntry(mSource, source + ": " + message, type);
        }
    }
}
