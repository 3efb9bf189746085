/*
 * Button that asks the user for a line of text in the browser and posts it back to the server.
 * Before rendering, it emits a script function that calls WPF_InputBox with Prompt and
 * DefaultValue. On a truthy answer, that function posts back with the answer as the event
 * argument. RaisePostBackEvent trims the text and passes it to the bound IAction, or to the Input
 * event handlers when there is no action.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public class InputBoxButton : SimpleControl, IPostBackEventHandler
    {
        /// <summary>
        /// When set, the action decides Enabled and receives the input in place of the Input event.
        /// </summary>
        private readonly IAction mAction;
        /// <summary>
        /// Not in view state, so Text must be assigned again on every request.
        /// </summary>
        private string mText = "";

        public InputBoxButton()
        {
        }

        public InputBoxButton(string text)
        {
            Text = text;
        }

        public InputBoxButton(IAction action)
        {
            mAction = action;
            // The button takes its caption from the action.
            if (action != null)
                Text = action.Text;
        }

        public InputBoxButton(string text, EventHandler<InputBoxEventArgument> func)
            : this(text)
        {
            Input += func;
        }

        public string Prompt
        {
            get { return this.GetProp<string>("Prompt", ""); }
            set { this.PutProp<string>("Prompt", value, ""); }
        }

        public bool Enabled
        {
            get
            {
                // The action's Enabled wins over the stored value. The setter still writes that
                // value, but the getter then ignores it.
                if (mAction != null)
                    return mAction.Enabled;
                return this.GetProp<bool>("Enabled", true);
            }
            set { this.PutProp<bool>("Enabled", value, true); }
        }

        public string DefaultValue
        {
            get { return this.GetProp<string>("DefaultValue", ""); }
            set { this.PutProp<string>("DefaultValue", value, ""); }
        }

        private void OnInput(InputBoxEventArgument e)
        {
            if (mAction != null)
                mAction.Execute(this, e);
            else
                CallInput(e);
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // Empty or whitespace-only input is dropped without raising anything.
            string input = eventArgument.Trim();
            if (input.Length > 0)
                OnInput(new InputBoxEventArgument(input));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // A disabled button gets no script, and Render gives it no onclick either.
            if (!Enabled)
                return;
            // Example: for ClientID b1 the function is named b1_click, and the postback reference
            // ends with '$$$'. The next line replaces that literal with the variable result, so
            // the typed text becomes the event argument.
            string script = string.Format("function {0}()\n{{\n  var result=WPF_InputBox('{1}', '{2}');\n  if (result)\n    {3}\n}}\n", OnClickFunc, Prompt, DefaultValue, Page.ClientScript.GetPostBackEventReference(this, "$$$"));
            script = script.Replace("'$$$'", "result");
            // Keyed by ClientID, so each button's function is registered once per page.
            Page.ClientScript.RegisterClientScriptBlock(typeof(InputBoxButton), ClientID, script, true);
        }

        [DefaultValue("")]
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        private string OnClickFunc
        {
            // Name of the generated script function. OnPreRender and Render both use it, so the
            // onclick calls the function that was registered.
            get { return ClientID + "_click"; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tsButton");
            if (Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "javascript:" + OnClickFunc + "()");
            if (!Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disable");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Button);
            writer.WriteEncodedText(Text);
            writer.RenderEndTag();
        }

        public event EventHandler<InputBoxEventArgument> Input
        {
            add { Events.AddHandler(InputEvent, value); }
            remove { Events.RemoveHandler(InputEvent, value); }
        }

        private void CallInput(InputBoxEventArgument e)
        {
            EventHandler<InputBoxEventArgument> handler = Events[InputEvent] as EventHandler<InputBoxEventArgument>;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    // Handler exceptions go to the page's OnException if the page implements
                    // IServerPage; otherwise they propagate.
                    IServerPage serverPage = Page as IServerPage;
                    if (serverPage != null)
                        serverPage.OnException(ex);
                    else
                        throw;
                }
            }
        }

        private static readonly object InputEvent = new object();
    }

    /// <summary>
    /// Carries the trimmed, non-empty text the user typed.
    /// </summary>
    public class InputBoxEventArgument : EventArgs
    {
        private readonly string mUserInput;

        public InputBoxEventArgument(string userInput)
        {
            mUserInput = userInput;
        }

        public string UserInput
        {
            get { return mUserInput; }
        }
    }
}
