/*
 * Holds the login-control rules and finds the first one that applies to a page and request
 * context.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;

namespace Quasalia.MainSystem.LoginControls
{
    [ContentProperty("Items")]
    public sealed class LoginControl
    {
        private IList<Item> mItems = new List<Item>();

        public IList<Item> Items
        {
            get
            {
                return mItems;
            }
        }

        /// <summary>
        /// Items are tried in list order, so an earlier rule wins. An item applies when its
        /// LoginUrl equals loginPage ignoring case and its condition matches. An item with a null
        /// LoginUrl never applies, and null is returned when none apply.
        /// </summary>
        public Item GetMatchedItem(IDictionary<string, object> context, string loginPage)
        {
            foreach (var item in Items)
            {
                if (!loginPage.Equals(item.LoginUrl, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                var has = item.Condition.Matched(context);
                if (!has)
                    continue;

                return item;
            }
            return null;
        }
    }
}
