/*
 * Lists every global menu resource known to the plugin manager together with its icon, filtered by
 * a search box. The page acts as its own read-only collection editor: GetData builds one ViewItem
 * for each matching menu entry. The grid's custom column draws each item's icon and path. The
 * search button only rebinds, so the filter is read from the text box on every bind. Entries that
 * have no icon file on disk fall back to a default image and are moved to the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Plugins;

namespace QUASALIA.Web.Pages.Tools
{
    class MenuIconList: ServerPage, IDFCollectionEditor
    {
        private DFEditGrid grid;
        private System.Web.UI.WebControls.TextBox searchInput;

        /// <summary>
        /// Static and shared by all requests. It converts the item's app-relative icon path with
        /// AspUtil.ToGlobal for the image, then writes the path itself as text beside it.
        /// </summary>
        static DFGridCustomExtColumn.ExtFunc ge = (obj, cell, dataSourceIndex) =>
                {
                    ViewItem vi = obj as ViewItem;
                    System.Web.UI.WebControls.Image img = new System.Web.UI.WebControls.Image();
                    img.ImageUrl = AspUtil.ToGlobal(vi.Icon);
                    cell.Controls.Add(img);
                    cell.Controls.Add(new System.Web.UI.WebControls.Label() { Text = vi.Icon });
                };

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if(!IsPostBack)
            {
                // Starts at the first page on the initial request; postbacks rebind only through
                // the search button.
                grid.CurrentPageIndex = 0;
                grid.DataBind();
            }
        }

        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            form.Controls.Add(new System.Web.UI.LiteralControl("<h1>系统菜单一览</h1>"));
            HLayoutPanel titleLine = new HLayoutPanel();
            form.Controls.Add(titleLine);
            // GetData reads this text box, so InitForm has to create it before any bind runs.
            searchInput = titleLine.Add(new System.Web.UI.WebControls.TextBox());
            titleLine.Add( new TSButton("搜索", delegate { grid.DataBind(); }));
            grid = new DFEditGrid(this)
            {
                Width = System.Web.UI.WebControls.Unit.Percentage(98),
            };
            grid.Columns.Add(new DFEditGridColumn("ID"));
            grid.Columns.Add(new DFEditGridColumn("Name"));
            grid.Columns.EAdd(new DFGridCustomExtColumn(ge)).HeaderText = "图标";
            form.Controls.Add(grid);
        }

        #region IDFCollectionEditer Members

        public bool AllowDeletion
        {
            get { return false; }
        }

        public bool CanDelete(object obj)
        {
            return false;
        }

        public bool CanSelect(object obj)
        {
            return false;
        }

        public Type DFClass
        {
            get { return typeof(ViewItem); }
        }

        public System.Collections.IList GetData()
        {
            List<ViewItem> r = new List<ViewItem>();
            // Trimmed, so input made only of spaces counts as empty, and an empty filter matches
            // every entry.
            string input = searchInput.Text.Trim();
            foreach (var  pair in PluginManager.Current.GlobalMenuResources.Where(pair=>this.Filter(pair, input)))
            {
                PluginMenuResource pmr = pair.Value;
                    ViewItem vi = new ViewItem();
                vi.ID = pair.Key;
                vi.Name = pmr.Name;
                // The path comes from the menu key: key "Orders" gives
                // "~/Images/MenuIcons/Orders.png". MapPath turns it into a file path to check
                // whether the file exists.
                vi.Icon = "~/Images/MenuIcons/" + vi.ID + ".png";
                if (!System.IO.File.Exists(Server.MapPath(vi.Icon)))
                    vi.Icon = "~/Images/MenuIcons/DefaultMenu.png";
                // Default-icon items are inserted at index 0, so they end up first, in reverse of
                // the order they were found; the others keep their order. A menu whose key is
                // "DefaultMenu" also lands at the front.
                if (vi.Icon.EndsWith("/DefaultMenu.png"))
                    r.Insert(0, vi);
                else r.Add(vi);
            }
            return r;
        }

        /// <summary>
        /// Matches when the key, the name, or the name's pinyin contains the input. String.Contains
        /// is ordinal and case-sensitive, so input "ab" matches key "tab" but not "TAB".
        /// </summary>
        private bool Filter(KeyValuePair<string, PluginMenuResource> pair, string input)
        {
            if (string.IsNullOrEmpty(input)) return true;
            if (pair.Key.Contains(input)
                || pair.Value.Name.Contains(input)
                || Converter.GetPinYin(pair.Value.Name).Contains(input)
                ) return true;
            return false;
        }

        public bool IsEditable(IDFField dfFieldInfo, object obj)
        {
            return false;
        }

        /// <summary>
        /// The grid's columns bind to the ID and Name properties by name, and the custom column
        /// reads Icon.
        /// </summary>
        [DFClass]
        private class ViewItem 
        {
            [LogicName("编码")]
            public string ID
            {
                get;
                set;
            }

            [LogicName("名称")]
            public string Name
            {
                get;
                set;
            }

            [LogicName("图标")]
            public string Icon
            {
                get;
                set;
            }
        }

        #endregion
    }
}
