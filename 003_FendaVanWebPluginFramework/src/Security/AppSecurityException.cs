/*
 * Exception type deriving from ApplicationException and marked serializable. It offers the usual
 * constructors: none, message, message with inner exception, and the one that restores state from
 * SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace FendaVan.WebPluginFramework.Security
{
    [Serializable]
    public class AppSecurityException : ApplicationException
    {
        public AppSecurityException()
        { }

        public AppSecurityException(string message)
            : base(message)
        { }

        public AppSecurityException(string message, Exception inner)
            : base(message, inner)
        { }

        public AppSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

    }
}
