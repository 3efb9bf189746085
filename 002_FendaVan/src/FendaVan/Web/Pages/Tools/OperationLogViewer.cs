/*
 * Builds a search form over operation log records and shows the matching rows in a paged,
 * read-only grid. Each input is registered with a query container, which is loaded from an
 * embedded XML resource, under a parameter name; the container then turns the filled inputs into a
 * query. CreateQuery adds a filter on the current user's domain to that query. The nested table
 * editor runs whatever query the grid currently holds, in its own read-committed session. The grid
 * is bound once on the first request and gets a fresh query each time the search button is
 * pressed.
 */
#region

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;

#endregion

namespace FendaVan.Web.Pages.Tools
{
    internal sealed class OperationLogViewer: ServerPage
    {
        protected override void InitForm(HtmlForm form)
        {
            VLayoutPanel pnlMain = new VLayoutPanel();
            pnlMain.Add(new PageTitle("操作日志"));
            //queryLine1
            TableLayoutPanel pnlQuery = new TableLayoutPanel(6, 4);
            QueryContainer qContainer = QueryContainer.FromResource("FendaVan.WebPluginFramework.Pages.Tools.OperationLogViewer.xml");
            DFInfo dfInfo = DFInfo.Get(typeof(OperationLog));

            pnlQuery.Add(0, 1, 0, 1, new SimpleLabel("时间", 3));
            // qContainer.Add returns the control so it can be placed in the table, and it keeps
            // the control under the given name so Build can read its value.
            pnlQuery.Add(1, 2, 0, 1, qContainer.Add(new DFDateTimeInput(dfInfo.Fields["Time"]), "$timeBegin"));
            pnlQuery.Add(2, 3, 0, 1, new SimpleLabel("到", 4));
            // Both time inputs bind to the same Time field; only their parameter names tell the
            // begin and end of the range apart.
            pnlQuery.Add(3, 4, 0, 1, qContainer.Add(new DFDateTimeInput(dfInfo.Fields["Time"]), "$timeEnd"));

            pnlQuery.Add(0, 1, 1, 2, new SimpleLabel("数据", 3));
            pnlQuery.Add(1, 2, 1, 2, qContainer.Add(new DFTextBox(dfInfo.Fields["Entity"]), "$Entity"));
            pnlQuery.Add(2, 3, 1, 2, new SimpleLabel("数据编号", 4));
            pnlQuery.Add(3, 4, 1, 2, qContainer.Add(new DFTextBox(dfInfo.Fields["EntityID"]), "$EntityID"));

            pnlQuery.Add(0, 1, 2, 3, new SimpleLabel("操作人"));
            pnlQuery.Add(1, 2, 2, 3, qContainer.Add(new DFTextBox(dfInfo.Fields["User"]), "$user"));
            pnlQuery.Add(2, 3, 2, 3, new SimpleLabel("操作", 4));
            pnlQuery.Add(3, 4, 2, 3, qContainer.Add(new DFTextBox(dfInfo.Fields["Operate"]), "$Operate"));
            pnlQuery.Add(4, 5, 2, 3, new SimpleLabel("客户端地址"));
            pnlQuery.Add(5, 6, 2, 3, qContainer.Add(new DFTextBox(dfInfo.Fields["IPAddress"]), "$ipAddress"));

            // The first query is built here from inputs that are still empty, so the first page
            // shows the unfiltered log, narrowed only by the domain condition.
            DFBrowseGrid dg = new DFBrowseGrid(new DFTableEditor(),
                CreateQuery(qContainer)
                );
            dg.DFGridSetEnabled = false;
            dg.IgnoreItemsCount = true;
            pnlQuery.Add(0, 6, 3, 4, new TSButton("查询", delegate {
                // Going back to page 0 keeps a new, possibly shorter result from being shown at a
                // page index it no longer has.
                dg.CurrentPageIndex = 0;
                // The query is rebuilt so the current input values, and the domain filter, take
                // effect on this search.
                dg.Query = CreateQuery(qContainer);
                dg.DataBind();
            }
            ), new TableLayoutOption(HorizontalAlign.Center, VerticalAlign.NotSet));

            pnlMain.Add(pnlQuery);
            dg.Columns.Add(new DFBrowseGridAutoColumn());
            dg.Width = Unit.Percentage(98);
            pnlMain.Add(dg);

            form.Controls.Add(pnlMain);
        }

        /// <summary>
        /// Adds the domain rule to the query the container builds. When CurrentUser.Domain is "A",
        /// only rows whose User_Domain equals "A" are returned; a null or empty domain adds
        /// nothing. The cast assumes Build yields a group condition as the Where clause.
        /// </summary>
        private DQueryDom CreateQuery(QueryContainer qContainer)
        {
            DQueryDom query = qContainer.Build();
            if(!string.IsNullOrEmpty(CurrentUser.Domain))
            {
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("User_Domain", CurrentUser.Domain));
            }
            return query;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Postbacks do not rebind here; the search button's handler rebinds with a new query.
            if(!this.IsPostBack)
                this.DataBind();
        }

        #region IDFDataTableEditor 成员
        /// <summary>
        /// Supplies the grid's rows and refuses every deletion, so the grid stays read-only.
        /// </summary>
        private sealed class DFTableEditor: IDFDataTableEditor
        {
            public PagedDFDataTable Load(LoadArguments args)
            {
                // The session is disposed when the using block ends, so PagedFill has to load the
                // whole page before it returns.
                using(IDmoSession session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
                {
                    return new DFDataAdapter(session, args).PagedFill();
                }
            }

            public bool CanDelete(DFDataRow row)
            {
                return false;
            }

            public void Delete(DFDataRow row)
            {
            }
        }

        #endregion
    }
}
