/*
 * Describes a form for clients: its title, main object path, display fields, expressions,
 * collections, action RPC and actions. It is stored in the Ert tree as a hippo.form entry.
 * Register adds it at a path, or, with replace set, swaps the data of an existing entry.
 * HippoRpcs.GetForm and SaveForm read and write it by that path. The main object must name an
 * entry of type rpcobj or bo, but this is checked only in DEBUG builds.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class FormModel {

		public const string ErtEntryType = "hippo.form";

		public string Title {
			get { return this.mTitle; }
			set { this.mTitle = value; }
		}
		private string mTitle = "[Untitled]";

		public string MainObject {
			get { return this.mData; }
			set {
				CheckDataPath(value);
				this.mData = value;
			}
		}
		private string mData;

		/// <summary>
		/// The Conditional attribute removes calls to this method from non-DEBUG builds, so release
		/// builds accept any MainObject value, null included.
		/// </summary>
		[Conditional("DEBUG")]
		private static void CheckDataPath(string value) {
			PCheck.IsNotNull(value);
			var entry = Entry.CurrentRoot.GetPath(value);
			// Only rpcobj and bo entries pass, and the message names both allowed types.
			PCheck.Assert(entry.Type == "rpcobj" || entry.Type == "bo", "MainObject '{0}' must has entry type '{1}' or '{2}'", value, "rpcobj", "bo");
		}

		public FieldDesc[] DisplayFields { get; set; }

		public List<string> DynamicUpdates {
			get { return this.mDynamicUpdates; }
		}
		private readonly List<string> mDynamicUpdates = new List<string>();

		public List<string> ValidationExpressions {
			get { return this.mValidationExpressions; }
		}
		private readonly List<string> mValidationExpressions = new List<string>();

		public string OnBound {
			get { return this.mOnBound; }
			set { this.mOnBound = value; }
		}
		private string mOnBound = "";

		public List<CollectionModel> Collections {
			get { return this.mCollections; }
		}
		private readonly List<CollectionModel> mCollections = new List<CollectionModel>();

		public string ActionRpc { get; set; }

		public string ActionBar {
			get { return this.mActionBar; }
			set {
				// Rejecting null keeps ActionBar non-null; its default is empty.
				PCheck.IsNotNullA(value, "value");
				this.mActionBar = value;
			}
		}
		private string mActionBar = "";

		public List<ActionDesc> Actions {
			get { return this.mActions; }
		}
		private readonly List<ActionDesc> mActions = new List<ActionDesc>();

		#region 已过期

		/// <summary>
		/// Kept only for existing callers; the string constants in FormActionNames supersede it.
		/// </summary>
		[System.Obsolete("Use FormActionNames constances")]
		public enum Action {

			New, Load, Delete, Save, SaveAndNew,

			Prev, Next, Lock, Unlock,

			Start, Stop,

		}

		#endregion

		public static class ActionFlags {

			/// <summary>
			/// Lowercase short strings, distinct from the capitalised FormActionNames values.
			/// </summary>
			public const string Save = "save";

			public const string Navigation = "navi";

			public const string Reason = "reason";

		}

		/// <summary>
		/// Without replace, the entry is created with type hippo.form. With replace, only the data
		/// of the entry already at the path changes, and its type is not checked here.
		/// </summary>
		public static void Register(string path, FormModel form, bool replace = false) {
			if (replace) {
				var entry = Entry.CurrentRoot.GetPath(path);
				entry.SetData(form);
			} else {
				Entry.CreateEntry(path, Entry.CurrentRoot, form, ErtEntryType);
			}
		}

	}

}
