/*
 * String values for a view's type; Tile.Type defaults to list, and ListModel.OpeningViewType
 * defaults to form.
 */
namespace Quasalia.Hippo {

	public static class HippoViewType {

		public const string Form = "form";

		public const string List = "list";

	}

}
