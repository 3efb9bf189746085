/*
 * Toolbar that saves and reloads the input state of another control under named entries. The
 * ChoiceBox lists the entries stored for the current page path, which OnInit sets as its
 * CodeArgument. Choosing an entry deserializes its bytes into the panel. The new, save and delete
 * buttons serialize the panel and create, update or remove entries through InputStatesUtil.
 * RestoreDefaultInputState loads the page's default entry, if it has one.
 */
using System;
using FendaVan.WebControls2;
using System.Web.UI.WebControls;
using System.Web.UI;
using FendaVan.WebPluginFramework.Settings;

namespace FendaVan.WebPluginFramework.Controls
{
    public class InputStatesControlPanel : HLayoutPanel
    {
        private readonly ChoiceBox mSelector;
        private Control mPnl;
        public InputStatesControlPanel(Control pnl)
        {
            this.Add(new SimpleLabel("记忆的查询", 6));

            this.mPnl = pnl;


            mSelector = this.Add(new ChoiceBox("WPF_InputStates"));
            mSelector.Width = Unit.Pixel(150);
            mSelector.EnableTopItem = true;
            mSelector.AutoPostBack = true;
            mSelector.EnableInputArgument = true;
            mSelector.SelectedValueChanged += new EventHandler(
                delegate
                {
                    // With nothing selected there is nothing to load. Otherwise SelectedID parses
                    // the selected value.
                    if (mSelector.IsEmpty)
                        return;
                    InputStateFormatter.Deserialize(pnl, InputStatesUtil.Get(SelectedID).States);
                });

            this.Add(new InputBoxButton("新建",
                delegate(object sender, InputBoxEventArgument e)
                {
                    byte[] states = InputStateFormatter.Serialize(pnl);
                    InputStatesProxy newObj;
                    // With no selection, the new entry becomes a root for this page path.
                    // Otherwise it is added as a child of the selected entry.
                    if (mSelector.IsEmpty)
                        newObj = InputStatesUtil.CreateRoot(mSelector.CodeArgument, e.UserInput, states);
                    else
                        newObj = InputStatesUtil.AppendChild(InputStatesUtil.GetProxy(SelectedID), e.UserInput, states);
                    mSelector.DisplayValue = new String('　', newObj.IndentLevel) + e.UserInput;
                    mSelector.Value = newObj.ID.ToString();
                })).DefaultValue = "新分类名称";


            this.Add(new TSButton("保存",
                delegate
                {
                    if (mSelector.IsEmpty)
                    {
                        AspUtil.Alert(this.Page, "请选择要保存的对象");
                        return;
                    }

                    byte[] states = InputStateFormatter.Serialize(pnl);
                    InputStatesUtil.Update(SelectedID, mSelector.DisplayValue.Trim(), states);
                    AspUtil.Alert(this.Page, "操作成功");
                }));

            this.Add(new TSButton("删除",
                delegate
                {
                    if (mSelector.IsEmpty)
                    {
                        AspUtil.Alert(this.Page, "请选择要删除的对象");
                        return;
                    }

                    InputStatesUtil.Delete(InputStatesUtil.GetProxy(SelectedID));
                    // Both the text and the value are cleared, so the deleted entry no longer
                    // counts as selected.
                    mSelector.DisplayValue = mSelector.Value = string.Empty;
                    AspUtil.Alert(this.Page, "操作成功");
                }));
        }

        long SelectedID
        {
            get
            {
                // long.Parse throws on an empty or non-numeric value. Every caller checks IsEmpty
                // before using this.
                return long.Parse(mSelector.Value);
            }
        }

        /// <summary>
        /// Returns false when the page has no default entry or its states cannot be applied, since
        /// any exception is swallowed. On success the entry is shown as selected.
        /// </summary>
        public bool RestoreDefaultInputState()
        {
            InputStates ins = InputStatesUtil.GetDefault(mSelector.CodeArgument);
            if (ins == null) return false;
            try
            {
                InputStateFormatter.Deserialize(mPnl, ins.States);
                mSelector.DisplayValue = ins.Name;
                mSelector.Value = ins.ID.ToString();
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The app-relative page path keys the saved entries, so each page keeps its own list.
            // It is set here because the constructor runs before Page is available.
            mSelector.CodeArgument = Page.Request.AppRelativeCurrentExecutionFilePath;
        }
    }
}
