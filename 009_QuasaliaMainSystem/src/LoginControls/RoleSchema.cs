/*
 * Condition that matches when the current user's role schema equals Name, ignoring case.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.LoginControls
{
    public class RoleSchema : ICondition
    {
        #region ICondition Members

        public bool Matched(IDictionary<string, object> context)
        {
            // context must hold a WpfUser under the "User" key; if the value is of another type,
            // the as-cast gives null.
            var user = context["User"] as WpfUser;
            return user.RoleSchema.Equals(Name, StringComparison.InvariantCultureIgnoreCase);
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        #endregion
    }
}
