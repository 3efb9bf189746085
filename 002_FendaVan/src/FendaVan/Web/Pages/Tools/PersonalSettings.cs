/*
 * Shows and saves the current user's personal settings, held in a GlobalProfile. InitForm builds a
 * two-column, five-row grid. Each row pairs a label with an editor, and every editor is bound by
 * property name into one DFContainer. On the first request only, OnLoad loads the user's stored
 * profile into that container and pushes its values to the controls. The save button pulls the
 * edited values back out of the controls and stores them.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using System;
using System.Web.UI.HtmlControls;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Profiles;

namespace FendaVan.Web.Pages.Tools
{
    internal sealed class PersonalSettings : ServerPage
    {
        /// <summary>
        /// Shared by InitForm, OnLoad and the save handler; it is assigned only in InitForm, so
        /// OnLoad and the save handler depend on InitForm having run first.
        /// </summary>
        DFContainer<GlobalProfile> dfContainer;


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.IsPostBack)
            {
                IUserProfileBL bl = BIFactory.Create<IUserProfileBL>();
                GlobalProfile profile = (GlobalProfile)bl.Get(Util.SystemPlugin, CurrentUser);
                // When no profile is stored, the user starts from a new GlobalProfile built for
                // them, so the form always has an object to show and later save.
                if (profile == null)
                {
                    profile = new GlobalProfile(CurrentUser);
                }
                dfContainer.DFObject = profile;
                dfContainer.ApplyToUI();
            }
        }


        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {

            dfContainer = form.EAdd<DFContainer<GlobalProfile>>(new DFContainer<GlobalProfile>());

            VLayoutPanel panel = form.EAdd<VLayoutPanel>(new VLayoutPanel());
            panel.Add<PageTitle>(new PageTitle("个性设置"));

            TableLayoutPanel table = panel.Add<TableLayoutPanel>(new TableLayoutPanel(2, 5));

            // The arguments are column start, column end, row start and row end: each label sits
            // in column 0 and its editor in column 1 of the same row, and the string names the
            // GlobalProfile property the control binds to.
            table.Add<DFLabel>(0, 1, 0, 1, dfContainer.CreateLabelFor("PageSize"));
            table.Add<DFTextBox>(1, 2, 0, 1, dfContainer.Add<DFTextBox>(new DFTextBox(), "PageSize"));

            table.Add<DFLabel>(0, 1, 1, 2, dfContainer.CreateLabelFor("DropListSmartOrder"));
            table.Add<DFYesNo>(1, 2, 1, 2, dfContainer.Add<DFYesNo>(new DFYesNo(), "DropListSmartOrder"));

            table.Add<DFLabel>(0, 1, 2, 3, dfContainer.CreateLabelFor("DefaultShowFavorite"));
            table.Add<DFYesNo>(1, 2, 2, 3, dfContainer.Add<DFYesNo>(new DFYesNo(), "DefaultShowFavorite"));

            table.Add<DFLabel>(0, 1, 3, 4, dfContainer.CreateLabelFor("NoPromptWhenPrint"));
            table.Add<DFYesNo>(1, 2, 3, 4, dfContainer.Add<DFYesNo>(new DFYesNo(), "NoPromptWhenPrint"));

            table.Add<DFLabel>(0, 1, 4, 5, dfContainer.CreateLabelFor("ShowDetailedError"));
            table.Add<DFYesNo>(1, 2, 4, 5, dfContainer.Add<DFYesNo>(new DFYesNo(), "ShowDetailedError"));

            panel.Add<TSButton>(new TSButton("保存", (sender, e)=>
                {
                    // Copies the posted control values into DFObject before it is saved; without
                    // this step the save would store the values as they were last applied to the
                    // UI.
                    dfContainer.GetFromUI();
                    IUserProfileBL bl = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IUserProfileBL>();
                    bl.Save(Util.SystemPlugin, dfContainer.DFObject);
                    AspUtil.Alert(this, "保存成功");
                }));
        }
    }
}
