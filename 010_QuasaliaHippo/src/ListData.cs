/*
 * Carries one list query over RPC: the query object, Start and Count values, the result table, a
 * string environment map and a codes string.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.JsonRpc;

namespace Quasalia.Hippo {

	[RpcObject]
	public sealed class ListData {

		public object QueryObject {
			get { return this.mQueryObject; }
			set { this.mQueryObject = value; }
		}
		private object mQueryObject;

		public int Start {
			get { return this.mStart; }
			set { this.mStart = value; }
		}
		private int mStart;

		public int Count {
			get { return this.mCount; }
			set { this.mCount = value; }
		}
		private int mCount;

		public DFDataTable Data {
			get { return this.mData; }
			set { this.mData = value; }
		}
		private DFDataTable mData;

		public Dictionary<string, string> Env {
			get { return this.mEnv; }
		}
		/// <summary>
		/// Created once and exposed without a setter, so callers fill it in place.
		/// </summary>
		private readonly Dictionary<string, string> mEnv = new Dictionary<string, string>();

		public string Codes { get; set; }

	}

}
