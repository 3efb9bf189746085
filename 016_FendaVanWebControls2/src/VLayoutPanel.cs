/*
 * Lays out child controls in a single column, each in its own table row with an optional
 * horizontal alignment. Add puts each control into the base control collection and records it with
 * its option in mRecords, in the same order. OnRemove drops the record at the matching index.
 * Render walks mRecords to write a full-width table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2
{
    public struct VLayoutOption
    {
        private readonly System.Web.UI.WebControls.HorizontalAlign mHAlign;
        /// <summary>
        /// Centers a control unless another option is given.
        /// </summary>
        public static readonly VLayoutOption Default = new VLayoutOption(HorizontalAlign.Center);

        public VLayoutOption(System.Web.UI.WebControls.HorizontalAlign align)
        {
            mHAlign = align;            
        }

        public System.Web.UI.WebControls.HorizontalAlign HAlign
        {
            get { return mHAlign; }
        }
    }
/// <summary>
///一列显示的layout panel
/// </summary>
    public class VLayoutPanel : LayoutPanel,IEnumerable
    {
        /// <summary>
        /// Kept parallel to Controls: entry i describes the control at index i, and OnRemove relies
        /// on that.
        /// </summary>
        internal List<Record> mRecords = new List<Record>();

        public VLayoutPanel() { }

        public VLayoutPanel(params Control[] controls)
        {
            foreach (var control in controls) Add(control);
        }


        internal struct Record
        {
            public readonly Control Con;
            public readonly VLayoutOption Option;

            public Record(Control con, VLayoutOption option)
            {
                Con = con;
                Option = option;

            }
        }

        /// <summary>
        /// Returns the control itself, so the call can be chained or assigned.
        /// </summary>
        public T Add<T>(T control) where T : Control
        {
            return this.Add(control, VLayoutOption.Default);
        }

        /// <summary>
        /// Adds through doAdd on the cast collection, then appends the record, so both lists grow
        /// together. The cast throws if Controls is not an InterControlCollection.
        /// </summary>
        public T Add<T>(T con, VLayoutOption option) where T : Control
        {
            ((InterControlCollection)Controls).doAdd(con);
            mRecords.Add(new Record(con, option));
            return con;
        }

        string cssClass;
        public string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }

        /// <summary>
        /// Removing by the same index keeps mRecords aligned with the control collection.
        /// </summary>
        protected override void OnRemove(int index, Control con)
        {
            mRecords.RemoveAt(index);
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // base.Render runs before the table opens, so anything it writes appears ahead of the
            // table.
            base.Render(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute("Class", CssClass);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            foreach (var record in mRecords)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                // NotSet writes no align attribute; any other value is written by its enum name,
                // e.g. Center becomes align="Center".
                if (record.Option.HAlign != HorizontalAlign.NotSet)
                    writer.AddAttribute(HtmlTextWriterAttribute.Align, record.Option.HAlign.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                record.Con.RenderControl(writer);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }

        #region IEnumerable Members
        /// <summary>
        /// Implementing IEnumerable together with Add lets the panel be filled with
        /// collection-initializer syntax.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Controls.GetEnumerator();
        }
        #endregion
    }
}
