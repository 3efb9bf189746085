/*
 * Dialog page that edits one configuration item, chosen by the Name query string. It looks the
 * item up in ConfigurationCenter.Default, checks the user's role, and shows the item's title, an
 * editor chosen by GetEditor and two buttons. Each button writes to the item, raises the changed
 * event, logs the action in a new session that it commits, and then registers the closing script
 * from Return. That script sets returnValue to 1, which is the signal OpenDialogButton's client
 * script waits for before posting back.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration
{
    using Quasalia.Web.Pages.OnlineConfiguration.Editors;
    using Forks.EnterpriseServices;
    using Forks.EnterpriseServices.DomainObjects2;
    using Forks.Utils;
    using Forks.Utils.Configuration;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;
    using FendaVan.WebPluginFramework;
    using FendaVan.WebPluginFramework.Controls;
    using FendaVan.WebPluginFramework.Pages;
    using FendaVan.WebPluginFramework.Security;

    public class EditDialog : ServerPage
    {
        private IItemEditor _editor;

        public string Name
        {
            get { return Request.QueryString["Name"]; }
        }

        protected override void InitForm(HtmlForm form)
        {
            var item = ConfigurationCenter.Default[Name];

            // The test is for the exact type, so subclasses of SwitchedConfigurationItem need the
            // second privilege.
            var privilege = item.GetType() == typeof(SwitchedConfigurationItem) ? "B3Frameworks.系统维护.系统参数" : "System.系统维护.系统参数";
            if (!User.IsInRole(privilege))
            {
                throw new AppSecurityException();
            }

            form.EAdd<PageTitle>(new PageTitle(item.LogicName));
            var panel = form.EAdd<VLayoutPanel>(new VLayoutPanel());
            // The first metadata entry in the "ConfigurationItemEditor" catalog supplies a custom
            // editor type. If there is none, the result is null and GetEditor picks an editor from
            // the data type.
            var editorType = item.Metadatas.Where(metaItem => metaItem.Catalog == "ConfigurationItemEditor").Select(metaItem => (Type)metaItem.Value).FirstOrDefault();
            // InitForm runs from FrameworkInitialize, so the editor and buttons exist before view
            // state and post data load. This lets the buttons' click handlers fire on postback.
            _editor = GetEditor(item.DataType, item.SupposeToChoose, editorType);
            // This runs on every request. On postback, the posted input loads later and replaces
            // this initial value, so the click handlers read what the user entered.
            _editor.Value = item.Value;
            panel.Add((Control)this._editor);

            var btnLayout = panel.Add<HLayoutPanel>(new HLayoutPanel());
            btnLayout.Add<TSButton>(new TSButton("确定", (sender, e) =>
            {
                // The order matters: the item is updated before RaiseChanged so that listeners see
                // the new value, and the log is committed before the dialog closes.
                item.Value = _editor.Value;
                ConfigurationCenter.Default.RaiseChanged();
                using (var session = Dmo.NewSession())
                {
                    LogHelper.LogSuccess(session, "B2在线设置:" + item.LogicName, 0, "保存");
                    session.Commit();
                }
                Return();
            }));
            btnLayout.Add<TSButton>(new TSButton("设为默认", (sender, e) =>
            {
                // A null value makes the item fall back to its default; ConfigItem.Value then
                // shows the default marker.
                item.Value = null;
                ConfigurationCenter.Default.RaiseChanged();
                using (var session = Dmo.NewSession())
                {
                    LogHelper.LogSuccess(session, "B2在线设置:" + item.LogicName, 0, "设为默认");
                    session.Commit();
                }
                Return();
            }));
        }

        private void Return()
        {
            // The script sets returnValue on the window, copies it to the opener when there is
            // one, posts 'returnValue1' to the parent for hosts that use messages, and then closes
            // the window.
            Page.ClientScript.RegisterStartupScript(typeof(EditDialog), "ReturnScript",
                "window.returnValue=1;if(window.opener){window.opener.returnValue=window.returnValue;}if(parent){parent.postMessage('returnValue1','*');}window.close();", true);
        }

        /// <summary>
        /// A custom editor type is created with its parameterless constructor. If the created
        /// object does not implement IItemEditor, the as cast yields null. Without a custom type,
        /// the HasValue flag is masked off before the switch, so Int|HasValue selects the Int case.
        /// An Int item with a SupposeToChoose type gets a radio-button editor instead of a text
        /// box. List and hash types wrap the matching single-value editor, and an unknown type
        /// throws.
        /// </summary>
        private static IItemEditor GetEditor(ItemDataType itemType, Type supposeToChoose, Type editorType)
        {
            IItemEditor editor;
            if (editorType != null)
            {
                editor = Activator.CreateInstance(editorType) as IItemEditor;
            }
            else
            {
                switch (itemType & ~ItemDataType.HasValue)
                {
                    case ItemDataType.Bool: editor = new BoolEditor(); break;
                    case ItemDataType.Decimal: editor = new DecimalEditor(); break;
                    case ItemDataType.Int: if (supposeToChoose != null) editor = new IntChooseEditor(supposeToChoose); else editor = new IntEditor(); break;
                    case ItemDataType.String: editor = new StringEditor(); break;
                    case ItemDataType.DateTime: editor = new DateTimeEditor(); break;
                    case ItemDataType.BoolList: editor = new ListInputBox<BoolEditor, bool>(); break;
                    case ItemDataType.DateTimeList: editor = new ListInputBox<DateTimeEditor, DateTime>(); break;
                    case ItemDataType.DecimalList: editor = new ListInputBox<DecimalEditor, decimal>(); break;
                    case ItemDataType.IntList: editor = new ListInputBox<IntEditor, int>(); break;
                    case ItemDataType.StringList: editor = new ListInputBox<StringEditor, string>(); break;
                    case ItemDataType.BoolHash: editor = new HashInputBox<HashItemEditor<BoolEditor>, bool>(); break;
                    case ItemDataType.DateTimeHash: editor = new HashInputBox<HashItemEditor<DateTimeEditor>, DateTime>(); break;
                    case ItemDataType.DecimalHash: editor = new HashInputBox<HashItemEditor<DecimalEditor>, decimal>(); break;
                    case ItemDataType.IntHash: editor = new HashInputBox<HashItemEditor<IntEditor>, int>(); break;
                    case ItemDataType.StringHash: editor = new HashInputBox<HashItemEditor<StringEditor>, string>(); break;
                    default: PCheck.UnknownEnumValue(itemType); throw new Exception("Internal error: bb75110e-ae86-4e6d-9b1d-8cacaed77304");
                }
            }
            return editor;
        }
    }
}
