/*
 * Builds a form from a DFContainer's field list. Each field that passes the ItemFilter event gets
 * a label and an editor in a two-line table, and each editor is registered with the container
 * under the field name. ReComputeDimension sizes the table using the same filter, so both must
 * accept the same fields. Nothing is built until the container has DFInfo, and DataBind clears the
 * children and builds them again.
 */
using System;
using System.Linq;

using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// Handlers set Cancel to leave the field out of the form.
    /// </summary>
    public class FilterDFFieldEventArgs : EventArgs {
        public FilterDFFieldEventArgs(Forks.EnterpriseServices.DataForm.IDFField field) {
            Field = field;
        }
        private Forks.EnterpriseServices.DataForm.IDFField mField;
        public Forks.EnterpriseServices.DataForm.IDFField Field {
            get => mField;
            private set => mField = value;
        }

        private bool mCancel;
        public bool Cancel {
            get => mCancel;
            set => mCancel = value;
        }
    }

    /// <summary>
    /// 用来生成表单
    /// </summary>
    public class DFPanel : TableLayoutPanel {
        #region 常量
        /// <summary>
        /// Cap applied to each prompt length before the maximum is taken.
        /// </summary>
        private const int PromptMinWidth = 5;
        #endregion
        #region 字段
        private DFContainer mDFContainer;
        private RepeatDirection mDirection = RepeatDirection.Vertical;
        #endregion
        public DFPanel() : base(0, 0) {
        }
        #region 属性
        /// <summary>
        /// The panel counts as bound once its container has DFInfo, so DFContainer must be assigned
        /// before this is read.
        /// </summary>
        private bool Binded {
            get { return this.DFContainer.DFInfo != null; }
        }
        /// <summary>
        /// 标签和控件的摆放方向
        /// </summary>
        public RepeatDirection Direction {
            get {
                return mDirection;
            }
            set {
                mDirection = value;
            }
        }
        /// <summary>
        /// One fixed line holds the labels, and the other grows by one for each accepted field; for
        /// example, vertical layout with three accepted fields gives 2 columns and 3 rows.
        /// </summary>
        protected override void ReComputeDimension(out int rows, out int cols) {
            if (mDirection == RepeatDirection.Vertical) {
                cols = 2;
                rows = 0;
            } else {
                cols = 0;
                rows = 2;
            }
            if (this.Binded) {
                foreach (var field in this.DFContainer.DFInfo.Fields)
                    if (Filter(field)) {
                        if (mDirection == RepeatDirection.Vertical)
                            ++rows;
                        else
                            ++cols;
                    }
            }
        }
        public DFContainer DFContainer {
            get { return mDFContainer; }
            set { mDFContainer = value; }
        }
        #endregion

        //CreateChildControls会在每次进程运行到PreRender的TemplateControl.EnsureChildControls时调用
        protected override void CreateChildControls() {
            //这里不要查看this.Controls.Count
            if (!this.Binded)
                return;

            //计算最大prompt长度，用于统一label的长度
            int promptMaxLen = this.DFContainer.DFInfo.Fields.Where(dfField => Filter(dfField)).EMax(dfField => Math.Min(PromptMinWidth, dfField.Prompt.Length), 0);

            // i counts rows in vertical layout and j counts columns in horizontal layout. The
            // label width is the largest prompt length after capping at PromptMinWidth: prompts of
            // 3 and 8 characters give min(5,3)=3 and min(5,8)=5, so the width is 5, or 0 when no
            // field passes.
            int i = 0, j = 0;
            foreach (var dfField in this.DFContainer.DFInfo.Fields) {
                if (!Filter(dfField))
                    continue;

                if (mDirection == RepeatDirection.Vertical) {
                    //纵向布局
                    this.Add(0, 1, i, i + 1, new SimpleLabel(dfField.Prompt, promptMaxLen));
                    // Arguments are evaluated left to right, so ++i passes i and i+1 for this row
                    // and leaves i ready for the next field. The created control must implement
                    // IDFFieldEditor, or the cast throws.
                    this.DFContainer.Add((Forks.EnterpriseServices.DataForm.IDFFieldEditor)this.Add(1, 2, i, ++i, DFEditControlUtil.Create(dfField)), dfField.Name);
                } else {
                    //横向布局
                    this.Add(j, j + 1, 0, 1, new SimpleLabel(dfField.Prompt, promptMaxLen));
                    this.DFContainer.Add((Forks.EnterpriseServices.DataForm.IDFFieldEditor)this.Add(j, ++j, 1, 2, DFEditControlUtil.Create(dfField)), dfField.Name);
                }
            }
            base.CreateChildControls();
        }
        /// <summary>
        /// Raises ItemFilter once for each call, so handlers run once while the table is sized and
        /// again while it is built; with no handler, every field passes.
        /// </summary>
        private bool Filter(Forks.EnterpriseServices.DataForm.IDFField field) {
            if (ItemFilter == null)
                return true;

            FilterDFFieldEventArgs args = new FilterDFFieldEventArgs(field);
            ItemFilter(this, args);
            return !args.Cancel;
        }
        public event EventHandler<FilterDFFieldEventArgs> ItemFilter;

        /// <summary>
        /// Clearing Controls and resetting ChildControlsCreated makes EnsureChildControls run
        /// CreateChildControls again with the current container and filter.
        /// </summary>
        public override void DataBind() {
            base.DataBind();
            Controls.Clear();
            this.ChildControlsCreated = false;
            this.EnsureChildControls();
        }

        /// <summary>
        /// On removal this only resets the record map; the base method is not called.
        /// </summary>
        protected override void OnRemove(int index, Control con) {
            this.ResetRecordMap();
        }
    }
}
