/*
 * Finds users that exist in a chosen system but not in the local one, and creates them locally.
 * Querying rebinds the grid, whose GetData fetches both user lists over RemoteBL, keeps the
 * selected system's users whose names are missing from the "_self" list, and turns them into
 * serializable User rows. Create then walks the rows the grid currently holds and passes each
 * name, password and role schema to IUserBL.Create, so a query must run before Create has any rows
 * to work on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using FendaVan.WebControls2.DFGrids;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;

namespace FendaVan.Web.Pages.Tools
{
    internal sealed class CreateLackUsers : FendaVan.WebPluginFramework.Pages.ServerPage, IDFGridService
    {
        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            VLayoutPanel vbox = form.EAdd(new VLayoutPanel());
            vbox.Add(new PageTitle("同步用户"));
            HLayoutPanel hbox = vbox.Add(new HLayoutPanel());
            hbox.Add(new SimpleLabel("系统"));
            cbbSystem = hbox.Add(new ChoiceBox("Wpf_Systems"));
            hbox.Add(new TSButton("查询", QueryClick));
            hbox.Add(new TSButton("创建", CreateClick));
            this.grid = vbox.Add(new DFGrid(this, cols => cols.Add(new DFBoundColumn("Name"))) { AllowPaging = false, DFGridSetEnabled = false });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // On the first request the system box defaults to MainSystem, so a query can run
            // without the user choosing a system.
            if (!IsPostBack)
            {
                cbbSystem.DataBind();
                cbbSystem.Value = "MainSystem";
                cbbSystem.DisplayValue = "主系统";
            }
        }

        private void QueryClick(object sender, EventArgs args)
        {
            grid.DataBind();
        }

        private string SelectedSystem
        {
            get { return cbbSystem.Value; }
        }

        private void CreateClick(object sender, EventArgs args)
        {
            var userBL = BIFactory.Create<IUserBL>();
            // Reads the rows the grid holds from its last binding rather than querying the remote
            // systems again. The cast works because GetData fills the grid with User objects.
            var neededUsers = grid.Data.Data.Cast<User>();
            foreach (var user in neededUsers)
            {
                // The same fixed last argument, 同步, is passed for every created user.
                userBL.Create(user.Name, user.Password, user.RoleSchema, "同步");
            }
            // The sequence is enumerated a second time here to list the names of the users
            // created.
            AspUtil.Alert(this, "成功创建了下列用户：" + string.Join(", ", neededUsers.Select(x => x.Name)));
        }

        private static WpfUser[] GetAllUsers(string alias)
        {
            var rpcResult = new DomainSpace();
            // The alias becomes the first path segment, so GetAllUsers("_self") calls
            // /_self/Wpf/Users/GetAll. The users are read from the "result" entry of the returned
            // space.
            RemoteBL.Call("/" + alias + "/Wpf/Users/GetAll", rpcResult);
            return rpcResult.As<WpfUser[]>("result");
        }

        #region IDFGridService 成员

        public FendaVan.WebControls2.DFGrids.QueryResult GetData(FendaVan.WebControls2.DFGrids.QuerySettings settings)
        {
            // The first request returns an empty result without making remote calls, so the grid
            // starts empty.
            if (!IsPostBack)
            {
                return new FendaVan.WebControls2.DFGrids.QueryResult(0, new WpfUser[] { }, DFInfo.Get(typeof(WpfUser)));
            }

            var loginNameUsers = GetAllUsers("_self");
            var selectedSysUsers = GetAllUsers(SelectedSystem);

            // Except compares by exact, case-sensitive name and also drops duplicates. For
            // example, if the selected system has Ann, Bob and Bob and the local list has Bob,
            // only Ann remains.
            var neededWpfUsers = selectedSysUsers.Except(loginNameUsers, new WpfUserEqualityComparer()).ToList();

            // The rows are copied into User objects because the DF info passed with the result is
            // for User, not WpfUser.
            var neededUsers = neededWpfUsers.Select(user => new User
            {
                Name = user.Name,
                Password = user.Password,
                RoleSchema = user.RoleSchema
            }).ToList();

            return new FendaVan.WebControls2.DFGrids.QueryResult(neededWpfUsers.Count, neededUsers, DFInfo.Get(typeof(User)));
        }
        #endregion


        [Serializable]
        [DFClass]
        class User
        {
            string name;

            [LogicName("用户名")]
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            byte[] password;

            public byte[] Password
            {
                get { return password; }
                set { password = value; }
            }
            string roleSchema;

            public string RoleSchema
            {
                get { return roleSchema; }
                set { roleSchema = value; }
            }
        }

        /// <summary>
        /// Equality and hashing both use only the name. Two users with the same name but different
        /// passwords or roles therefore count as the same user, and hashing the name keeps equal
        /// users in the same bucket.
        /// </summary>
        private sealed class WpfUserEqualityComparer : IEqualityComparer<WpfUser>
        {
            public bool Equals(WpfUser x, WpfUser y)
            {
                return string.CompareOrdinal(x.Name, y.Name) == 0;
            }

            public int GetHashCode(WpfUser u)
            {
                return u.Name.GetHashCode();
            }
        }

        private DFGrid grid;

        private ChoiceBox cbbSystem;
    }
}
