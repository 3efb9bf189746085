/*
 * Builds an upload page for external client packages, open only to users in the system-parameter
 * maintenance role. The user picks a client name supplied by ClientCenter, enters a numeric
 * version and chooses a file. The upload button validates these and hands them to
 * ClientCenter.UploadExternalClient, while the clear button passes just the client name to
 * ClearExternalClient. Each failed check throws an exception carrying the message to show.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;
using FendaVan.WebPluginFramework.Rpcs;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Web.Security;
using FendaVan.WebPluginFramework.Controls;
namespace FendaVan.Web.Pages.Tools
{
    class ClientUpload : ServerPage
    {
        protected override void InitForm(HtmlForm form)
        {
            // The role is checked before any control is created, so an unauthorised request builds
            // nothing and fails with SecurityException.
            if (!User.IsInRole("System.系统维护.系统参数"))
            {
                throw new SecurityException();
            }
            form.Controls.Add(new PageTitle("客户端上传"));

            VLayoutPanel vBox = new VLayoutPanel();
            form.Controls.Add(vBox);
            HLayoutPanel hBox = vBox.Add(new HLayoutPanel());
            hBox.Add(new SimpleLabel("客户端"));
            DropDownList clientNameInput = new DropDownList();
            foreach (string clientName in ClientCenter.GetAllClientNames())
            {
                clientNameInput.Items.Add(new ListItem(clientName));
            }
            // A blank first entry is added only when there are several clients. With a single
            // client it is preselected and needs no choice. With zero clients the list stays empty
            // and both buttons fail the client check.
            if (clientNameInput.Items.Count > 1)
            {
                clientNameInput.Items.Insert(0, new ListItem(""));
            }
            hBox.Add(clientNameInput);

            hBox.Add(new SimpleLabel("版本号"));
            TextBox versionInput = hBox.Add(new TextBox());

            hBox.Add(new SimpleLabel("选择文件"));
            FileUpload fileUpload = hBox.Add(new FileUpload());
            hBox.Add(new TSButton("上 传", (param0, param1) =>
            {
                long version = 0;
                // Checks run in the order version, file, client, so only the first failing one is
                // reported. A version such as 12 parses, while 1.2 or an empty box is rejected.
                if (!long.TryParse(versionInput.Text, out version))
                {
                    throw new Exception("请填写正确的版本号");
                }
                if (!fileUpload.HasFile)
                {
                    throw new Exception("请选择要上传文件");
                }
                string clientName = clientNameInput.SelectedValue;
                if (string.IsNullOrEmpty(clientName))
                {
                    throw new Exception("请选择客户端");
                }
                ClientCenter.UploadExternalClient(clientName, version, fileUpload.PostedFile);
                AspUtil.Alert(this, "上传成功");
            }) { Width = 60 });
            // Clearing needs only a client name; the version and file inputs are ignored.
            hBox.Add(new TSButton("清 除", (param0, param1) =>
            {
                string clientName = clientNameInput.SelectedValue;
                if (string.IsNullOrEmpty(clientName))
                {
                    throw new Exception("请选择客户端");
                }
                ClientCenter.ClearExternalClient(clientName);
                AspUtil.Alert(this, "清除成功");
            }) { Width = 60 });
        }
    }
}
