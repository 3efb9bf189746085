/*
 * Test service whose GetSmartOrder returns a new SmartOrder on every call, so nothing recorded on
 * one is seen by later calls.
 */
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.ChoiceBoxes
{
	/// <summary>
	/// 测试用
	/// </summary>
	internal sealed class EmptyChoiceBoxService : IChoiceBoxService {

		#region IChoiceBoxService 成员

		public SmartOrder GetSmartOrder(string datakind) {
			return new SmartOrder();
		}

		#endregion
	}
}
