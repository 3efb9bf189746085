/*
 * "编辑" button that opens a dialog in the browser and posts back only when the dialog returns a
 * truthy value. EditDialog.Return supplies that value by setting returnValue to 1.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration
{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;

    public class OpenDialogButton : TSButton
    {
        protected long mDmoID;
        protected string mUrl;
        protected int mDialogWidth;
        protected int mDialogHeight;

        public OpenDialogButton(string url, int dialogWidth, int dialogHeight)
            : base("编辑")
        {
            mUrl = url;
            mDialogWidth = dialogWidth;
            mDialogHeight = dialogHeight;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            // This is set before base.OnPreRender runs, so the button renders as a plain button
            // and does not submit the form on its own.
            UseSubmitBehavior = false;
            base.OnPreRender(e);
            // The script is rebuilt on each render from the current Url, DialogWidth and
            // DialogHeight, so changes made before PreRender take effect. If ShowDialog returns a
            // falsy value, "return false" cancels the click; otherwise this button's postback
            // reference runs.
            OnClientClick = @"var url='" + this.mUrl + "';" + "var width=" + this.mDialogWidth + ";" + "var height=" + this.DialogHeight + ";" + "var returnValue=ShowDialog(url,null,width,height);" + "if (returnValue)" + this.Page.ClientScript.GetPostBackEventReference(this, string.Empty) + ";" + "else return false;";
        }

        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }

        public int DialogWidth
        {
            get { return mDialogWidth; }
            set { mDialogWidth = value; }
        }

        public int DialogHeight
        {
            get { return mDialogHeight; }
            set { mDialogHeight = value; }
        }
    }
}
