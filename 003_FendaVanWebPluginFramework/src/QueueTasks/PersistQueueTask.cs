/*
 * Defines PersistTask, a stored row with a task's serialized bytes, its name and a link to its
 * QueueTaskLog entry. PersistQueueTaskBL inserts, updates, deletes and loads those rows, stamping
 * audit fields from BLContext. QueueTaskService needs Data to regain a task and removes rows at
 * startup; QueueTaskBase looks rows up by Name for its one-in-queue rule.
 */
#define CODE_ANALYSIS
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DFXaml2;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebPluginFramework.QueueTasks {
	[BOClass]
	[Serializable]
	[KeyField("ID", KeyGenType.Identity)]
	[LogicName("持久后台任务")]
	[Forks.EnterpriseServices.DataForm.DFClass]
	public class PersistTask {
		long mId;
		byte[] mData;
		long? mQueueTaskLogId;
		string mName;
		string mCurrentValue;
		DateTime? mCreateTime;
		DateTime? mUpdateTime;
		long? mCreateUserId;
		string mCreateUserName;

		public long ID {
			get {
				return this.mId;
			}
			set {
				this.mId = value;
			}
		}
		/// <summary>
		/// Serialized task payload in an image column; a row with null Data cannot be regained and
		/// is deleted at service start.
		/// </summary>
		[DbColumn(DbType = System.Data.SqlDbType.Image)]
		[SuppressMessage("Microsoft.Performance", "CA1819")]
		public byte[] Data {
			get {
				return this.mData;
			}
			set {
				this.mData = value;
			}
		}
		/// <summary>
		/// Link to the QueueTaskLog row; once that log reaches status 2 (执行完毕) the service deletes
		/// this row at startup.
		/// </summary>
		public long? QueueTaskLog_ID {
			get {
				return this.mQueueTaskLogId;
			}
			set {
				this.mQueueTaskLogId = value;
			}
		}
		[DbColumn(Length = 500)]
		[LogicName("名称")]
		public string Name {
			get {
				return this.mName;
			}
			set {
				this.mName = value;
			}
		}
		[DbColumn(Length = 500)]
		[LogicName("当前值")]
		public string CurrentValue {
			get {
				return this.mCurrentValue;
			}
			set {
				this.mCurrentValue = value;
			}
		}
		[LogicName("新建时间")]
		public DateTime? CreateTime {
			get {
				return this.mCreateTime;
			}
			set {
				this.mCreateTime = value;
			}
		}
		[LogicName("更新时间")]
		public DateTime? UpdateTime {
			get {
				return this.mUpdateTime;
			}
			set {
				this.mUpdateTime = value;
			}
		}

		public long? CreateUser_ID {
			get {
				return this.mCreateUserId;
			}
			set {
				this.mCreateUserId = value;
			}
		}
		/// <summary>
		/// Filled through a join from CreateUser_ID to WpfUser.ID, taking that user's Name.
		/// </summary>
		[LogicName("创建人")]
		[Join("CreateUser_ID", "ID")]
		[ReferenceTo(typeof(WpfUser), "Name")]
		public string CreateUser_Name {
			get {
				return this.mCreateUserName;
			}
			set {
				this.mCreateUserName = value;
			}
		}
	}

	public class PersistQueueTaskBL : BusinessClass, IPersistTaskBL {
		/// <summary>
		/// CreateTime and creator come from BLContext and overwrite whatever the caller set; Update
		/// stamps only UpdateTime.
		/// </summary>
		public void Insert(PersistTask task) {
			task.CreateTime = BLContext.Now;
			task.CreateUser_ID = BLContext.User.ID;
			base.Session.Insert(task);
		}

		public void Delete(PersistTask task) {
			base.Session.Delete(task);
		}

		public void Update(PersistTask task) {
			task.UpdateTime = BLContext.Now;
			base.Session.Update(task);
		}

		public PersistTask Load(long selectID) {
			return (PersistTask)base.Session.Load(new DmoIdentity(typeof(PersistTask), selectID));
		}
	}
}
