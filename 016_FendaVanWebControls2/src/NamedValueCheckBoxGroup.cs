/*
 * Shows one check box per named value of TID, with the short key as the item's text value. Mask
 * prunes the items, and Value turns the checked items back into named values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Forks.Utils;

namespace FendaVan.WebControls2 {

    /// <summary>One check box per named value of <typeparamref name="TID"/>; the value is the checked ones.</summary>
    public class NamedValueCheckBoxGroup<TID> : CheckBoxList {
        private IList<short> mMask;

        public NamedValueCheckBoxGroup() {
            foreach (KeyValuePair<short, string> pair in NamedValue<TID>.GetDictionary()) {
                Items.Add(new ListItem(pair.Value, pair.Key.ToString()));
            }
        }

        /// <summary>The values offered; null offers every named value.</summary>
        public IList<short> Mask {
            get { return mMask; }
            set {
                mMask = value;
                // ToList gathers the items before any is removed, since Items changes during
                // removal. A null mask removes nothing, and items a mask removed do not return
                // under a later mask.
                foreach (var item in Items.Cast<ListItem>().Where(i => value != null && !value.Contains(short.Parse(i.Value))).ToList()) {
                    Items.Remove(item);
                }
            }
        }

        public bool AllChecked {
            // This is also true when Mask has left no items.
            get { return Items.Cast<ListItem>().All(i => i.Selected); }
        }

        public IList<NamedValue<TID>> Value {
            get { return Items.Cast<ListItem>().Where(i => i.Selected).Select(i => new NamedValue<TID>(short.Parse(i.Value))).ToList(); }
        }
    }
}
