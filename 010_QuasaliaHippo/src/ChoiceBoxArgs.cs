/*
 * Carries a choice box query's input text and its named code arguments to a provider; the
 * dictionary is created once, and callers fill it in place.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ChoiceBoxArgs {

		public const string CODE_ARGUMENT = "code";

		public string Input { get; set; }

		public Dictionary<string, string> CodeArgs {
			get { return this.mCodeArgs; }
		}
		private readonly Dictionary<string, string> mCodeArgs = new Dictionary<string, string>();

	}

}
