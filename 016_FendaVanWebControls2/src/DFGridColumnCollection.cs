/*
 * Holds a grid's columns in order and ties each column to the owning grid as it is added.
 * Replacing an item by index throws, while Add<U> returns the column with the caller's own type so
 * it can be configured in one expression. View state is kept as an array with one slot per column
 * and is saved and loaded by position. Columns must therefore be added in the same order on every
 * request for each state to reach its own column.
 */
using System;
using System.Collections.ObjectModel;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 包含在DFGrid中定义的列的只读的集合
    /// </summary>
    public class DFGridColumnCollection : Collection<DFGridColumn>, IStateManager
    {
        private readonly DFGridBase mGrid;
        private bool mIsTrackingViewState;
        internal DFGridColumnCollection(DFGridBase grid)
        {
            mGrid = grid;
        }

        /// <summary>
        /// 将指定的列添加到DataGrid列集合
        /// </summary>
        /// <typeparam name="U">添加的列的类型</typeparam>
        /// <param name="col">要添加的列</param>
        public U Add<U>(U col) where U : DFGridColumn
        {
            base.Add(col);
            return col;
        }

        #region Collection<DFGridColumn> members

        protected override void InsertItem(int index, DFGridColumn item)
        {
            // Index takes the count before insertion, so the third column added gets 2. This
            // matches the column's position when items are appended, which is what Add does.
            item.Index = Count;
            item.Owner = mGrid;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, DFGridColumn item)
        {
            throw new NotSupportedException();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // After clearing, IsTrackingViewState reports false until TrackViewState is called
            // again.
            mIsTrackingViewState = false;
        }

        #endregion

        #region IStateManager members

        public void LoadViewState(object state)
        {
            var arrayState = (object[])state;
            if (arrayState == null) return;

            int count = Count;
            // Only as many entries as both sides have are loaded. With 5 columns and a 3-slot
            // array, columns 3 and 4 are left untouched.
            if (Count > arrayState.Length) count = arrayState.Length;
            for (int i = 0; i < count; i++)
                ((IStateManager)this[i]).LoadViewState(arrayState[i]);
        }

        object IStateManager.SaveViewState()
        {
            var result = new object[Count];
            bool hasState = false;
            for (int i = 0; i < Count; i++)
            {
                result[i] = ((IStateManager)this[i]).SaveViewState();
                hasState = hasState || result[i] != null;
            }
            // Returns null when no column saved anything, so a grid with unchanged columns adds
            // nothing to view state.
            return hasState ? result : null;
        }

        void IStateManager.TrackViewState()
        {
            mIsTrackingViewState = true;
            foreach (IStateManager item in this)
                item.TrackViewState();
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return mIsTrackingViewState; }
        }

        #endregion
    }
}
