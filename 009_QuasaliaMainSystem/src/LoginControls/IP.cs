/*
 * Condition that tests the client's IP address against a regular expression.
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework;
using System.Text.RegularExpressions;

namespace Quasalia.MainSystem.LoginControls
{
    public class IP : ICondition
    {
        #region ICondition Members

        public bool Matched(IDictionary<string, object> context)
        {
            // Reads the address from BLContext, not from context. IsMatch is unanchored, so the
            // pattern 192\.168\. also matches 10.192.168.1.
            var ip = BLContext.ClientIP;
            return Regex.IsMatch(ip, Pattern);
        }

        private string pattern;

        public string Pattern
        {
            get { return pattern; }
            set { pattern = value; }
        }


        #endregion
    }
}
