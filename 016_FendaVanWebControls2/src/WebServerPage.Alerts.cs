namespace FendaVan.WebControls2 {
    using System;

    public abstract partial class WebServerPage {

        public void ReloadAndAlert(string msg) {
            RedirectAndAlert(Request.RawUrl, msg);
        }

        /// <summary>Goes to <paramref name="url"/>; with a message, the browser shows it first and then goes.</summary>
        public void RedirectAndAlert(string url, string msg) {
            if (msg == null) {
                AspUtil.Redirect(url);
                return;
            }
            AspUtil.Alert(this, msg);
            PreRenderComplete += delegate {
                ClientScript.RegisterStartupScript(GetType(), "RedirectAndAlert", "location.href='" + AspUtil.ConvertToJSString(ResolveUrl(url)) + "';", true);
            };
        }
    }
}
