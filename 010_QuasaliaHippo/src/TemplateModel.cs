/*
 * Holds a template string kept as a hippo.template Ert entry, which HippoRpcs.GetTemplate reads;
 * unlike forms and lists, Register has no replace option.
 */
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class TemplateModel {

		public string Template {
			get { return this.mTemplate; }
			set { this.mTemplate = value; }
		}
		private string mTemplate = "";

		public const string ErtEntryType = "hippo.template";

		public static void Register(string path, TemplateModel model) {
			Entry.CreateEntry(path, Entry.CurrentRoot, model, ErtEntryType);
		}
	}

}
