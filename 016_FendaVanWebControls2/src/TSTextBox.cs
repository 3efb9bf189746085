/*
 * Text box that can post back on its own, as chosen by AutoPostBackType: on Enter, once the text
 * reaches a length, or after a custom client script. These postbacks return through
 * RaisePostBackEvent and raise TextChanged. The normal posted-data change event is overridden to
 * do nothing, so a change in posted text alone raises nothing. On touch screens, an editable box
 * also calls the virtual keyboard on click.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 文本输入控件
    /// </summary>
    public class TSTextBox : TextBox, IPostBackEventHandler
    {
        /// <summary>
        /// 自动回发类型
        /// </summary>
        public TextBoxAutoPostBackType AutoPostBackType
        {
            // Settings live in view state. When unset, the type is the enum's default, the length
            // is 0 and the script is null.
            get => (TextBoxAutoPostBackType?)ViewState["AutoPostBackType"] ?? default(TextBoxAutoPostBackType);
			set => ViewState["AutoPostBackType"] = value;
		}

        /// <summary>
        /// 到达该长度就自动回发
        /// </summary>
        public int AutoPostBackTextLength
        {
            get => (int?)ViewState["AutoPostBackTextLength"] ?? 0;
			set => ViewState["AutoPostBackTextLength"] = value;
		}

        /// <summary>
        /// 客户端在回发前的执行的脚本，AutoPostBackType为AutoPostBackScript时起作用
        /// </summary>
        public string AutoPostBackScript
        {
            get => (string)ViewState["AutoPostBackScript"];
			set => ViewState["AutoPostBackScript"] = value;
		}


        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            if (AutoPostBackType == TextBoxAutoPostBackType.Enter)
            {
                // Key code 13 is Enter. It posts back, and return false stops the browser's own
                // Enter handling.
                writer.AddAttribute("onkeydown", "if(event.keyCode == 13){" + this.Page.ClientScript.GetPostBackEventReference(this, "") + ";return false;}");
            }
            else if (AutoPostBackType == TextBoxAutoPostBackType.Length && AutoPostBackTextLength > 0)
            {
                // For example, with length 8, every keyup from the eighth character on posts back.
                string script = "if(this.value.length>=" + AutoPostBackTextLength + ")" +
                    Page.ClientScript.GetPostBackEventReference(this, "");
                writer.AddAttribute("onkeyup", script);
            }
            else if (AutoPostBackType == TextBoxAutoPostBackType.ClientCustom)
            {
                if (!string.IsNullOrEmpty(AutoPostBackScript))
                {
                    // The custom script is placed directly before the postback call, so it can act
                    // as a guard such as an if clause.
                    string script = AutoPostBackScript + Page.ClientScript.GetPostBackEventReference(this, "");
                    writer.AddAttribute("onkeydown", script);
                }
            }
			// Skipped when the box is read-only either way: the ReadOnly property or a readonly
			// attribute such as the one DFCometInput sets.
			if (!ReadOnly && BrowserContext.Current.IsTouchscreen
				   && string.IsNullOrEmpty(Attributes["readonly"])) //只读的话还是不需要触屏输入了
			{
				writer.AddAttribute("onclick", "VKeyboard.OnInputClick();");
			}
			base.Render(writer);
        }

        #region IPostBackEventHandler 成员

        /// <summary>
        /// 激发回发数据变更后的事件
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // The event argument is always empty and is ignored.
            OnTextChanged(EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// 缺省构造
        /// </summary>
        public TSTextBox()
        {

        }


        /// <summary>
        /// 引发PostBack数据更改事件
        /// </summary>
        protected override void RaisePostDataChangedEvent()
        {
        }
    }

}
