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

        public ForksLibException() {
        }

        public ForksLibException(string format, params object[] args)
            : base(string.Format(format, args)) {
        }

        public ForksLibException(Exception innerException, string format, params object[] args)
            : base(string.Format(format, args), innerException) {
        }

        protected ForksLibException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
