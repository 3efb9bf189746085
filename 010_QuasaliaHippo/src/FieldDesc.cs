/*
 * Describes one field used by a form, a collection, or a list's query fields: its name, title,
 * widget, flags, data kind, display field, styles and extra properties.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class FieldDesc {

		public string Name { get; set; }

		public string Title { get; set; }

		public string Widget { get; set; }

		public string Flags {
			get { return this.mFlags; }
			set { this.mFlags = value; }
		}
		private string mFlags = "";

		public string DataKind { get; set; }

		public string DisplayField { get; set; }

		public string Styles {
			get { return this.mStyles; }
			set { this.mStyles = value; }
		}
		private string mStyles = "";

		public Dictionary<string, string> Props {
			get { return this.mProps; }
		}
		/// <summary>
		/// The field is not readonly, but no member here reassigns it, so Props stays non-null.
		/// </summary>
		private Dictionary<string, string> mProps = new Dictionary<string, string>();
	}

}
