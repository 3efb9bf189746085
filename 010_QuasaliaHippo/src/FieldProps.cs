/*
 * Holds one shared string constant, TreeDepth, for callers to reference instead of a literal.
 */
namespace Quasalia.Hippo {

	public static class FieldProps {

		public const string TreeDepth = "TreeDepth";

	}

}
