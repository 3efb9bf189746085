/*
 * A delegate that answers a choice box query; QueryChoiceBox passes it the registered path and the
 * client's arguments.
 */
namespace Quasalia.Hippo {

	public delegate ChoiceBoxResult ChoiceBoxProvider(string kindPath, ChoiceBoxArgs args);

}
