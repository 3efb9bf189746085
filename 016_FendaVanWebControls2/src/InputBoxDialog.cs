/*
 * Serves a fixed HTML prompt page for a modal browser dialog. The page reads the prompt text and
 * an optional default value from window.dialogArguments. On OK it returns the typed text through
 * window.returnValue and closes; Cancel closes without setting a return value.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public class InputBoxDialog : IHttpHandler
    {
        #region IHttpHandler Members

        /// <summary>
        /// The handler keeps no per-request state, so one instance can serve every request.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string html = @"<html><head><title>B2</title>
<style type=""text/css"">
body {
	background-color: #E0E0E0;
	border: outset;
}
</style>
</head><body>
<table width='90%' align='center' height='100%'>
<tr><td><span id='lblPrompt'></span></td></tr>
<tr><td><input id='txtBox' type='text' style='width:100% '></td></tr>
<tr></tr>
<tr><td align='center'><input type='submit' id='ok' onClick='window.returnValue=document.all.txtBox.value;window.close();' style='width:8ex ' value='确定'/>&nbsp;<button onClick='window.close();' style='width:8ex '>取消</button></td></tr>
</table>
<script language=""javascript"">
  var prompt = window.dialogArguments[0];
	var defaultValue = window.dialogArguments[1];
  document.all.lblPrompt.innerText = prompt;
	if (defaultValue)
		document.all.txtBox.value = defaultValue;
</script>
</body></html>
";
            context.Response.Write(html);

        }

        #endregion
    }
}
