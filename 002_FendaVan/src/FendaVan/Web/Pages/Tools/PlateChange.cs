/*
 * Lets a user administrator move a user to another plate on the main system. InitForm rejects
 * callers without the user-management role, and it also refuses to run outside the main system. It
 * then builds a user chooser and a plate chooser. Picking a user posts back and fills the plate
 * chooser with that user's current plate. The confirm button sends the username and the chosen
 * plate ID to a remote API. It then redirects to this page with ?ID=userID, where OnLoad reselects
 * that user and shows the plate now stored.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using System;
using System.Diagnostics.Contracts;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;


namespace FendaVan.Web.Pages.Tools
{
    internal sealed class PlateChange : ServerPage
    {
        private static readonly IUserBL userbl = BIFactory.Create<IUserBL>();
        /// <summary>
        /// userSelect carries the chosen user's ID as its Value, and plateSelect carries a plate ID
        /// as its Value; both are parsed as long numbers.
        /// </summary>
        private ChoiceBox userSelect, plateSelect;

        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {

            if (!User.IsInRole("System.系统维护.用户管理"))
            {
                throw new AppSecurityException();
            }
            if (!UserManage.IsMainSystem)
            {
                throw new Exception("当前系统不是主系统");
            }
            if (!User.IsInRole("System.系统维护.用户管理"))
                throw new Exception("你没有权限使用此功能");
            VLayoutPanel panel = new VLayoutPanel();
            form.Controls.Add(panel);
            panel.Add<LiteralControl>(new LiteralControl("<h1>用户板块改变</h1>"));
            TableLayoutPanel table = new TableLayoutPanel(2, 10);
            panel.Add<TableLayoutPanel>(table);
            plateSelect = new ChoiceBox("Wpf_Plates");
            userSelect = new ChoiceBox("Wpf_Users");
            // AutoPostBack makes a change of user post back at once, so SelectedValueChanged can
            // prefill the plate chooser with that user's current plate.
            userSelect.AutoPostBack = true;
            userSelect.EnableTopItem = false;
            userSelect.EnableInputArgument = true;
            userSelect.SelectedValueChanged += delegate
            {
                WpfUser user = userbl.GetByID(Convert.ToInt64(userSelect.Value));
                plateSelect.Fill(user.Plate_ID.ToString(), user.Plate_Name);
            };
            table.Add<LiteralControl>(0, 1, 0, 1, new LiteralControl("用户:"));
            table.Add<ChoiceBox>(1, 2, 0, 1, userSelect);
            table.Add<LiteralControl>(0, 1, 1, 2, new LiteralControl("板块:"));
            table.Add<ChoiceBox>(1, 2, 1, 2, plateSelect);

            TSButton btn = new TSButton("确定");
            table.Add<TSButton>(1, 2, 2, 3, btn);
            btn.Click += (sender, e) =>
            {
                WpfUser user = userbl.GetByID(Convert.ToInt64(userSelect.Value));
                // The user is looked up before this check, so an unparsable user value fails
                // first; with no plate chosen, nothing is sent to the remote API.
                if (plateSelect.IsEmpty)
                {
                    throw new Exception("没有选择任何板块");
                }
                string api = "/MainSystem/Wpf/Users/SetPlate";
                var arg = new DomainSpace();
                arg.Add("Username", user.Name);
                arg.Add("PlateID", long.Parse(plateSelect.Value));
                RemoteBL.Call(api, arg);
                // Redirecting with the user's ID, rather than staying on this postback, lets
                // OnLoad reload the user and show the plate as stored after the remote call.
                AspUtil.RedirectAndAlert(this, "PlateChange.aspx?ID=" + user.ID, "设定用户板块成功");
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Preselection happens only on the first request and only when ID is non-empty; a
                // non-numeric ID makes Convert.ToInt64 throw.
                if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                {
                    WpfUser user = userbl.GetByID(Convert.ToInt64(Request.QueryString["ID"]));
                    userSelect.Value = user.ID.ToString();
                    userSelect.DisplayValue = user.Name;
                    plateSelect.Fill(user.Plate_ID.ToString(), user.Plate_Name);
                }
            }
        }
    }
}
