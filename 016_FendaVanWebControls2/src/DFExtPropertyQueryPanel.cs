/*
 * Builds a two-column query panel with one labeled editor per extension field of T, and stores
 * each editor's default query link in mLinks under the field name. CreateDefaultLink passes the
 * panel together with that dictionary to a DFExtPropertyQueryPanelLink, so every link it uses is
 * created by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebControls2;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{
    public class DFExtPropertyQueryPanel<T>: TableLayoutPanel, IQBEInput
        where T:class
    {
        /// <summary>
        /// Keyed by field name; Dictionary.Add throws if two extension fields share a name.
        /// </summary>
        internal readonly IDictionary<string, IQBELink> mLinks = new Dictionary<string, IQBELink>();

        public DFExtPropertyQueryPanel() :
            base(Cols, GetRows())
        {
            int left = 0;
            int top = 0;

            foreach (var dffield in mDFInfo.GetExtFields())
            {
                Add(left, left += 1, top, top + 1, CreateControl(mLinks, dffield));

                if (left == Cols)
                {
                    top++;
                    left = 0;
                }
            }
        }

        private static readonly IDFInfo mDFInfo = DFInfo.Get(typeof(T));

        private static Control CreateControl(IDictionary<string, IQBELink> links, IDFField field)
        {
            Control editor = DFEditControlUtil.Create(field);

            // Each editor must implement IQBEInput or the cast throws.
            IQBEInput qbe = (IQBEInput)editor;

            links.Add(field.Name, qbe.CreateDefaultLink());

            return new LabeledControl<Control>(field.Prompt, editor);
        }

        #region 排版

        private static int GetRows()
        {
            // Same ceiling division as the editor panel, with two columns: 5 fields give (5 + 1) /
            // 2 = 3 rows.
            return (mDFInfo.GetExtFields().Count() + Cols - 1) / Cols;
        }

        private static int Cols
        {
            get { return 2; }
        }

        
        #endregion

        public IQBELink CreateDefaultLink()
        {
            return new QBELinks.DFExtPropertyQueryPanelLink<T>(this, mLinks);
        }
    }
}
