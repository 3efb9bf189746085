/*
 * Creates and runs logged queue tasks. One constructor takes a new ITask and, inside one
 * transaction, inserts a QueueTaskLog, binary-serializes the task into a PersistTask row when
 * asked, and links the two. The other constructor rebuilds a task from a stored PersistTask, gives
 * it a fresh log and relinks the row. Both hand this context back to a QueueTaskBase through
 * mContext. Execute runs the task under an internal business context, records elapsed time and
 * outcome in the log, reports the result, and deletes the persisted row unless a failed task still
 * carries serialized data.
 */
using System;
using System.Data;
using System.Diagnostics;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils.Serialization;
using FendaVan.WebPluginFramework.TimerTasks;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    public class QueueTaskContext
    {
        /// <summary>
        /// 日志对象ID
        /// </summary>
        public Int64 LogID
        {
            // Valid once a constructor has inserted the log; the constructors read this same ID to
            // link the persisted row.
            get { return mLog.ID; }
        }
        /// <summary>
        /// Shared instances used by Execute outside any transaction context; the constructors
        /// create their own context-bound instances under the same names.
        /// </summary>
        static readonly IQueueTaskLogBL logBL = BIFactory.Create<IQueueTaskLogBL>();
        static readonly IPersistTaskBL persistTaskBL = BIFactory.Create<IPersistTaskBL>();

        private readonly ITask mTask;
        private readonly QueueTaskLog mLog;
        private readonly PersistTask mPersistTask;
        /// <summary>
        /// 当前的进度值
        /// </summary>
        public string CurrentValue
        {
            get { return mPersistTask == null ? null : mPersistTask.CurrentValue; }
            set
            {
                if (mPersistTask == null) return;
                mPersistTask.CurrentValue = value;

                // Writes only the CurrentValue column of this row, matched by ID, in a separate
                // ReadCommitted session committed at once, so stored progress does not wait for
                // the task to finish.
                var dq = new DQUpdateDom(typeof(PersistTask));
                ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ("ID", mPersistTask.ID));
                dq.Columns.Add(new DQUpdateColumn("CurrentValue", mPersistTask.CurrentValue));
                using (IDmoSessionWithTransaction session = Dmo.NewSession(IsolationLevel.ReadCommitted))
                {
                    session.ExecuteNonQuery(dq);
                    session.Commit();
                }

            }
        }
        internal QueueTaskContext(ITask task)
        {
            // Runs before the transaction, so the user recorded on the task is the one whose
            // business context is adding it.
            SetAddTaskUser(task);
            using (TransactionContext context = new TransactionContext())
            {
                // Created from the transaction context so the log and persisted-row inserts are
                // committed together at the end.
                IQueueTaskLogBL logBL = BIFactory.Create<IQueueTaskLogBL>(context);
                IPersistTaskBL persistTaskBL = BIFactory.Create<IPersistTaskBL>(context);

                mTask = task;
                QueueTaskBase taskBase = mTask as QueueTaskBase;

                mLog = new QueueTaskLog();
                mLog.Name = mTask.Name;
                if (taskBase != null)
                    mLog.Description = taskBase.Description;
                // Inserted first because the persisted row needs the log's ID.
                logBL.Insert(mLog);

                mPersistTask = new PersistTask();
                mPersistTask.Name = mLog.Name;
                mPersistTask.QueueTaskLog_ID = mLog.ID;


                if (taskBase != null)
                {
                    // Called inside the transaction, so if it throws, the Commit at the end is not
                    // reached.
                    taskBase.CheckSingleInQueue();
                    if (taskBase.PersistTask)
                    {
                        try
                        {
                            // Only tasks whose PersistTask flag is set keep serialized data; the
                            // rest get a row without Data, which Execute deletes whatever the
                            // outcome.
                            mPersistTask.Data = SerializeUtil.BinSerialize(task);
                        }
                        catch
                        {
                            // Any serialization error is replaced by one whose message names the
                            // task.
                            throw new Exception(string.Format("{0}不能序列化", mLog.Name));
                        }
                    }
                    // Lets the task reach this context, for example to set CurrentValue.
                    taskBase.mContext = this;
                }

                persistTaskBL.Insert(mPersistTask);

                context.Commit();
            }
        }

        private static void SetAddTaskUser(ITask task)
        {
            IAddTaskUser taskUser = task as IAddTaskUser;
            if (taskUser != null )
            {
                taskUser.AddTaskUser_ID = BLContext.User.ID;
            }
        }

        /// <summary>
        /// Restores a stored task: deserializes Data, stamps the adding user from the current
        /// business context, opens a new log and points the existing row at it.
        /// </summary>
        internal QueueTaskContext(PersistTask persistTask)
        {
            using (TransactionContext context = new TransactionContext())
            {
                mPersistTask = persistTask;
                IQueueTaskLogBL logBL = BIFactory.Create<IQueueTaskLogBL>(context);
                IPersistTaskBL persistTaskBL = BIFactory.Create<IPersistTaskBL>(context);
               mTask = (ITask)SerializeUtil.BinDeserialize(persistTask.Data);
               SetAddTaskUser(mTask);
               mLog = new QueueTaskLog();
                mLog.Name = mTask.Name;
                logBL.Insert(mLog);

                QueueTaskBase taskBase = mTask as QueueTaskBase;
                persistTask.QueueTaskLog_ID = mLog.ID;
                persistTaskBL.Update(persistTask);

                context.Commit();

                // Set only after the commit, unlike in the other constructor.
                if (taskBase != null) taskBase.mContext = this;
            }

        }

        /// <summary>
        /// Sends the message prefixed with the subsystem name and a colon; does nothing unless the
        /// task implements IEnableTaskReport and has a reporter.
        /// </summary>
        private void ReportSuccess(string message)
        {
            IEnableTaskReport enableTaskReport = mTask as IEnableTaskReport;
            if (enableTaskReport == null || enableTaskReport.TaskReporter == null) return;

            enableTaskReport.TaskReporter.TaskSuccessReport(
                string.Format("{0}:{1}", SystemNames.SubSystemName, message));
        }

        /// <summary>
        /// Same as ReportSuccess, but through the failure report.
        /// </summary>
        private void ReportFail(string message)
        {
            IEnableTaskReport enableTaskReport = mTask as IEnableTaskReport;
            if (enableTaskReport == null || enableTaskReport.TaskReporter == null) return;

            enableTaskReport.TaskReporter.TaskFailReport(
                string.Format("{0}:{1}", SystemNames.SubSystemName, message));
        }

        internal void Execute()
        {
            var watcher = new Stopwatch();
            // Saved so the finally block can restore the caller's business context after the task
            // has run under the internal one.
            IBLContext tempContext = BLContext.Current;
            bool hasException = false;
            try
            {
                BLContext.Current = new WpfInternalBLContext();
                // The log is marked running before the stopwatch starts, so the elapsed time
                // covers the interval check and the task body.
                logBL.Run(mLog);
                watcher.Start();

                // Throws TaskIntervalException when the task ran too recently; the catch below
                // treats this like any task failure.
                TaskIntervalException.CheckQueueTask(mTask);
                mTask.Execute();
            }
            catch (Exception ex)
            {
                watcher.Stop();
                mLog.ElapsedMilliseconds = watcher.ElapsedMilliseconds;
                hasException = true;
                // Elapsed time is set before Abort so the failed log keeps it.
                logBL.Abort(mLog, ex);
                ReportFail(string.Format("{0}执行失败:{1}", mTask.Name, ex.Message));
            }
            finally
            {
                // The success steps sit in finally, behind the flag, so they run only when nothing
                // was caught.
                if (!hasException)
                {
                    watcher.Stop();
                    mLog.ElapsedMilliseconds = watcher.ElapsedMilliseconds;
                    logBL.Finish(mLog);
                    ReportSuccess(string.Format("{0}执行成功", mTask.Name));
                    if (mPersistTask != null)
                    {
                        persistTaskBL.Delete(mPersistTask);
                    }
                }
                else
                {
                    // A failed task that carried serialized data keeps its row; one without data
                    // has its row removed.
                    if (mPersistTask.Data == null)
                    {
                        persistTaskBL.Delete(mPersistTask);
                    }

                }
                BLContext.Current = tempContext;
            }
        }
    }
}
