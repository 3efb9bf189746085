/*
 * Models a department workflow as a chain of states: the start state 0, then each entry of Details
 * in the order the list holds them, then the end state -1. GetStates, GetPrevStateID and
 * GetNextStateID each rebuild that chain from Details on every call and keep nothing between
 * calls, so any change to Details shows up at once. The bill types, edit solutions, creator
 * proxies and followers are child collections joined to this record by DepartmentWorkFlow_ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;


namespace QUASALIA.B3Frameworks.BO
{
	[AccountingUnitNotUsedBill]
	[Serializable]
	[DFClass]
	[LogicName("部门工作流")]
	[DmoTypeID(128, 2)]
	[BLType(typeof(BL.IDepartmentWorkFlowBL))]
	[QUASALIA.B3Frameworks.Attributes.BusinessCaseMasterBO]
	[QUASALIA.B3Frameworks.Attributes.BusinessCaseSlaveBO]
	[B3Frameworks.Attributes.EditUrl("~/B3Frameworks/Bills/DepartmentWorkFlow_/DepartmentWorkFlowEdit.aspx")]
	[QUASALIA.B3Frameworks.Attributes.ListUrl("~/B3Frameworks/Bills/DepartmentWorkFlow_/DepartmentWorkFlowList.aspx")]
	public class DepartmentWorkFlow : DepartmentWorkFlowBill
	{
		private string mName;
		private long? mFirstDetail_ID;
		private bool mFocusOnProcess;
		private DepartmentWorkFlow_DetailCollection mDetails = new();
		private DepartmentWorkFlow_BillTypeCollection mBillTypes = new();
		private DepartmentWorkFlow_EditSolutionCollection mEditSolutions = new();
		private DepartmentWorkFlow_CreateUserProxyCollection mCreateUserProxys = new();
		private DepartmentWorkFlow_FollowerCollection mFollowers = new();

		public DepartmentWorkFlow()
		{
			// Every new instance starts with AccountingUnit_ID set to 0.
			AccountingUnit_ID = 0;
		}

		[LogicName("名称")]
		[DFNotEmpty]
		public string Name
		{
			get => mName;
			set => mName = value;
		}

		public long? FirstDetail_ID
		{
			set => mFirstDetail_ID = value;
			get => mFirstDetail_ID;
		}

		/// <summary>
		/// 状态 ID 为 -1 表示为完成的单据。
		/// </summary>
		public long GetPrevStateID(long stateID)
		{
			// The start state 0 has no predecessor, so it is returned unchanged.
			if (stateID == 0) return 0;

			// Maps each detail ID to the state before it: the first detail maps to 0, and the end
			// state -1 maps to the last detail, or to 0 when Details is empty. Example: details 5
			// and 8 give 5→0, 8→5 and -1→8.
			Dictionary<long, long> stateIDToPrevStateID = [];
			long prevID = 0l;
			for (int i = 0; i < Details.Count; i++)
			{
				var item = Details[i];
				// Dictionary.Add throws if two details share an ID, and the later Add of -1 throws
				// if a detail's ID is -1.
				stateIDToPrevStateID.Add(item.ID, prevID);
				prevID = item.ID;
			}
			stateIDToPrevStateID.Add(-1, prevID);

			// An ID that is neither 0, -1 nor a detail ID ends up here and throws.
			if (!stateIDToPrevStateID.TryGetValue(stateID, out long prevStateID))
			{
				throw new Exception("未能发现当前工作流状态的前一个状态");
			}
			return prevStateID;
		}
		/// <summary>
		/// 状态 ID 为 -1 表示为完成的单据。
		/// </summary>
		public long GetNextStateID(long stateID)
		{
			// -1 is the last state in the chain, so asking for a state after it throws.
			if (stateID == -1) throw new Exception("结束状态后没有下一个状态");

			// Pairs each state with the one after it: (0, first detail) and so on up to (last
			// detail, -1); with no details the only pair is (0, -1). Example: details 5 and 8 give
			// (0,5), (5,8) and (8,-1).
			var sortedStateIDs = new List<Tuple<long, long>>();

			long prevID = 0l;
			foreach (var item in Details)
			{
				sortedStateIDs.Add(new(prevID, item.ID));
				prevID = item.ID;
			}
			sortedStateIDs.Add(new(prevID, -1l));

			// First throws InvalidOperationException when stateID is neither 0 nor a detail ID; if
			// IDs repeat, the earliest pair wins.
			return sortedStateIDs.First(item => item.Item1 == stateID).Item2;
		}

		/// <summary>
		/// Returns the same chain as ID and label pairs: the start label for 0, each detail's ID
		/// and Name in list order, then the end label for -1.
		/// </summary>
		public List<Tuple<long, string>> GetStates()
		{
			var r = new List<Tuple<long, string>>
			{
				new(0, "初始"),
			};

			foreach (var detail in Details)
			{
				r.Add(new(detail.ID, detail.Name));
			}

			r.Add(new(-1, "结束"));

			return r;
		}

		/// <summary>
		/// The state methods above walk this list in the order it holds, so reordering Details
		/// changes each state's predecessor and successor.
		/// </summary>
		[OneToMany(typeof(DepartmentWorkFlow_Detail), "Sort")]
		[Join("ID", "DepartmentWorkFlow_ID")]
		public DepartmentWorkFlow_DetailCollection Details
		{
			get { return mDetails; }
		}

		[OneToMany(typeof(DepartmentWorkFlow_BillType), "ID")]
		[Join("ID", "DepartmentWorkFlow_ID")]
		public DepartmentWorkFlow_BillTypeCollection BillTypes
		{
			get { return mBillTypes; }
		}

		[OneToMany(typeof(DepartmentWorkFlow_EditSolution), "ID")]
		[Join("ID", "DepartmentWorkFlow_ID")]
		public DepartmentWorkFlow_EditSolutionCollection EditSolutions
		{
			get { return mEditSolutions; }
		}

		[OneToMany(typeof(DepartmentWorkFlow_CreateUserProxy), "ID")]
		[Join("ID", "DepartmentWorkFlow_ID")]
		public DepartmentWorkFlow_CreateUserProxyCollection CreateUserProxys
		{
			get { return mCreateUserProxys; }
		}

		[OneToMany(typeof(DepartmentWorkFlow_Follower), "ID")]
		[Join("ID", "DepartmentWorkFlow_ID")]
		public DepartmentWorkFlow_FollowerCollection Followers
		{
			get { return mFollowers; }
		}

		[LogicName("关注过程")]
		[DbColumn(DefaultValue = false)]
		public bool FocusOnProcess
		{
			get { return mFocusOnProcess; }
			set { mFocusOnProcess = value; }
		}

	}
}
