using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework.QueueTasks;

namespace FendaVan.Web.Pages.Tools
{
    partial class PersistTaskList
    {
        private DFBrowseGrid grid;
        private DFEditGrid executableTaskGrid;

        private void AddExecutableTasks(VLayoutPanel vPanel)
        {
            vPanel.Add(new System.Web.UI.LiteralControl("<h2>可执行任务</h2>"), new VLayoutOption(System.Web.UI.WebControls.HorizontalAlign.Left));
            executableTaskGrid = new DFEditGrid(new CollectionEditor())
            {
                Width = System.Web.UI.WebControls.Unit.Percentage(100),
            };
            executableTaskGrid.DFGridSetEnabled = false;
            executableTaskGrid.Columns.Add(new DFEditGridColumn("Name"));
            executableTaskGrid.Columns.Add(new DFGridCustomExtColumn(delegate(object obj, System.Web.UI.HtmlControls.HtmlTableCell cell, int dataSourceIndex)
            {
                var btnTest = new TSButton("执行");
                btnTest.CommandName = ((TaskItem) obj).TaskType.AssemblyQualifiedName;
                cell.Controls.Add(btnTest);
                btnTest.Click += (sender, e) =>
                                 {
                                     TSButton btn = (TSButton)sender;
                                     Type type = Type.GetType(btn.CommandName);

                                     ITask task = Activator.CreateInstance(type) as ITask;
                                     QueueTaskService.Add(task);
                                     grid.DataBind();
                                     AspUtil.Alert(this, "已提交到后台执行");
                                 };
            }));
            vPanel.Add(executableTaskGrid);
        }
    }
}
