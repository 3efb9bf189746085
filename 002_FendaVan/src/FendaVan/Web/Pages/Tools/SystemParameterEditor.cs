/*
 * Edits the system parameters of one plugin, chosen by the "p" query parameter. The plugin and a
 * DPDFInfo over the framework parameter manager are created on first use. InitForm builds a title,
 * a DFContainer and a ParameterDFPanel on that container, plus a save button. OnLoad checks the
 * maintenance role and, on the first request only, binds the panel and pushes values into the UI.
 * Saving reads the values back, raises a configuration change, alerts the user and logs the action
 * in its own transaction.
 */
using System;
using System.Web.UI.HtmlControls;
using FendaVan.WebControls2;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using Forks.Utils.Serialization;
using Forks.Utils.Configuration;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.DefinedParameters;

namespace FendaVan.Web.Pages.Tools
{
    public class SystemParameterEditor
        : FendaVan.WebPluginFramework.Pages.ServerPage
    {
        FendaVan.WebPluginFramework.Plugin mPlugin;
        FendaVan.WebPluginFramework.Plugin Plugin
        {
            get
            {
                return Converter.CreateIfNull(ref mPlugin,
                    () => FendaVan.WebPluginFramework.PluginManager.Current.FindByName(Request.QueryString["p"]));
            }
        }

        Forks.EnterpriseServices.DataForm.IDFInfo mDFInfo;
        Forks.EnterpriseServices.DataForm.IDFInfo DFInfo
        {
            get
            {
                // The parameter form description depends on Plugin, so a missing or unknown "p"
                // value surfaces here as well as in the title.
                return Converter.CreateIfNull(ref mDFInfo,
                    () => new FendaVan.WebPluginFramework.DefinedParameters.DPDFInfo(
                        WebPluginFramework.Wpf.ParameterManager, Plugin));

            }
        }

        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            VLayoutPanel main = form.EAdd(new VLayoutPanel());

            main.Add(new WebPluginFramework.Controls.PageTitle(Plugin.DisplayName + "参数设置"));

            // mDFContainer is kept in a field because both the save handler and OnLoad use it
            // after InitForm.
            mDFContainer = main.Add(new DFContainer(DFInfo));

            mEditPanel = main.Add<ParameterDFPanel>(new ParameterDFPanel { DFContainer = mDFContainer });

            main.Add(new TSButton("保存", (sender, e) =>
            {
                // Values are read from the controls before the configuration change is raised, so
                // the change follows the stored edit.
                mDFContainer.GetFromUI();
                ConfigurationCenter.Default.RaiseChanged();
                AspUtil.Alert(this, "保存成功");
                // The log entry is written in a separate session with ReadCommitted isolation and
                // committed on its own.
                using (IDmoSessionWithTransaction n = Dmo.NewSession(SessionBehaviors.NotSet, SessionBehaviors.NotSet, IsolationLevel.ReadCommitted))
                {
                    LogHelper.LogSuccess(n, Plugin.DisplayName + "参数设置", 0L, "保存");
                    n.Commit();
                }
            }));
        }
        protected override void OnLoad(EventArgs e)
        {
            // The role check comes before base.OnLoad, so a user without the "System.系统维护.系统参数"
            // role gets a WpfException before any binding.
            if (!User.IsInRole("System.系统维护.系统参数"))
                throw new WpfException("您无权执行此项操作");

            base.OnLoad(e);
            // Binding and ApplyToUI run only on the first request. On postbacks the controls keep
            // their posted values for the save handler.
            if (!IsPostBack)
            {
                mEditPanel.DataBind();
                mDFContainer.ApplyToUI();
            }
        }
        DFPanel mEditPanel;
        DFContainer mDFContainer;
    }
}
