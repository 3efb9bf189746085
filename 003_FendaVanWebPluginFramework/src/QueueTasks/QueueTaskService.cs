/*
 * Runs background tasks on one shared scheduler behind a start gate. Add and Regain wrap work in a
 * QueueTaskContext and schedule it, and faulted tasks get logged. Start repairs leftover log and
 * task state first, then opens the gate.
 */
using System;
using System.Data;
using System.Linq;
using Forks.Utils.Threading;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace FendaVan.WebPluginFramework.QueueTasks {
	public class QueueTaskService {
		readonly AutoResetEvent mWaitForStart = new AutoResetEvent(false);
		readonly TaskScheduler mScheduler = new OrderedTaskScheduler();
		static readonly QueueTaskService mCurrent = new QueueTaskService();
		static readonly Logger mLogger = new Logger("QueueTaskService");

		/// <summary>
		/// The first task put on the scheduler blocks on mWaitForStart until Run signals it, then
		/// disposes the event. If the scheduler runs tasks in order, tasks added before Start wait
		/// behind this gate.
		/// </summary>
		public QueueTaskService() {
			new Task(() => {
				// 等待启动
				mWaitForStart.WaitOne();
				// 一次启动便永不相见
				mWaitForStart.Dispose();
			}).Start(mScheduler);
		}

		public static void Start() {
			// Cleanup runs synchronously and finishes before Run signals the gate.
			new FixHistoryLogStatusTask().Execute();
			mCurrent.Run();
		}

		private static void OnError(Task task) {
			mLogger.Error(task.Exception.ToString());
			task.Dispose();
		}

		public void Run() {
			mWaitForStart.Set();
		}

		public static void Add(ITask task) {
			mCurrent.Enqueue(task);
		}

		public static void Regain(PersistTask persistTask) {
			if (persistTask.Data == null) {
				throw new Exception("当前任务对象无序列化数据不可恢复");
			}
			mCurrent.Enqueue(persistTask);
		}

		public QueueTaskContext Enqueue(ITask task) {
			return Enqueue(new QueueTaskContext(task));
		}

		public QueueTaskContext Enqueue(PersistTask persistTask) {
			return Enqueue(new QueueTaskContext(persistTask));
		}

		QueueTaskContext Enqueue(QueueTaskContext context) {
			var task = new Task(context.Execute);
			task.Start(mScheduler);
			// Only faulted tasks reach OnError, which logs the exception and disposes the task.
			task.ContinueWith(OnError, TaskContinuationOptions.OnlyOnFaulted);
			return context;
		}

		class FixHistoryLogStatusTask {

			public void Execute() {
				UpdateExecutingLog();
				ClearPersistTask();
			}

			/// <summary>
			/// Takes the top ID as cur and sets 外部中止 on entries in (cur-1000, cur] still in 等待执行 or
			/// 正执行中; for cur 5000 that covers IDs 4001 to 5000. An empty log table skips the
			/// update.
			/// </summary>
			void UpdateExecutingLog() {
				var maxIdDom = new DQueryDom(new JoinAlias(typeof(QueueTaskLog)));
				maxIdDom.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
				maxIdDom.Range = SelectRange.Top(1);
				maxIdDom.Columns.Add(DQSelectColumn.Field("ID"));
				var maxId = maxIdDom.EExecuteScalar();
				if (maxId == null)
					return;
				var cur = (long)maxId;
				var dom = new DQUpdateDom(typeof(QueueTaskLog));
				dom.Columns.Add(new DQUpdateColumn("Status", QueueTaskStatus.外部中止));
				dom.Where.Conditions.Add(DQCondition.LessThanOrEqual("ID", cur));
				dom.Where.Conditions.Add(DQCondition.GreaterThan("ID", cur - 1000));
				dom.Where.Conditions.Add(DQCondition.Or(
					DQCondition.EQ("Status", QueueTaskStatus.等待执行),
					DQCondition.EQ("Status", QueueTaskStatus.正执行中)));
				dom.EExecute();
			}

			/// <summary>
			/// Deletes rows with no Data or created more than three days before the local time now,
			/// then removes rows whose log finished.
			/// </summary>
			void ClearPersistTask() {
				var removeDom = new DQDeleteDom(typeof(PersistTask));
				removeDom.Where.Conditions.Add(DQCondition.Or(
					DQCondition.IsNull(DQExpression.Field("Data")),
					DQCondition.LessThan("CreateTime", DateTime.Now.AddDays(-3))));
				removeDom.EExecute();

				ClearFinishedTask();
			}

			void ClearFinishedTask() {
				// Runs in its own ReadCommitted session and commits explicitly; status 2 is 执行完毕.
				using (var session = Dmo.NewSession(IsolationLevel.ReadCommitted)) {
					session.ExecuteSqlNonQuery(
					   @"
delete PersistTask from QueueTaskLog
where PersistTask.QueueTaskLog_ID=QueueTaskLog.ID and QueueTaskLog.Status=2");
					session.Commit();
				}
			}
		}
	}
}
