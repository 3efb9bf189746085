// Stand-in for Forks.Utils.ForksLibException, the framework's own error.
using System;

namespace Forks.Utils {

    [Serializable]
    public class ForksLibException : Exception {

        public ForksLibException(string message)
            : base(message) {
        }

        public ForksLibException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
