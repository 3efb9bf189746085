/*
 * Base for queueable background tasks: subclasses give a Name and Execute(QueueTaskContext), and
 * may opt into persistence or a one-in-queue rule.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.QueueTasks {
	[Serializable]
	public abstract class QueueTaskBase : ITask, IAddTaskUser {
		/// <summary>
		/// Not serialized, so a deserialized task has no context until it is assigned again; the
		/// parameterless Execute passes whatever is held here.
		/// </summary>
		[NonSerialized]
		internal QueueTaskContext mContext;

		public abstract void Execute(QueueTaskContext context);
		public abstract string Name { get; }

		public void Execute() {
			Execute(mContext);
		}

		protected virtual Boolean SingleTaskInQueue {
			get {
				return false;
			}
		}

		public virtual Boolean PersistTask {
			get {
				return false;
			}
		}

		public virtual string Description {
			get {
				return String.Empty;
			}
		}

		/// <summary>
		/// Only persisted rows count: any PersistTask row with the same Name makes this throw.
		/// </summary>
		internal void CheckSingleInQueue() {
			if (!SingleTaskInQueue)
				return;
			var dom = new DQueryDom(new JoinAlias(typeof(PersistTask)));
			dom.Columns.Add(DQSelectColumn.Field("ID"));
			dom.Where.Conditions.Add(DQCondition.EQ("Name", Name));
			using (var session = Dmo.NewSession(IsolationLevel.ReadCommitted)) {
				var obj = session.ExecuteScalar(dom);
				if (obj != null) {
					throw new Exception(
						String.Format("后台任务{0}只允许一个在队列中", Name));
				}
			}
		}

		public long AddTaskUser_ID {
			get;
			set;
		}
	};
}
