/*
 * Names form actions as string constants, each equal to its own name. The obsolete
 * FormModel.Action enum points here, and it lacks Check and Uncheck.
 */
namespace Quasalia.Hippo {

	public class FormActionNames {

		public const string New = "New";

		public const string Load = "Load";

		public const string Delete = "Delete";

		public const string Save = "Save";

		public const string SaveAndNew = "SaveAndNew";

		public const string Prev = "Prev";

		public const string Next = "Next";

		public const string Lock = "Lock";

		public const string Unlock = "Unlock";

		public const string Start = "Start";

		public const string Stop = "Stop";

		public const string Check = "Check";

		public const string Uncheck = "Uncheck";

	}

}
