/*
 * Describes a child collection held in FormModel.Collections: the property that holds it, its item
 * type, display fields and format, update and validation expressions, actions and flags. Unlike
 * most models here, it is not sealed. Title, ItemFormat, OnBound and ActionBar start empty.
 * PropertyName, ItemType, Flags and DisplayFields start null.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils;

namespace Quasalia.Hippo {

	[RpcObject]
	public class CollectionModel {

		/// <summary>
		/// Touch-behaviour names kept as constants, so the literals are written once.
		/// </summary>
		public static class Flag {

			public const string TOUCH_ITEM_TOGGLE_CHECKBOX = "touch_item_toggle_checkbox";

			public const string TOUCH_ITEM_DISABLE_EDIT = "touch_item_disable_edit";

		}

		public string Title {
			get { return this.mTitle; }
			set { this.mTitle = value; }
		}
		private string mTitle = "";

		public string PropertyName { get; set; }

		public string ItemType { get; set; }

		public FieldDesc[] DisplayFields { get; set; }

		public string ItemFormat {
			get { return this.mItemFormat; }
			set { this.mItemFormat = value; }
		}
		private string mItemFormat = "";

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

		public string ActionBar {
			get { return this.mActionBar; }
			set {
				// Null is rejected here, so ActionBar keeps its non-null default.
				PCheck.IsNotNullA(value, "value");
				this.mActionBar = value;
			}
		}
		private string mActionBar = "";

		public List<ActionDesc> Actions {
			get { return this.mActions; }
		}
		private readonly List<ActionDesc> mActions = new List<ActionDesc>();

		public string Flags { get; set; }

	}

}
