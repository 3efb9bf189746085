/*
 * Builds the page only for users in the system-parameters role and lists every ticket record in
 * one grid. Each row gets a button that depends on its Success flag. A failed row confirms the
 * ticket by calling the remote GetTicket RPC with the ticket's RequestID and handing the result to
 * Success. A succeeded row pings the service with the ticket's url and username. A form bound
 * through a DFContainer collects name, url, username and reason for CreateTicket. All these
 * actions go through one static IBWPClientBL instance and rebind the grid where records change.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.QUASALIAClients;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.Controls;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.Web.Pages.Tools
{
    /// <summary>
    /// Manages access tickets to remote QUASALIA services: request, confirm pending ones, test confirmed
    /// ones, delete.
    /// </summary>
    class QUASALIAServiceTicketManage : ServerPage
    {
        private DFBrowseGrid grid;
        static IDFInfo mDFInfo = DFInfo.Get(typeof(QUASALIAServiceTicket));
        /// <summary>
        /// Static, so every request and the nested editor share this single business-logic
        /// instance.
        /// </summary>
        static IBWPClientBL mBL = BIFactory.Create<IBWPClientBL>();
        class Editor1 : IDFDataTableEditor
        {
            //可删除
            public bool CanDelete(DFDataRow row)
            {
                return true;
            }

            //删除授权
            public void Delete(DFDataRow row)
            {
                var url = (string)row["Url"];
                var username = (string)row["Username"];
                // Url and Username together identify the ticket; LoadTicket uses the same pair.
                mBL.DeleteTicket(url, username);
            }

            //读取List
            public PagedDFDataTable Load(LoadArguments args)
            {
                return new DFDataAdapter(args).PagedFill();
            }
        }
        protected override void InitForm(HtmlForm form)
        {
            // Checked before any control is built, so unauthorized users get an exception instead
            // of a page.
            if (!User.IsInRole("System.系统维护.系统参数"))
            {
                throw new AppSecurityException();
            }

            form.Controls.Add(new LiteralControl("<h1>BWP服务访问管理</h1>"));
            var panel = new VLayoutPanel();
            form.Controls.Add(panel);

            var editor1 = new Editor1();
            grid = new DFBrowseGrid(editor1) { Width = Unit.Percentage(100) };
            grid.Columns.Add(new DFBrowseGridColumn("Name"));
            grid.Columns.Add(new DFBrowseGridColumn("Url"));
            grid.Columns.Add(new DFBrowseGridColumn("Username"));
            grid.Columns.Add(new DFBrowseGridColumn("Reason"));
            grid.Columns.Add(new DFBrowseGridColumn("Success"));
            grid.AllowDeletion = true;
            grid.Columns.Add(new DFBrowseGridCustomExtColumn((row, cell, index) =>
            {
                // The Success column decides which single button a row gets.
                var success = (bool)row["Success"];
                if (!success)
                {
                    var btn = new TSButton("查询", (sender, e) =>
                    {
                        var url = (string)row["Url"];
                        var username = (string)row["Username"];
                        var ticket = mBL.LoadTicket(url, username);
                        // Built with an empty username, unlike the test button, which uses the
                        // ticket's stored username.
                        var bwpclient = new QUASALIAClient(url, "");

                        var result = bwpclient.Call<string>("/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/GetTicket", ticket.RequestID);
                        mBL.Success(ticket, result);
                        // Rebinding shows the row with its updated Success value and matching
                        // button; an exception from the RPC is not caught here.
                        grid.DataBind();
                    });
                    cell.Controls.Add(btn);
                }
                else
                {
                    var btn2 = new TSButton("测试", (sender, e) =>
                    {
                        var url = (string)row["Url"];
                        var username = (string)row["Username"];
                        var ticket = mBL.LoadTicket(url, username);
                        var bwpclient = new QUASALIAClient(ticket.Url, ticket.Username);

                        // Ping failures are caught and shown as an alert with the exception
                        // message instead of ending the request.
                        try
                        {
                            bwpclient.Call("/MainSystem/MainSystem/Auth/Ping");
                            AspUtil.Alert(this, "测试连接成功");
                        }
                        catch (Exception ex)
                        {
                            AspUtil.Alert(this, string.Format("测试失败:{0}", ex.Message));
                        }
                    });
                    cell.Controls.Add(btn2);
                }
            }));
            panel.Add(grid);
            // idx tracks the table row; arguments evaluate left to right, so Add(0, 9, idx, ++idx)
            // spans row 0 to 1 and leaves idx at 1.
            int idx = 0;
            var apply = new TableLayoutPanel(9, 2, false);
            panel.Add(apply);
            apply.Add<LiteralControl>(0, 9, idx, ++idx, new LiteralControl("<h2>服务访问申请</h2>"));
            apply.Add(0, 1, idx, idx + 1, new SimpleLabel("名称"));
            // Each Add binds its text box to the named ticket field, so its input ends up in
            // mDFContainer.Data.
            apply.Add(1, 2, idx, idx + 1, mDFContainer.Add(new DFTextBox { Width = Unit.Pixel(300) }, "Name"));
            apply.Add(2, 3, idx, idx + 1, new SimpleLabel("服务地址"));
            apply.Add(3, 4, idx, idx + 1, mDFContainer.Add(new DFTextBox { Width = Unit.Pixel(300) }, "Url"));
            apply.Add(4, 5, idx, idx + 1, new SimpleLabel("用户名"));
            apply.Add(5, 6, idx, idx + 1, mDFContainer.Add(new DFTextBox { Width = Unit.Pixel(180) }, "Username"));
            apply.Add(6, 7, idx, idx + 1, new SimpleLabel("申请名称"));
            apply.Add(7, 8, idx, idx + 1, mDFContainer.Add(new DFTextBox { Width = Unit.Pixel(180) }, "Reason"));
            var applyBtn = new TSButton("申请", (sender, e) =>
            {
                // Submits whatever the four bound text boxes hold; any checks on the fields are
                // left to CreateTicket.
                mBL.CreateTicket(mDFContainer.Data);
                grid.DataBind();
            });
            // Uses row 1 to 2 like the fields, then raises idx to 2, matching the table's two
            // rows.
            apply.Add(8, 9, idx, ++idx, applyBtn);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                GridDataBiind();
            }
        }

        private void GridDataBiind()
        {
            // No conditions are added, so the grid lists all ticket records.
            DQueryDom dom = new DQueryDom(new JoinAlias(typeof(QUASALIAServiceTicket)));
            grid.Query = dom;
            grid.DataBind();
        }

        /// <summary>
        /// Field initializers run before InitForm, so the container exists when the form binds its
        /// text boxes.
        /// </summary>
        private DFContainer<QUASALIAServiceTicket> mDFContainer = new DFContainer<QUASALIAServiceTicket>();
    }
}
