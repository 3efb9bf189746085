/*
 * Abstract base for layout containers. Child controls are created on first access to Controls.
 * Removal through the collection throws unless a subclass overrides OnRemove. Render itself only
 * adds border and align attributes for the tag a subclass writes next.
 */
using System;
using System.Web.UI;

using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 用于进行布局设计的容器控件
    /// </summary>
    public abstract class LayoutPanel : Control, INamingContainer
    {
        /// <summary>
        /// 如果该值为真，则会采用一些有利于布局调试的辅助手段。
        /// </summary>
        public bool DebugMode
        {
            get
            {
                var obj = this.ViewState["DebugMode"]; if (obj == null) return false; return (bool)obj;
            }
            set { this.ViewState["DebugMode"] = value; }
        }

        public override ControlCollection Controls
        {
            get
            {
                // Child controls are built before the collection is handed out.
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        protected override ControlCollection CreateControlCollection()
        {
            var cc = new InterControlCollection(this);
            // Every removal from the collection is routed to OnRemove, whose default throws.
            cc.OnRemove += (sender, e) => this.OnRemove(e.Index,e.Control);
            return cc;
        }

        protected virtual void OnRemove(int index,Control con)
        {
            throw new ApplicationException("不支持通过Controls集合修改子控件");
        }

        protected T GetProp<T>(string key, T defaultValue)
        {
            var obj = ViewState[key];
            if (obj == null) return defaultValue;
            return (T)obj;
        }

        public HorizontalAlign Align
        {
            get { return this.GetProp("Align", HorizontalAlign.NotSet); }
            set { this.ViewState["Align"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // These attributes attach to the next tag the subclass renders; this method writes no
            // markup of its own.
            if (DebugMode)
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            if (Align != HorizontalAlign.NotSet) writer.AddAttribute(HtmlTextWriterAttribute.Align, Align.ToString());
        }
    }
}
