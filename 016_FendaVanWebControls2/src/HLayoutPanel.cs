/*
 * Lays out child controls left to right in a one-row table. Add puts each control into the
 * internal control collection and also records it together with its layout option. Render walks
 * those records in order. Each control gets its own cell unless the PackLeft flag places it in the
 * previous cell.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public struct HLayoutOption
    {
        public readonly HLayoutFlags Flags;

        public HLayoutOption(HLayoutFlags flags)
        {
            Flags = flags;
        }

        /// <summary>
        /// No flags set, so the control gets a cell of its own.
        /// </summary>
        internal static readonly HLayoutOption Default = new HLayoutOption(HLayoutFlags.None);
    }

    public class HLayoutPanel : LayoutPanel, IEnumerable
    {
        private readonly bool mExpand;
        private readonly int mSpacing;
        /// <summary>
        /// Kept alongside Controls because rendering needs each control's option as well as its
        /// order.
        /// </summary>
        private List<Record> mRecords = new List<Record>();

        public string CssClass { get; set; }

        public HLayoutPanel()
            : this(false, 4)
        {
        }

        /// <summary>
        /// expand makes the table full width. spacing is written as the table's cellspacing, and
        /// the default constructor uses 4.
        /// </summary>
        public HLayoutPanel(bool expand, int spacing)
        {
            mExpand = expand;
            mSpacing = spacing;
        }

        public T Add<T>(T con) where T : Control
        {
            return Add(con, HLayoutOption.Default);
        }

        public T Add<T>(T con, HLayoutOption option) where T : Control
        {
            ((InterControlCollection)Controls).doAdd(con);
            mRecords.Add(new Record(con, option));
            return con;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (mExpand)
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, mSpacing.ToString());
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute("Class", CssClass);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            for (int i = 0; i < mRecords.Count; i++)
            {
                Record record = mRecords[i];
                // Example with controls A, B marked PackLeft, and C: A opens a cell, B writes a
                // non-breaking space into that same cell, and C opens a new one, giving
                // <td>A&nbsp;B</td><td>C</td>. The first control always opens a cell, even when it
                // has PackLeft.
                if (i == 0 || (record.Option.Flags & HLayoutFlags.PackLeft) == 0)
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                else
                    writer.Write("&nbsp;");
                record.Con.RenderControl(writer);
                // A cell closes only when this is the last record or the next record does not pack
                // into it, which matches the opening rule above.
                if (i + 1 == mRecords.Count || (mRecords[i + 1].Option.Flags & HLayoutFlags.PackLeft) == 0)
                    writer.RenderEndTag();
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Implementing IEnumerable lets callers fill the panel with collection initializer
            // syntax, which calls Add. Enumeration itself walks Controls.
            return Controls.GetEnumerator();
        }

        private struct Record
        {
            public readonly Control Con;
            public readonly HLayoutOption Option;

            public Record(Control con, HLayoutOption option)
            {
                Con = con;
                Option = option;
            }
        }
    }
}
