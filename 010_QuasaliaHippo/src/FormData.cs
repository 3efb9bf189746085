/*
 * Carries a form's main object over RPC, along with a string environment map, created once per
 * instance, and a codes string.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class FormData {

		public object MainObject { get; set; }

		public Dictionary<string, string> Env {
			get { return this.mEnv; }
		}
		private readonly Dictionary<string, string> mEnv = new Dictionary<string, string>();

		public string Codes { get; set; }

	}

}
