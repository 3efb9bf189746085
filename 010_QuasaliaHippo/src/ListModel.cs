/*
 * Describes a list view: its title, query object path, query fields, an opening view and its type,
 * item format, query RPC, action bar, actions and item click handler. It is stored as a hippo.list
 * entry in the Ert tree. Register creates the entry, or, with replace, swaps the data of an
 * existing one. HippoRpcs.GetList and SaveList reach it by path.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ListModel {

		public const string ErtEntryType = "hippo.list";

		public string Title {
			get { return this.mTitle; }
			set { this.mTitle = value; }
		}
		private string mTitle = "";

		public string QueryObject {
			get { return this.mQueryObject; }
			set { this.mQueryObject = value; }
		}
		private string mQueryObject;

		public FieldDesc[] QueryFields {
			get { return this.mQueryFields; }
			set { this.mQueryFields = value; }
		}
		private FieldDesc[] mQueryFields;

		public string OpeningView {
			get { return this.mOpenningView; }
			set { this.mOpenningView = value; }
		}
		private string mOpenningView;

		public string OpeningViewType {
			get { return this.mOpenningViewType; }
			set { this.mOpenningViewType = value; }
		}
		/// <summary>
		/// The opening view type defaults to form, while Tile.Type defaults to list.
		/// </summary>
		private string mOpenningViewType = HippoViewType.Form;

		public string ItemFormat {
			get { return this.mItemFormat; }
			set { this.mItemFormat = value; }
		}
		private string mItemFormat = "";

		public string QueryRpc {
			get { return this.mQueryRpc; }
			set { this.mQueryRpc = value; }
		}
		private string mQueryRpc;

		/// <summary>
		/// Unlike FormModel and CollectionModel, this setter accepts null.
		/// </summary>
		public string ActionBar {
			get { return this.mActionBar; }
			set { this.mActionBar = value; }
		}
		private string mActionBar = "";

		public List<ActionDesc> Actions {
			get { return this.mActions; }
		}
		private readonly List<ActionDesc> mActions = new List<ActionDesc>();

		public string OnItemClick { get; set; }

		public static void Register(string path, ListModel list, bool replace = false) {
			if (replace) {
				var entry = Entry.CurrentRoot.GetPath(path);
				entry.SetData(list);
			} else {
				// Replacing an entry leaves its type as it is, and creating one fixes it to
				// hippo.list, the type GetListErtEntry checks for.
				Entry.CreateEntry(path, Entry.CurrentRoot, list, ErtEntryType);
			}
		}

	}

}
