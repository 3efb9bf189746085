/*
 * Control collection that refuses outside additions and allows removal only when a listener is
 * attached. Code in this assembly adds children through doAdd, while Add and AddAt throw
 * NotSupportedException. RemoveAt throws unless an OnRemove handler is attached. When one is,
 * RemoveAt tells it the index and the control before removing it.
 */
using System;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    internal sealed class InterControlCollection : ControlCollection
    {
        public InterControlCollection(Control parent)
            : base(parent)
        {
        }

        public void doAdd(Control child)
        {
            base.Add(child);
        }

        private static Exception Error()
        {
            return new NotSupportedException("不支持通过Controls属性来添加或者删除控件");
        }

        public override void Add(Control child)
        {
            throw Error();
        }

        public override void AddAt(int index, Control child)
        {
            throw Error();
        }

        public event EventHandler<RemoveEventArgs> OnRemove;

        public override void RemoveAt(int index)
        {
            EventHandler<RemoveEventArgs> handler = OnRemove;
            if (handler == null)
            {
                throw Error();
            }
            // The handler runs before the removal, so it still sees the control at its index. If
            // the handler throws, nothing is removed.
            handler(this, new RemoveEventArgs(index, this[index]));
            base.RemoveAt(index);
        }

        /// <summary>
        /// Holds the index and control of a child that is about to be removed.
        /// </summary>
        public sealed class RemoveEventArgs : EventArgs
        {
            private readonly Control mControl;
            private readonly int mIndex;

            public RemoveEventArgs(int idx, Control con)
            {
                mIndex = idx;
                mControl = con;
            }

            public Control Control
            {
                get { return mControl; }
            }

            public int Index
            {
                get { return mIndex; }
            }
        }
    }
}
