/*
 * Gives the name, type and description of one code argument that a choice box model declares.
 */
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ArgumentDesc {

		public string Name { get; set; }

		public string Type { get; set; }

		public string Desc { get; set; }

	}

}
