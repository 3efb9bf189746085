/*
 * Describes one action that a form, collection or list model offers, passed to clients over
 * JSON-RPC.
 */
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ActionDesc {

		public ActionDesc() {
			// Only these three start empty; Name, Title, Script and IconETag start null.
			StartMessage = CompleteMessage = Flags = "";
		}

		public string Name { get; set; }

		public string Title { get; set; }

		public string StartMessage { get; set; }

		public string CompleteMessage { get; set; }

		public string Flags { get; set; }

		public string Script { get; set; }

		public string IconETag { get; set; }

	}

}
