/*
 * Describes how a client shows a choice box: one of the three type constants, the input type, an
 * item format, which columns give the value and the display text, and the code arguments it
 * accepts.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ChoiceBoxModel {

		public const string TYPE_VALUE_PAIR = "valuePair";

		public const string TYPE_TABLE = "table";

		public const string TYPE_LEVELED = "leveled";

		/// <summary>
		/// The parameterless form gives a valuePair box with input type str, an empty item format,
		/// and both columns set to zero.
		/// </summary>
		public ChoiceBoxModel()
			: this(TYPE_VALUE_PAIR) {}

		public ChoiceBoxModel(string type, string inputType = "str", string itemFormat = "", int valueColumn = 0, int displayColumn = 0) {
			Type = type;
			InputType = inputType;
			ItemFormat = itemFormat;
			ValueColumn = valueColumn;
			DisplayColumn = displayColumn;
		}

		public string Type { get; private set; }

		public string InputType { get; private set; }

		public string ItemFormat { get; private set; }

		public int ValueColumn { get; set; }

		public int DisplayColumn { get; set; }

		public List<ArgumentDesc> CodeArguments {
			get { return this.mCodeArguments; }
		}
		private readonly List<ArgumentDesc> mCodeArguments = new List<ArgumentDesc>();

	}

}
