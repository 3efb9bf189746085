// Stand-in for Forks.Utils.JsLibContext, which adds the scripts of the Forks JavaScript library to a page: the
// helpers that the controls' emitted script calls between windows (JsLib.js beside this file, embedded).
using System.IO;
using System.Web.UI;

namespace Forks.Utils {

    public static class JsLibContext {

        static string mScript;

        public static void RegisterJsLibScripts(Page page) {
            if (mScript == null)
                using (var reader = new StreamReader(typeof(JsLibContext).Assembly.GetManifestResourceStream("Forks.Utils.JsLib.js")))
                    mScript = reader.ReadToEnd();
            page.ClientScript.RegisterClientScriptBlock(typeof(JsLibContext), "JsLib", mScript, true);
        }
    }
}
