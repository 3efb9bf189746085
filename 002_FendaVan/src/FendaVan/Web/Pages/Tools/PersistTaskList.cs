/*
 * Shows the queue's persisted tasks joined with their queue log, and lets a user who holds the
 * required role resume, delete or add tasks. The grid gets its rows from this page's own Load,
 * which runs the query from CreateQuery. The toolbar handlers load each selected row's task by ID
 * through the business object, act on it, and then rebind the grid. A second grid lists task types
 * found by reflection in plugin assemblies, each with a button that queues a new instance of that
 * type.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using System.Web.UI;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.QueueTasks;
using FendaVan.WebPluginFramework.TimerTasks;
using Forks.EnterpriseServices.SqlDoms;

#endregion

namespace FendaVan.Web.Pages.Tools
{
    partial class PersistTaskList: ServerPage, IDFDataTableEditor
    {
        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            // The role check runs before any control is built, so a user without the role gets a
            // security exception instead of the page.
            if(! User.IsInRole("System.系统维护.后台任务"))
                throw new FendaVan.WebPluginFramework.Security.AppSecurityException();

            form.Controls.Add(new System.Web.UI.LiteralControl("<h1>后台任务队列</h1>"));

            VLayoutPanel vPanel = new VLayoutPanel();
            form.Controls.Add(vPanel);

            // The grid field is also used by the execute handler that AddExecutableTasks wires up,
            // so it must be assigned before that call at the end of this method.
            grid = new DFBrowseGrid(this, CreateQuery())
            {
                Width=System.Web.UI.WebControls.Unit.Percentage(100),
                DFGridSetEnabled=false,
            };
            grid.Columns.Add(new DFBrowseGridAutoColumn("HasData"));
            vPanel.Add(grid);

            grid.MultiSelectionEnabled = true;
            // Decides row by row whether a checkbox is offered. No task data gives false. A null
            // Status, meaning the left join found no log row, gives true. The statuses 等待执行 and
            // 正执行中 give false. Any other status gives true. So only rows that can still run and
            // are not queued or running can be resumed or deleted.
            grid.EnableSelection = row =>
                                   {
                                       bool hasData = (bool)row["HasData"];
                                       if (!hasData)
                                           return false;

                                       if (row["Status"] == null)
                                           return true;

                                       NamedValue<QueueTaskStatus> status = (NamedValue<QueueTaskStatus>)row["Status"];
                                       if (status == QueueTaskStatus.等待执行 || status==QueueTaskStatus.正执行中)
                                           return false;
                                       return true;
                                   };


            HLayoutPanel toolBar = new HLayoutPanel();
            vPanel.Add(toolBar);
            var btnRefresh = new TSButton("刷新");
            btnRefresh.Click += (sender, e) => grid.DataBind();
            toolBar.Add(btnRefresh);

            var btnContinue = new TSButton("继续执行");
            toolBar.Add(btnContinue);
            btnContinue.Click += (sender, e) => {

                                                     // Selected rows are loaded again by ID; a task
                                                     // already removed loads as null and is skipped.
                                                     // Regain hands the stored task back to the queue.
                                                     foreach (var row in grid.GetSelectedItems())
                                                     {
                                                         long id = (long)row["ID"];
                                                         PersistTask task = mBL.Load(id);
                                                         if (task != null)
                                                         {
                                                             QueueTaskService.Regain(task);
                                                         }
                                                     }
                                                     grid.DataBind();
                                                     AspUtil.Alert(this, "操作成功");
            };
            var btnDelete = new TSButton("删除");
            toolBar.Add(btnDelete);
            btnDelete.Click += (sender, e) =>
            {

                // Deletion goes through the business object, not through the grid's own delete
                // path, which CanDelete keeps closed.
                foreach (var row in grid.GetSelectedItems())
                {
                    long id = (long)row["ID"];
                    PersistTask task = mBL.Load(id);
                    if (task != null)
                    {
                        mBL.Delete(task);
                    }
                }
                grid.DataBind();
                AspUtil.Alert(this, "操作成功");
            };
            var btnTest = new TSButton("添加测试任务");
            toolBar.Add(btnTest);
            btnTest.Click += (sender, e) =>
                             {
                                 // Queues five TestTask instances; since each one fails about half
                                 // the time, the grid soon shows a mix of finished and failed
                                 // rows.
                                 for (int i = 0; i < 5; i++)
                                 {

                                     TestTask tt = new TestTask();
                                     QueueTaskService.Add(tt);
                                 }
                                 grid.DataBind();
                                 AspUtil.Alert(this, "操作成功");
                             };

            AddExecutableTasks(vPanel);
        }

        /// <summary>
        /// The persisted tasks, newest first, with the state and error of their queue log; HasData tells those that
        /// still hold the task to run again.
        /// </summary>
        private static DQueryDom CreateQuery()
        {
            var task = new JoinAlias(typeof(PersistTask));
            var log = new JoinAlias(typeof(QueueTaskLog));
            var dom = new DQueryDom(task);
            // A left join keeps tasks that have no log row, with their Status and ErrorDescribe
            // columns null, which EnableSelection treats as selectable.
            dom.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(log), DQCondition.EQ(task, "QueueTaskLog_ID", log, "ID"));
            foreach (var field in new[] { "ID", "Name", "CurrentValue", "CreateTime", "UpdateTime", "CreateUser_Name" })
                dom.Columns.Add(DQSelectColumn.Field(field, task));
            dom.Columns.Add(DQSelectColumn.Field("Status", log));
            dom.Columns.Add(DQSelectColumn.Field("ErrorDescribe", log));
            // Computes HasData as Data IS NOT NULL; EnableSelection reads this column by the same
            // name.
            dom.Columns.Add(DQSelectColumn.Create(DQCondition.IsNotNull(DQExpression.Field(task, "Data")), "HasData"));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create(task, "ID", true));
            return dom;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only the first request binds here; later binds come from the button handlers.
            if (!IsPostBack)
                grid.DataBind();
        }

        /// <summary>
        /// A field initializer runs before InitForm, so every handler can use the business object.
        /// </summary>
        private IPersistTaskBL mBL = BIFactory.Create<IPersistTaskBL>();
        #region 可执行任务

        /// <summary>
        /// One row of the executable task grid. TaskType supplies the AssemblyQualifiedName that
        /// becomes the execute button's CommandName, which is then turned back into a Type.
        /// </summary>
        [Serializable]
        [DFClass]
        private class TaskItem
        {
            [LogicName("类型")]
            public string Name
            {
                get;
                set;
            }

            public Type TaskType
            {
                get;
                set;
            }

        }

        /// <summary>
        /// Read-only source for the executable task grid: nothing can be selected, edited or
        /// deleted.
        /// </summary>
        private class CollectionEditor : IDFCollectionEditor
        {
            #region IDFCollectionEditer 成员

            public bool AllowDeletion
            {
                get { return false; }
            }

            public bool CanDelete(object obj)
            {
                return false;
            }

            public bool CanSelect(object obj)
            {
                return false;
            }

            public Type DFClass
            {
                get { return typeof(TaskItem); }
            }

            /// <summary>
            /// Scans the main CLR assemblies of every plugin. A type is kept only if it passes each
            /// check below in turn and then can be created as a QueueTaskBase; the instance is
            /// built just to read its Name. If that name is empty, the type's full name is used
            /// instead.
            /// </summary>
            static List<TaskItem> doGetAllTaskItems()
            {
                Type timerTaskType= typeof(ITimerTask);
                Type taskType = typeof(ITask);
                List<TaskItem> list = new List<TaskItem>();
                foreach (Plugin plugin in PluginManager.Current.Plugins)
                {
                    foreach (Assembly ass in plugin.GetAssembliesByType(AssemblyFileTypes.Main | AssemblyFileTypes.CLR))
                    {
                        foreach (Type type in ass.GetTypes())
                        {
                            // Skips types flagged IsNotPublic, abstract types and generic types,
                            // none of which the parameterless construction further down could
                            // serve.
                            if (type.IsNotPublic || type.IsAbstract || type.IsGenericType)
                                continue;
                            // Timer tasks are rejected before the ITask check, so a type that
                            // implements both interfaces is never listed.
                            if (timerTaskType.IsAssignableFrom(type))
                                continue;
                            if (!taskType.IsAssignableFrom(type))
                                continue;
                            if (!SubSystemMatchAttribute.Match(type))
                                continue;
                            // The inherit flag is true, so the marker attribute may also come from
                            // a base class.
                            if (!type.EGetAttributes<AllowHandAddTaskAttribute>(true).Any())
                                continue;
                            // A type whose parameterless construction throws, or that does not
                            // derive from QueueTaskBase, is left out of the list without an error.
                            try
                            {
                                QueueTaskBase t = Activator.CreateInstance(type) as QueueTaskBase;
                                if (t != null)
                                {
                                    TaskItem item = new TaskItem { Name = t.Name, TaskType = type };
                                    if (string.IsNullOrEmpty(item.Name))
                                        item.Name = type.FullName;
                                    list.Add(item);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                return list;
            }
            /// <summary>
            /// Every bind repeats the full reflection scan; no result is kept between calls.
            /// </summary>
            public System.Collections.IList GetData()
            {
                return doGetAllTaskItems();
            }

            public bool IsEditable(IDFField dfFieldInfo, object obj)
            {
                return false;
            }

            #endregion
        }

        #endregion


        #region IDFDataTableEditor 成员

        /// <summary>
        /// The grid offers no deletion; the toolbar's delete button is the only way to remove a
        /// task.
        /// </summary>
        public bool CanDelete(DFDataRow row)
        {
            return false;
        }

        public void Delete(DFDataRow row)
        {
        }

        public PagedDFDataTable Load(LoadArguments args)
        {
            // Reads with ReadUncommitted, so rows from transactions that have not yet committed
            // can show up.
            using (IDmoSession session = Dmo.NewSession(0, SessionBehaviors.None, System.Data.IsolationLevel.ReadUncommitted))
            {
                return new DFDataAdapter(session, args).PagedFill();
            }
        }

        #endregion
    }
}
