/*
 * Holds one shared string constant, TreeName, for callers to reference instead of a literal.
 */
namespace Quasalia.Hippo {

	public static class FieldFlags {

		public const string TreeName = "TreeName";

	}

}
