/*
 * Records one timer task run in the WPF_TimerTaskLog table: its start time, whether it succeeded,
 * the task name, an error text and the elapsed milliseconds. Each row is keyed by an ID that the
 * store generates.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    [Serializable]
    [DFClass]
    [BOClass]
    [MapToTable("WPF_TimerTaskLog")]
    [LogicName("定时任务日志")]
    [KeyField("ID", KeyGenType.Automatic)]
    public class TimerTaskLog
    {
        /// <summary>
        /// ID is left to the storage layer because the class key is declared with
        /// KeyGenType.Automatic.
        /// </summary>
        [LogicName("日志号")]
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }

        /// <summary>
        /// ExecuteTime and ElapsedMilliseconds carry column defaults through DbColumn, and
        /// ElapsedMilliseconds defaults to 0.
        /// </summary>
        [LogicName("开始时间")]
        [DbColumn(DefaultValue = "2006-01-01")]
        public DateTime ExecuteTime
        {
            get { return mExecuteTime; }
            set { mExecuteTime = value; }
        }

        [LogicName("是否成功")]
        public bool Successful
        {
            get { return mSuccessful; }
            set { mSuccessful = value; }
        }

        /// <summary>
        /// Task holds up to 1000 characters. ErrorDescribe holds up to 4000, the same limit
        /// TimerTaskLogBL.Insert trims to before saving.
        /// </summary>
        [DbColumn( Length = 1000)]
        [LogicName("任务名")]
        public string Task
        {
            get
            {
                return mTask;
            }
            set
            {
                mTask = value;
            }
        }

        [LogicName("错误描述")]
        [DbColumn( Length = 4000)]
        public string ErrorDescribe
        {
            get { return mErrorDescribe; }
            set { mErrorDescribe = value; }
        }

        [DbColumn(DefaultValue = 0L)]
        [LogicName("执行时间(毫秒)")]
        public long ElapsedMilliseconds
        {
            get { return mElapsedMilliseconds; }
            set { mElapsedMilliseconds = value; }
        }

        private long mID;
        private DateTime mExecuteTime;
        private bool mSuccessful;
        private string mTask;
        private string mErrorDescribe;
        private long mElapsedMilliseconds;
    }
}
