// Stand-in for Forks.Utils.JsLibContext, which adds the scripts of the Forks JavaScript library to a page.
using System;
using System.Web.UI;

namespace Forks.Utils {

    public static class JsLibContext {

        public static void RegisterJsLibScripts(Page page) {
            throw new NotImplementedException("JsLibContext comes with the issue that brings the scripts");
        }
    }
}
