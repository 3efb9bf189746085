// Stand-in for Forks.Utils.StringUtil.
using System;

namespace Forks.Utils {

    public static class StringUtil {

        public static string JustifyAlign(this string text, int width) {
            throw new NotImplementedException("StringUtil.JustifyAlign comes with the issue that runs the bill reports");
        }
    }
}
