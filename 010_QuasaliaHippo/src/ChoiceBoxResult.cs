/*
 * Wraps the table that a provider returns; the two constants name its value and display-value
 * columns.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ChoiceBoxResult {

		public const string COLNAME_VALUE = "Value";

		public const string COLNAME_DISPLAY_VALUE = "DisValue";

		public DFDataTable Data { get; set; }

	}

}
