/*
 * Holds one style string constant, long-text, for callers to reference by name.
 */
namespace Quasalia.Hippo {

	public static class WidgetStyles {

		public const string LongText = "long-text";

	}

}
