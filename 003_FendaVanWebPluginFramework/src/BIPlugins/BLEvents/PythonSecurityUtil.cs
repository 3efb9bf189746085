/*
 * Screens a Python script before it runs and throws an Exception, with a message, on the first
 * rule it breaks. A line that starts with a bare import is rejected, and so is a call to open.
 * Modules can therefore enter only through from clauses. Each from module must be one of four
 * listed System names, or must start with FendaVan or Quasalia followed by a dot or the end of the
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FendaVan.WebPluginFramework.BIPlugins.BLEvents
{
    public static class PythonSecurityUtil
    {
        public static void Check(string script)
        {
            // A null or empty script passes without any check.
            if (string.IsNullOrEmpty(script))
                return;

            var forbiddenList = new List<Tuple<string, string>>(2);
            forbiddenList.Add(new Tuple<string, string>(@"^\s*import\s+\S+", "不能直接导入,请指定导入的模块"));
            // Matches open when it is not directly after a dot and is followed by whitespace or a
            // parenthesis, so obj.open(...) passes while open(...) throws.
            forbiddenList.Add(new Tuple<string, string>(@"(?:^|[^\.])open[\s\(]+", "不能使用open打开文件"));

            foreach (var forbidden in forbiddenList)
            {
                if (Regex.IsMatch(script, forbidden.Item1, RegexOptions.Multiline))
                {
                    throw new Exception(forbidden.Item2);
                }
            }

            var fromList = new List<string>();
            // Only lines that begin, after optional whitespace, with from X import Y are captured.
            var matches = Regex.Matches(script, @"^\s*from\s+(?<from>\S+)\s+import\s+(?<import>\S+)", RegexOptions.Multiline);
            foreach (Match match in matches)
            {
                fromList.Add(match.Groups["from"].Value);
            }

            var globalModules = new List<string>();
            globalModules.Add("System");
            globalModules.Add("System.Collections");
            globalModules.Add("System.Collections.Generic");
            globalModules.Add("System.String");

            foreach (string from in fromList)
            {
                // An exact, case-sensitive match against the list. System.IO, for example, is not
                // listed and falls through to the prefix test.
                if (globalModules.IndexOf(from) >= 0)
                    continue;

                // A case-insensitive prefix test: FendaVan.Utils and quasalia pass, but FendaVanX
                // fails because the prefix must be followed by a dot or the end of the name.
                if (!Regex.IsMatch(from, @"^(FendaVan|Quasalia)(\.|$)", RegexOptions.IgnoreCase))
                {
                    throw new Exception(string.Format("不能从模块{0}导入", from));
                }
            }
        }
    }
}
