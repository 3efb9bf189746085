// Stand-in for Forks.Utils.Logger, a named source of the process log (Forks.Utils.Logging.Log).
using Forks.Utils.Logging;

namespace Forks.Utils {

    public sealed class Logger {

        private readonly string mName;

        public Logger(string name) {
            mName = name;
        }

        public void Debug(string message) {
            Log.New(mName, LogLevel.Debug, message);
        }

        public void Info(string message) {
            Log.New(mName, LogLevel.Info, message);
        }

        public void Warning(string message) {
            Log.New(mName, LogLevel.Warning, message);
        }

        public void Error(string message) {
            Log.New(mName, LogLevel.Error, message);
        }

        public void Fail(string message) {
            Log.New(mName, LogLevel.Fail, message);
        }
    }
}
