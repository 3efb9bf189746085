/*
 * Base for buttons driven by an IAction. Text and width are copied from the action at
 * construction, and Enabled follows the action. A click runs the action after the normal Click
 * event, and the action's view state is stored beside the button's. Without an action it behaves
 * as a plain Button with the tsButton class.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;

namespace FendaVan.WebControls2.ButtonGroups
{
    public abstract class ButtonBase : Button
    {
        private readonly bool mHideIfDisabled;
        protected readonly IAction mAction;

        protected ButtonBase() : this(null)
        {
        }

        protected ButtonBase(IAction action)
            : this(action, false)
        {
        }

        protected ButtonBase(IAction action, bool hideIfDisabled)
        {
            mAction = action;
            if (action != null)
            {
                Text = action.Text;
                // These are copied once here; this class does not read later changes to the
                // action's Text or Width.
                ControlStyle.Width = action.Width;
            }
            mHideIfDisabled = hideIfDisabled;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tsButton");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (mAction != null)
                mAction.PrepareClientExecution(this);
        }

        public override bool Enabled
        {
            get
            {
                // With an action attached, the getter ignores any value set through the base
                // setter.
                if (mAction != null)
                    return mAction.Enabled;

                return base.Enabled;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // A click on a button the server sees as disabled is logged with the user and the URL.
            // It is then refused with an exception, and the action does not run.
            if (!Enabled)
            {
                string errMsg = string.Format("Disabled Button {0} be fired By {1} in {2}", Text, System.Web.HttpContext.Current.User.Identity.Name, System.Web.HttpContext.Current.Request.RawUrl);
                Util.Logger.Fail(errMsg);
                throw new Exception(string.Format("按钮[{0}]的状态同服务器端不一致", Text));
            }
            // Click event handlers run before the action executes.
            base.OnClick(e);

            if (mAction != null)
                mAction.Execute(this, e);
        }

        protected override void LoadViewState(object state)
        {
            if (mAction == null)
            {
                base.LoadViewState(state);
            }
            else
            {
                // The state is the Pair written by SaveViewState: base state first, action state
                // second.
                var pair = (Pair)state;
                base.LoadViewState(pair.First);
                mAction.LoadViewState(pair.Second);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // With hideIfDisabled set, a disabled action renders no markup at all.
            if (mHideIfDisabled && mAction != null && !mAction.Enabled)
                return;

            base.Render(writer);
        }

        protected override object SaveViewState()
        {
            if (mAction == null)
                return base.SaveViewState();

            return new Pair(base.SaveViewState(), mAction.SaveViewState());
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (mAction != null)
                mAction.TrackViewState();
        }

        public void Perform()
        {
            // Runs the click path from server code, including the enabled check.
            OnClick(EventArgs.Empty);
        }
    }
}
