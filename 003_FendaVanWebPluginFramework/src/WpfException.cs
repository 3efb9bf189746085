/*
 * The platform's own exception. The format overloads build their message with string.Format, for
 * example the message for a plugin menu that lacks Identity or Name.
 */
using System;
using System.Runtime.Serialization;

namespace FendaVan.WebPluginFramework
{
    [Serializable]
    public class WpfException : Exception
    {
        public WpfException() { }
        public WpfException(string message) : base(message) { }
        public WpfException(string format, params object[] args) : base(string.Format(format, args)) { }
        public WpfException(string message, Exception inner) : base(message, inner) { }
        public WpfException(Exception inner, string format, params object[] args) : base(string.Format(format, args), inner) { }
        /// <summary>
        /// Rebuilds a serialized exception, which a [Serializable] exception type needs.
        /// </summary>
        protected WpfException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
