/*
 * Lists the global hippo tiles registered with PluginManager, showing each tile's key, title and
 * icon image in a read-only grid. The page acts as its own IDFCollectionEditor: every bind calls
 * GetData, which filters the tiles by the search box and turns each match into a ViewItem row.
 * Tiles whose icon path ends in /Default.png are moved to the top.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;

namespace QUASALIA.Web.Pages.Tools
{

    class HippoTileList : FendaVan.WebPluginFramework.Pages.ServerPage, IDFCollectionEditor
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // The first request starts on page zero and shows every tile, since the search box
                // is empty.
                this.grid.CurrentPageIndex = 0;
                this.grid.DataBind();
            }
        }

        protected override void InitForm(HtmlForm form)
        {
            form.Controls.Add(new LiteralControl("<h1>手机应用一览</h1>"));

            var searchBar = new HLayoutPanel();
            form.Controls.Add(searchBar);
            this.searchInput = searchBar.Add(new TextBox());
            // Search only rebinds the grid; GetData reads the box text itself.
            searchBar.Add(new TSButton("搜索", (_, __) => this.grid.DataBind()));

            this.grid = new DFEditGrid(this) { Width = Unit.Percentage(98) };
            this.grid.Columns.Add(new DFEditGridColumn("ID"));
            this.grid.Columns.Add(new DFEditGridColumn("Name"));
            // The icon column renders the image from the icon path relative to the application
            // root, followed by the path as text.
            this.grid.Columns.EAdd(new DFGridCustomExtColumn((obj, cell, dataSourceIndex) =>
            {
                var item = obj as ViewItem;
                var image = new Image();
                image.ImageUrl = AspUtil.ToGlobal("~/" + item.Icon);
                cell.Controls.Add(image);
                cell.Controls.Add(new Label() { Text = item.Icon });
            })).HeaderText = "图标";

            form.Controls.Add(this.grid);
        }

        

        #region IDFCollectionEditor 成员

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

        public IList GetData()
        {
            List<ViewItem> result = new List<ViewItem>();

            var input = this.searchInput.Text.Trim();

            foreach (var pair in PluginManager.Current.GlobalHippoTiles.Where(pair => Filter(pair, input)))
            {
                var tile = pair.Value;
                var item = new ViewItem();
                item.ID = pair.Key;
                item.Name = tile.Title;
                item.Icon = tile.Icon;
                // Each default-icon tile is inserted at index 0, which reverses their relative
                // order. For example, tiles A, B, C where A and C use the default icon come out as
                // C, A, B.
                if (item.Icon.EndsWith("/Default.png")) //是Default，就排在前面
                    result.Insert(0, item);
                else
                    result.Add(item);
            }

            return result;
        }

        private bool Filter(KeyValuePair<string, PluginHippoTile> pair, string input)
        {
            // An empty or all-blank box matches every tile, since the input was trimmed. Otherwise
            // matching is a case-sensitive substring test on the key, the title or the title's
            // pinyin, so a pinyin search matches only in the same case that Converter.GetPinYin
            // returns.
            if (string.IsNullOrEmpty(input)) return true;
            return pair.Key.Contains(input) || pair.Value.Title.Contains(input) ||
                Converter.GetPinYin(pair.Value.Title).Contains(input);
        }

        public bool IsEditable(IDFField dfFieldInfo, object dfObject)
        {
            return false;
        }

        #endregion

        #region ViewItem

        /// <summary>
        /// Plain row type holding a tile's key as ID, along with its title and its icon path.
        /// </summary>
        [DFClass]
        class ViewItem
        {
            [LogicName("编码")]
            public string ID { get; set; }
            [LogicName("名称")]
            public string Name { get; set; }
            [LogicName("图标")]
            public string Icon { get; set; }
        }

        #endregion

        DFEditGrid grid;
        TextBox searchInput;
    }
}
