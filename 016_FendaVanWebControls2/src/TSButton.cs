/*
 * Buttons for data forms that can ask for confirmation before acting. When PromptString is not
 * empty, the rendered onclick attribute runs a confirm with the converted prompt and returns false
 * on cancel, which stops the click. OnClientClick reports the bound action's own script when that
 * action is a ServerAction, and the base value otherwise. DFGridButton adds a fixed row ID to the
 * button.
 */
using System;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 该类专用于FendaVan.Web.UI.DataForm中的按钮，实现生成无回发的按钮
    /// 以及弹出确认框功能
    /// </summary>
    public class TSButton : ButtonGroups.ButtonBase
    {
        string promptString = string.Empty;

        public TSButton()
        {
        }

        public TSButton(IAction action)
            : base(action)
        {
        }

        public TSButton(string text)
        {
            this.Text = text;
        }

        public TSButton(IAction action, bool hideIfDisabled)
            : base(action, hideIfDisabled)
        {
        }

        public TSButton(string text, EventHandler handler)
            : this(text)
        {
            Click += handler;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);

            // PromptString starts empty, so a button renders no confirm unless a prompt is set.
            if (PromptString.Length != 0)
            {
                // The prompt goes through AspUtil.ConvertToJSAlertString before it is placed
                // inside the single-quoted script string.
                string script = @"if(!confirm('" + AspUtil.ConvertToJSAlertString(PromptString) +
                                "')) return false;";
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, script);
            }
        }

        public string PromptString
        {
            get { return promptString; }
            set { promptString = value; }
        }

        public override string OnClientClick
        {
            get
            {
                if (mAction is ServerAction)
                    return ((ServerAction) mAction).OnClientClick;
                return base.OnClientClick;
            }
        }
    }


    /// <summary>
    /// 表格中包含的单一按钮的类
    /// </summary>
    public class DFGridButton : TSButton
    {
        /// <summary>
        /// Set once by either constructor and read back only through RowID.
        /// </summary>
        private readonly int mRowID;

        public DFGridButton(int rowID, string text) : base(text)
        {
            mRowID = rowID;
        }

        public DFGridButton(int rowID, string text, EventHandler func) : base(text, func)
        {
            mRowID = rowID;
        }

        public int RowID
        {
            get { return mRowID; }
        }
    }
}
