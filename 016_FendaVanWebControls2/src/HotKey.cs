/*
 * Binds a keyboard shortcut on the page to a server-side postback. On load, each instance
 * registers a shared keydown watcher. Before rendering, it registers an AddHotKey call that pairs
 * its key code with a postback reference to itself. When that postback arrives, RaisePostBackEvent
 * runs the action, then the Pressed event, then a bubbled command, in that order.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public class HotKey : SimpleControl, IPostBackEventHandler
    {
        /// <summary>
        /// These are plain fields, not view state, so the action, modifiers and key must be set
        /// again on every request.
        /// </summary>
        private IAction mAction;
        private KeyModify mKeyModify;
        private Key mKey;

        public HotKey()
        {
        }

        public HotKey(KeyModify keyModify, Key key, IAction action)
        {
            mKeyModify = keyModify;
            mKey = key;
            mAction = action;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Registered under a fixed key, so the watcher script is emitted once per page however
            // many hot keys there are.
            EnableKeyWatch();
        }

        public KeyModify KeyModify
        {
            get { return mKeyModify; }
            set { mKeyModify = value; }
        }

        private bool Ctrl
        {
            get { return (KeyModify & KeyModify.Ctrl) != 0; }
        }

        private bool Alt
        {
            get { return (KeyModify & KeyModify.Alt) != 0; }
        }

        private bool Shift
        {
            get { return (KeyModify & KeyModify.Shift) != 0; }
        }

        public Key Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        public string CommandName
        {
            get { return this.GetProp<string>("CommandName", ""); }
            set { this.PutProp<string>("CommandName", value, ""); }
        }

        public string CommandArgument
        {
            get { return this.GetProp<string>("CommandArgument", ""); }
            set { this.PutProp<string>("CommandArgument", value, ""); }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // The action runs first, then the Pressed handlers, and then a CommandEventArgs with
            // CommandName and CommandArgument bubbles up to parent controls.
            if (mAction != null)
                mAction.Execute(this, EventArgs.Empty);
            CallPressed(EventArgs.Empty);
            RaiseBubbleEvent(this, new CommandEventArgs(CommandName, CommandArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Without a key nothing is registered for this instance, although the key watcher from
            // OnLoad still is.
            if (Key == Key.None)
                return;
            // Single quotes in the postback reference are escaped because it sits inside a
            // single-quoted script string.
            string script = string.Format("AddHotKey({0},'{1}');", ClientHotKey, Page.ClientScript.GetPostBackEventReference(this, string.Empty).Replace("'", "\\'"));
            // The registration key is built from the three modifier flags and the key. Two hot
            // keys with the same combination therefore register only the first script.
            Page.ClientScript.RegisterStartupScript(GetType(), Ctrl.ToString() + Alt + Shift + Key, script, true);
        }

        private int ClientHotKey
        {
            // Modifier and key are combined with OR into one number for the client, so distinct
            // shortcuts give distinct numbers only while the two enums share no bits.
            get { return (int)KeyModify | (int)Key; }
        }

        private void EnableKeyWatch()
        {
            string script = "hal.attachEvent(document.body,'onkeydown',OnKeyPressed);";
            Page.ClientScript.RegisterStartupScript(GetType(), "EnableKeyWatch", script, true);
        }

        public event EventHandler Pressed
        {
            add { Events.AddHandler(PressedEvent, value); }
            remove { Events.RemoveHandler(PressedEvent, value); }
        }

        private void CallPressed(EventArgs e)
        {
            EventHandler handler = Events[PressedEvent] as EventHandler;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    // Handler exceptions go to the page's OnException when the page implements
                    // IServerPage; otherwise they are rethrown.
                    IServerPage serverPage = Page as IServerPage;
                    if (serverPage != null)
                        serverPage.OnException(ex);
                    else
                        throw;
                }
            }
        }

        private static readonly object PressedEvent = new object();
    }
}
