/*
 * Renders a toolbar of action buttons. ButtonGroup puts Actions in a left cell and RightActions in
 * a right-aligned cell of a one-row table, choosing a button type for each action.
 * ClientActionButton renders a plain HTML button whose onclick comes from the action.
 * ConfirmButton posts back, asks for confirmation through a startup script when the action needs
 * it, and runs the action on the second postback. SimpleControl is a childless base that keeps
 * properties in ViewState and drops entries equal to their default, and action state travels in
 * the buttons' view state as a Pair beside the control's own state.
 */
using System;
using System.Web.UI;
using System.Collections.Generic;
using FendaVan.WebControls2;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2.ButtonGroups;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 按钮组
    /// </summary>
    public class ButtonGroup : AggregateControl
    {
        /// <summary>
        /// Always present, unlike mRightActions, which stays null until RightActions is first read.
        /// </summary>
        private readonly ActionCollection mActions = new ActionCollection();
        private ActionCollection mRightActions;

        /// <summary>
        /// 获得要显示的按钮
        /// </summary>
        public ActionCollection Actions
        {
            get
            {
                return mActions;
            }
        }

        public ActionCollection RightActions
        {
            get
            {
                // Reading this property creates the collection. From then on CreateChildControls
                // adds the right cell, even if no action was added to it.
                if (mRightActions == null)
                    mRightActions = new ActionCollection();

                return mRightActions;
            }
        }

        private static void CreateControlsByActions(ControlCollection controls, ActionCollection actions)
        {
            foreach (var action in actions)
            {
                // The separator is a shared sentinel compared by reference and rendered as a
                // non-breaking space. ConfirmAction is tested before client execution, so a
                // confirm action always gets a ConfirmButton. Other actions get a
                // ClientActionButton when they support client execution, and a TSButton otherwise.
                if (ReferenceEquals(action, ActionCollection.SepAction.Default))
                    controls.Add(new LiteralControl("&nbsp;")); // 分割
                else if (action is ConfirmAction)
                    controls.Add(new ConfirmButton(action));
                else if (action.SupporttingClientExecution)
                    controls.Add(new ClientActionButton(action));
                else
                    controls.Add(new TSButton(action));
            }
        }

        protected override void CreateChildControls()
        {
            // The table spans the full width so the right-aligned cell lands at the right edge.
            HtmlTable table = new HtmlTable { CellPadding = 0, CellSpacing = 0, };
            table.Attributes.Add("width", "100%");
            table.Attributes["class"] = "ActionContainer";
            Controls.Add(table);
            HtmlTableRow row = new HtmlTableRow();
            table.Rows.Add(row);
            HtmlTableCell cell = new HtmlTableCell()
            {
                NoWrap = true
            };
            CreateControlsByActions(cell.Controls, Actions);
            row.Cells.Add(cell);

            cell = new HtmlTableCell()
            {
                Align = "right",
                NoWrap = true
            };
            // The right cell is always built, but it joins the row only when mRightActions exists.
            if (mRightActions != null)
            {
                CreateControlsByActions(cell.Controls, RightActions);
                row.Cells.Add(cell);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The outer div carries ClientID, so one element with this control's id wraps the
            // table.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);

            base.Render(writer);

            writer.RenderEndTag();
        }
    }

    /// <summary>
    /// Base for controls without children whose properties live in ViewState. View state is off
    /// unless the constructor is told otherwise.
    /// </summary>
    public abstract class SimpleControl : Control
    {
        protected SimpleControl()
            : this(false)
        {
        }

        /// <summary>
        /// 构造函数，内置属性都以ViewState方式保存
        /// </summary>
        /// <param name="enableViewState">是否启用ViewState</param>
        protected SimpleControl(bool enableViewState)
        {
            EnableViewState = enableViewState;
        }

        protected override ControlCollection CreateControlCollection()
        {
            // EmptyControlCollection rejects added children, so subclasses must render everything
            // themselves.
            return new EmptyControlCollection(this);
        }

        /// <summary>
        /// A missing key returns defaultValue; a stored value of another type makes the cast throw.
        /// </summary>
        protected T GetProp<T>(string key, T defaultValue)
        {
            object obj = ViewState[key];
            if (obj == null)
            {
                return defaultValue;
            }

            return (T)obj;
        }

        /// <summary>
        /// 除将速提保存到viewstate外，根据value是否等于defaultValue作出响应的处理
        /// 避免viewstate多余保存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        protected void PutProp<T>(string key, T value, T defaultValue) where T : IEquatable<T>
        {
            // Storing the default removes the key, so GetProp returns the default from then on and
            // nothing extra is saved in view state.
            if (Equals(value, defaultValue))
            {
                ViewState.Remove(key);
            }
            else
            {
                ViewState[key] = value;
            }
        }

        /// <summary>
        /// 能够判断null的静态Equals方法
        /// 因为IEquatable&lt;T&gt;的Equals方法不允许参数为null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static bool Equals<T>(T x, T y) where T : IEquatable<T>
        {
            // The same reference, including both null, counts as equal. For value types the boxed
            // references differ, so x.Equals(y) decides.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null)
            {
                return false;
            }

            return x.Equals(y);
        }
    }

    /// <summary>
    /// Renders a plain HTML button that runs its action in the browser. The action must support
    /// client execution, which the constructor asserts.
    /// </summary>
    public class ClientActionButton : SimpleControl
    {
        private readonly IAction mAction;

        public ClientActionButton(IAction action)
        {
            Forks.Utils.PCheck.Assert(action.SupporttingClientExecution);
            mAction = action;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The action prepares its client script here, before Render asks it for the onclick
            // reference.
            mAction.PrepareClientExecution(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tsButton");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, mAction.GetClientExecutionReference());
            if (!mAction.Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            // Width goes into a style attribute only when the action sets one.
            if (mAction.Width != Unit.Empty)
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "width:" + mAction.Width);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Button);
            writer.WriteEncodedText(mAction.Text);
            writer.RenderEndTag();
        }

        protected override object SaveViewState()
        {
            if (mAction == null)
                return base.SaveViewState();

            // The action's view state is saved beside the control's own as a Pair, and
            // LoadViewState unpacks the same shape in the same order.
            return new Pair(base.SaveViewState(), mAction.SaveViewState());
        }

        protected override void LoadViewState(object state)
        {
            if (mAction == null)
            {
                base.LoadViewState(state);
            }
            else
            {
                var pair = (Pair)state;
                base.LoadViewState(pair.First);
                mAction.LoadViewState(pair.Second);
            }
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            // The action starts tracking together with the control, so its later changes are saved
            // too.
            if (mAction != null)
                mAction.TrackViewState();
        }
    }

    /// <summary>
    /// 带确认框的按钮
    /// </summary>
    internal sealed class ConfirmButton : ButtonBase
    {
        public ConfirmButton(IAction action)
            : base(action)
        {
        }

        private ConfirmAction Action
        {
            get
            {
                return (ConfirmAction)mAction;
            }
        }


        /// <summary>
        /// 将事件处理完全交给RaisePostBackMethod
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
        }

        /// <summary>
        /// Every postback, including a plain click, goes straight to OnCommand with the event
        /// argument as the command name, bypassing the base click handling.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgumnt)
        {
            OnCommand(new CommandEventArgs(
                eventArgumnt, string.Empty));
        }

        /// <summary>
        /// A plain click carries neither "true" nor "False", so an action that needs no
        /// confirmation runs at once. Otherwise a startup script shows confirm() and posts back
        /// with "true" to run Execute. If EnableNotConfirmExecute is set, a cancel posts back with
        /// "False" to run NotConfirmExecute.
        /// </summary>
        protected override void OnCommand(CommandEventArgs e)
        {
            if (e.CommandName == "true")
            {
                Action.Execute(this, e);
                return;
            }
            if (e.CommandName == "False")
            {
                Action.NotConfirmExecute(this, e);
                return;
            }
            if (!Action.NeedConfirm())
            {
                Action.Execute(this, e);
                return;
            }

            // The placeholders are replaced by the confirm message and by postback references
            // carrying "true" and "False". Without EnableNotConfirmExecute the else branch is left
            // out and a cancel does nothing.
            string script = "if(confirm('{ConfirmMessage}')) {{TruePostBack};}";
            if (Action.EnableNotConfirmExecute)
                script += " else {{FalsePostBack};}";

            script = script
                .Replace("{ConfirmMessage}", Action.ConfirmMessage)
                .Replace("{TruePostBack}", Page.ClientScript.GetPostBackEventReference(this, "true"))
                .Replace("{FalsePostBack}", Page.ClientScript.GetPostBackEventReference(this, "False"));

            // The script is registered under ClientID, so each button adds at most one confirm
            // script per request.
            Page.ClientScript.RegisterStartupScript(typeof(ConfirmButton), ClientID, script, true);
        }
    }
}
