/*
 * Tracks background task runs: QueueTaskStatus holds five status values, QueueTaskLog is the
 * stored entry, and QueueTaskLogBL moves an entry through its states. Insert creates it in 等待执行,
 * Run moves it to 正执行中, and it ends in 执行完毕 through Finish or 执行失败 through Abort. QueueTaskService
 * marks entries still waiting or running at startup as 外部中止.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DFXaml2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.QueueTasks {
	/// <summary>
	/// Stored as 0 to 4; the raw SQL in QueueTaskService relies on 2 meaning 执行完毕, so these numbers
	/// must not shift.
	/// </summary>
	public class QueueTaskStatus {
		public static readonly NamedValue<QueueTaskStatus> 等待执行 = new NamedValue<QueueTaskStatus>(0);
		public static readonly NamedValue<QueueTaskStatus> 正执行中 = new NamedValue<QueueTaskStatus>(1);
		public static readonly NamedValue<QueueTaskStatus> 执行完毕 = new NamedValue<QueueTaskStatus>(2);
		public static readonly NamedValue<QueueTaskStatus> 执行失败 = new NamedValue<QueueTaskStatus>(3);
		public static readonly NamedValue<QueueTaskStatus> 外部中止 = new NamedValue<QueueTaskStatus>(4);
	}

	[BOClass]
	[Serializable]
	[KeyField("ID", KeyGenType.Identity)]
	[LogicName("后台任务日志")]
	[Forks.EnterpriseServices.DataForm.DFClass]
	public class QueueTaskLog {
		long mId;
		long mCreateUserId;
		string mCreateUserName;
		DateTime? mCreateTime;
		DateTime? mExecuteTime;
		string mName;
		long mElapsedMilliseconds;
		string mDescription;
		string mErrorDescribe;

		public long ID {
			get {
				return this.mId;
			}
			set {
				this.mId = value;
			}
		}

		public long CreateUser_ID {
			get {
				return this.mCreateUserId;
			}
			set {
				this.mCreateUserId = value;
			}
		}
		[Join("CreateUser_ID", "ID")]
		[LogicName("创建人")]
		[ReferenceTo(typeof(WpfUser), "Name")]
		public string CreateUser_Name {
			get {
				return this.mCreateUserName;
			}
			set {
				this.mCreateUserName = value;
			}
		}
		[LogicName("创建时间")]
		public DateTime? CreateTime {
			get {
				return this.mCreateTime;
			}
			set {
				this.mCreateTime = value;
			}
		}
		[LogicName("开始时间")]
		public DateTime? ExecuteTime {
			get {
				return this.mExecuteTime;
			}
			set {
				this.mExecuteTime = value;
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
		/// <summary>
		/// Defaults to 0 in the database; QueueTaskLogBL never sets it.
		/// </summary>
		[DbColumn(DefaultValue = 0L)]
		[LogicName("执行时间(毫秒)")]
		public long ElapsedMilliseconds {
			get {
				return this.mElapsedMilliseconds;
			}
			set {
				this.mElapsedMilliseconds = value;
			}
		}

		[DbColumn(Length = 1000)]
		[LogicName("描述")]
		public string Description {
			get {
				return this.mDescription;
			}
			set {
				this.mDescription = value;
			}
		}

		[DbColumn(Length = 4000)]
		[LogicName("错误描述")]
		public string ErrorDescribe {
			get {
				return this.mErrorDescribe;
			}
			set {
				this.mErrorDescribe = value;
			}
		}
		/// <summary>
		/// New entries start as 等待执行 with no explicit assignment.
		/// </summary>
		private NamedValue<QueueTaskStatus> mStatus = QueueTaskStatus.等待执行;
		[LogicName("状态")]
		public NamedValue<QueueTaskStatus> Status {
			get {
				return mStatus;
			}
			set {
				mStatus = value;
			}
		}
	}

	public class QueueTaskLogBL : BusinessClass, IQueueTaskLogBL {
		/// <summary>
		/// Name is cut to fit its 500-character column, so a 600-character name keeps its first
		/// 500. CreateTime and creator come from BLContext.
		/// </summary>
		public void Insert(QueueTaskLog dmo) {
			if (dmo.Name != null && dmo.Name.Length > 500) {
				dmo.Name = dmo.Name.Substring(0, 500);
			}
			dmo.CreateTime = BLContext.Now;
			dmo.CreateUser_ID = BLContext.User.ID;
			Session.Insert(dmo);
		}

		/// <summary>
		/// Records the start time and the running status in a single update.
		/// </summary>
		public void Run(QueueTaskLog mLog) {
			mLog.ExecuteTime = BLContext.Now;
			mLog.Status = QueueTaskStatus.正执行中;
			Session.Update(mLog);
		}

		public void Finish(QueueTaskLog mLog) {
			mLog.Status = QueueTaskStatus.执行完毕;
			Session.Update(mLog);
		}
		/// <summary>
		/// Stores message and stack trace joined by CRLF, cut to the 4000-character column, so a
		/// 4500-character text keeps its first 4000. Status becomes 执行失败.
		/// </summary>
		public void Abort(QueueTaskLog mLog, Exception ex) {
			mLog.Status = QueueTaskStatus.执行失败;
			mLog.ErrorDescribe = ex.Message + "\r\n" + ex.StackTrace;
			if (mLog.ErrorDescribe.Length > 4000) {
				mLog.ErrorDescribe = mLog.ErrorDescribe.Substring(0, 4000);
			}
			Session.Update(mLog);
		}

		public QueueTaskLog Load(long id) {
			var logId = new DmoIdentity(typeof(QueueTaskLog), id);
			return (QueueTaskLog)Session.Load(logId);
		}
	}
}
