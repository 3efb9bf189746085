/*
 * Grid column bound by Name to one field of the owning grid's DFInfo. It supplies the header
 * prompt, the alignment, the edit or read-only controls and the summary text. DFField looks the
 * field up through Owner on every read, so Owner must be set before any of these members are used.
 * Subclasses change behaviour by overriding GetAlignByType and CreateEditControl.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;
using Forks.Utils.TypeDescs;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 数据编辑网格控制列
    /// </summary>
    public class DFEditGridColumn : DFGridColumn
    {
        private string mName;
        /// <summary>
        /// 初始化DFEditGridColumn
        /// </summary>
        public DFEditGridColumn() { }
        /// <summary>
        /// 初始化DFEditGridColumn
        /// </summary>
        /// <param name="name"></param>
        public DFEditGridColumn(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 业务字段名称
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName=value;
            }
        }

        /// <summary>
        /// 获取业务字段定义
        /// </summary>
        internal override IDFField DFField
        {
            get
            {
                // Looked up by name in the owner's field table on each read, with no caching.
                return Owner.DFInfo.Fields[Name];
            }
        }

        /// <summary>
        /// 表头文本
        /// </summary>
        public override string HeaderText
        {
            get
            {
                // An empty header is replaced by the field's prompt and stored, so later reads
                // return the stored text.
                if (base.HeaderText.Length == 0)
                    base.HeaderText = DFField.Prompt;
                return base.HeaderText;
            }
        }

        /// <summary>
        /// 平齐方式
        /// </summary>
        internal override string HorizontalAlign
        {
            get
            {
                // Only AlignMode.Auto derives the alignment from the field type; any other mode
                // uses the base setting.
                return (Align != AlignMode.Auto) ? base.HorizontalAlign : GetAlignByType();
            }
        }

        /// <summary>
        /// 根据列对应的字段的类型确定列的对齐方式
        /// </summary>
        /// <returns></returns>
        internal virtual string GetAlignByType()
        {
            return Util.GetAlignByType(DFField);
        }

        /// <summary>
        /// 此列在编辑模式下的控件
        /// </summary>
        /// <returns></returns>
        internal virtual IDFFieldEditor CreateEditControl()
        {
            return (IDFFieldEditor)DFEditControlUtil.Create(DFField);
        }

        /// <summary>
        /// 创建只读控件
        /// </summary>
        /// <returns></returns>
        internal IDFFieldEditor CreateReadonlyControl()
        {
            // With client script disabled, a DFValueLabel shows the value; otherwise the normal
            // edit control is used.
            if (Owner.DisableClientScript)
            {
                return new DFValueLabel(DFField) { DisableClientScript = true };
            }
            else
            {
                return CreateEditControl();
            }
        }

        /// <summary>
        /// 得到本列统计值的Html, 用于绑定统计行
        /// </summary>
        /// <returns></returns>
        internal override string GetSummary()
        {
            // A browse grid formats the value from its precomputed sum row. Other grids total
            // InterData themselves only in SumMode.Sum; otherwise the summary is empty.
            if (Owner is DFBrowseGrid)
            {
                return Util.EToDisplayString(DFField, ((DFBrowseGrid)Owner).CurrentData.Data.SumRow, ((DFBrowseGrid)Owner));
            }
            else if (this.SumMode == SumMode.Sum)
                return DFField.ValueToDisplayString(Util.ComputeSum(FilterSumData(Owner.InterData), DFField));
            else
                return string.Empty;
        }

        private System.Collections.IList FilterSumData(System.Collections.IList list)
        {
            // With no filter every row is summed. Otherwise only the rows for which
            // FilterSumRowFunc returns true are kept, in their original order.
            if (Owner.FilterSumRowFunc == null)
            {
                return list;
            }
            else
            {
                var l = new System.Collections.Generic.List<object>(list.Count);
                foreach(var item in list)
                {
                    if(!Owner.FilterSumRowFunc(item))
                    {
                        continue;
                    }
                    l.Add(item);
                }
                return l;
            }
        }
    }
}
