/*
 * Choice box that edits one NamedValue of TID: the selected key is kept as short text in
 * base.Value and its name in DisplayValue, and the word list comes from NamedValueDataSource.aspx
 * with the type and argument in the URL. GetValues reads a '|'-separated multi-selection.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.QBELinks;
using Forks.Utils;

namespace FendaVan.WebControls2 {
	/// <summary>
	/// 我们通过枚举类型的定义生成一个命名值。命名值便于用户查看和操作。
	/// </summary>
	/// <typeparam name="TID">各个实体、业务枚举类型</typeparam>
	public class NamedValueInput<TID> : ChoiceBox, IValuedInput<NamedValue<TID>?>, IQBEInput {
		public NamedValueInput() {
			// 需要以最大的有效值为准
			this.Width = Unit.Pixel(mPreferWidth);
		}

		private static readonly int mPreferWidth = GetPreferWidth();

		private static int GetPreferWidth() {
			int max = 0;
			foreach (string name in NamedValue.GetNames(typeof(TID))) {
				if (name.Length > max)
					max = name.Length;
			}

			// Width is 5 pixels plus 12 per character of the longest name, e.g. a longest name of
			// 4 characters gives 53 pixels.
			return 5+ max * 12;

		}

		#region IValuedInput 成员
		protected override string DataSourceUrl {
			get {
				string arg;
				// An empty argument is sent as "_No_" so the m parameter is never empty.
				if (string.IsNullOrEmpty(InputArgument))
					arg = "_No_";
				else
					arg = InputArgument;
				return AspUtil.ApplicationPath + "NamedValueDataSource.aspx?t=" + Encode(ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName(typeof(TID))) + "&m=" + Encode(arg);
			}
		}

		public NamedValue<TID>? Value {
			get {
				if (this.IsEmpty)
					return null;
				try {
					return new NamedValue<TID>(short.Parse(base.Value));
				}
				catch {
					return null;
				}
			}
			set {
				if (value == null) {
					base.Value = string.Empty;
					DisplayValue = string.Empty;
				}
				else {
					base.Value = value.Value.Value.ToString();
					DisplayValue = value.Value.Name;
				}
			}
		}
		object IValuedInput.Value { get { return this.Value; } set { this.Value = (NamedValue<TID>?)value; } }

		public IQBELink CreateDefaultLink() {
			return new NamedValueInputLink<TID>(this);
		}

		public System.Collections.Generic.IList<NamedValue<TID>> GetValues() {
			// Empty pieces are dropped and repeats kept once in first-seen order, e.g. "2|5|2|"
			// gives 2 then 5.
			string[] values = base.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Generic.List<NamedValue<TID>> list = new System.Collections.Generic.List<NamedValue<TID>>(values.Length);
			foreach (string value in values) {
				NamedValue<TID> v = (NamedValue<TID>)short.Parse(value);
				if (!list.Contains(v)) {
					list.Add(v);
				}
			}
			return list;
		}

		#endregion
	}
}
