/*
 * Attaches a right-click menu to page elements through the jQuery contextMenu plugin. In
 * OnPreRender it registers a fixed stylesheet for the menu and a document-ready script that calls
 * $.contextMenu. That call gets Selector as the CSS selector of the target elements, CallbackFunc
 * as the JavaScript callback and one menu item per direct child of RootNode. Selector,
 * CallbackFunc and the node values are pasted into the script text as they are, so they must be
 * set before PreRender.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public class ContextMenu:Control
    {
        /// <summary> 
        /// 选择器
        /// </summary>
        private string mSelector;

        /// <summary> 
        /// 选择器
        /// </summary>
        public string Selector
        {
            get { return mSelector; }
            set { mSelector = value; }
        }

        /// <summary> 
        /// 回调JS方法
        /// </summary>
        private string mCallbackFunc;

        /// <summary> 
        /// 回调JS方法
        /// </summary>
        public string CallbackFunc
        {
            get { return mCallbackFunc; }
            // Inserted as a bare expression rather than a quoted string, so it must name or define
            // a JavaScript function.
            set { mCallbackFunc = value; }
        }

        /// <summary>
        /// Only the direct children of this node become menu items: each child's Value is the item
        /// key and its Text the label; deeper nodes are not read.
        /// </summary>
        public TreeNode mRootNode = new TreeNode();

        public TreeNode RootNode
        {
            get { return mRootNode; }
        }

        #region gen js styles
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The stylesheet is written inline as a complete style element.
            string style = @"
<style type=""text/css"">
/*!
 * jQuery contextMenu - Plugin for simple contextMenu handling
 *
 * Version: 1.6.5
 *
 * Authors: Rodney Rehm, Addy Osmani (patches for FF)
 * Web: http://medialize.github.com/jQuery-contextMenu/
 *
 * Licensed under
 *   MIT License http://www.opensource.org/licenses/mit-license
 *   GPL v3 http://opensource.org/licenses/GPL-3.0
 *
 */

.context-menu-list {
    margin:0; 
    padding:0;
    min-width: 120px;
    width: 120px;
    max-width: 250px;
    display: inline-block;
    position: absolute;
    list-style-type: none;
    
    border: 1px solid #DDD;
    background: #EEE;
    
    -webkit-box-shadow: 0 2px 5px rgba(0, 0, 0, 0.5);
       -moz-box-shadow: 0 2px 5px rgba(0, 0, 0, 0.5);
        -ms-box-shadow: 0 2px 5px rgba(0, 0, 0, 0.5);
         -o-box-shadow: 0 2px 5px rgba(0, 0, 0, 0.5);
            box-shadow: 0 2px 5px rgba(0, 0, 0, 0.5);
    
    font-family: Verdana, Arial, Helvetica, sans-serif;
    font-size: 11px;
}

.context-menu-item {
    padding: 2px 2px 2px 2px;
    background-color: #EEE;
    position: relative;
    -webkit-user-select: none;
       -moz-user-select: -moz-none;
        -ms-user-select: none;
            user-select: none;
}

.context-menu-separator {
    padding-bottom:0;
    border-bottom: 1px solid #DDD;
}

.context-menu-item > label > input,
.context-menu-item > label > textarea {
    -webkit-user-select: text;
       -moz-user-select: text;
        -ms-user-select: text;
            user-select: text;
}

.context-menu-item.hover {
    cursor: pointer;
    background-color: #39F;
}

.context-menu-item.disabled {
    color: #666;
}

.context-menu-input.hover,
.context-menu-item.disabled.hover {
    cursor: default;
    background-color: #EEE;
}

.context-menu-submenu:after {
    content: "">"";
    color: #666;
    position: absolute;
    top: 0;
    right: 3px;
    z-index: 1;
}

/* icons
    #protip:
    In case you want to use sprites for icons (which I would suggest you do) have a look at
    http://css-tricks.com/13224-pseudo-spriting/ to get an idea of how to implement 
    .context-menu-item.icon:before {}
 */

/* vertically align inside labels */
.context-menu-input > label > * { vertical-align: top; }

/* position checkboxes and radios as icons */
.context-menu-input > label > input[type=""checkbox""],
.context-menu-input > label > input[type=""radio""] {
    margin-left: -17px;
}
.context-menu-input > label > span {
    margin-left: 5px;
}

.context-menu-input > label,
.context-menu-input > label > input[type=""text""],
.context-menu-input > label > textarea,
.context-menu-input > label > select {
    display: block;
    width: 100%;
    
    -webkit-box-sizing: border-box;
       -moz-box-sizing: border-box;
        -ms-box-sizing: border-box;
         -o-box-sizing: border-box;
            box-sizing: border-box;
}

.context-menu-input > label > textarea {
    height: 100px;
}
.context-menu-item > .context-menu-list {
    display: none;
    /* re-positioned by js */
    right: -5px;
    top: 5px;
}

.context-menu-item.hover > .context-menu-list {
    display: block;
}

.context-menu-accesskey {
    text-decoration: underline;
}
</style>
";
            // Passing false for addScriptTags emits the style element unchanged; the fixed key
            // registers it once per page even with several menus.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ContextMenuCss", style, false);

            string jsContent = @"$(function(){
    $.contextMenu({
        selector: '{Selector}', 
        callback: {CallbackFunc},
        items: {
        {Items}
        }
    });
});";
            // A null Selector or CallbackFunc removes the placeholder, because String.Replace
            // drops matches when the new value is null.
            jsContent = jsContent.Replace("{Selector}", Selector).Replace("{CallbackFunc}", CallbackFunc);
            StringBuilder items = new StringBuilder();
            // Tracks the first item so commas go only between items.
            var first = true;
            foreach (TreeNode node in mRootNode.ChildNodes)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    items.Append(",");
                }
                // A child with Value edit and Text Edit appends 'edit': {name: 'Edit'}; a second
                // child with Value del gives 'edit': {name: 'Edit'},'del': {name: 'Delete'}.
                items.Append("'{Value}': {name: '{Text}'}"
                    .Replace("{Value}", node.Value)
                    .Replace("{Text}", node.Text));
            }
            // With no children the items object stays empty.
            jsContent = jsContent.Replace("{Items}", items.ToString());
            // A new Guid key per call keeps one menu's script from replacing another's, so each
            // ContextMenu on the page registers its own block.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), Guid.NewGuid().ToString(), jsContent, true);
        }
        #endregion
    }
}
