/*
 * Exception for a required login, deriving from WpfException, with the usual constructors plus the
 * protected one that serialization uses.
 */
namespace FendaVan.WebPluginFramework {
	[global::System.Serializable]
	public class NeedLoginException : WpfException {
		public NeedLoginException() { }
		public NeedLoginException(string message) : base(message) { }
		public NeedLoginException(string message, System.Exception inner) : base(message, inner) { }
		protected NeedLoginException(
		  System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}
}
