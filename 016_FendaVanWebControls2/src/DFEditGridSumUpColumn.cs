/*
 * Read-only column that shows a running total of a decimal or Money field down the rows of a
 * DFEditGrid, as in the 31, 60, 88 example. The field is resolved when the column is attached to
 * its owner. Each detail cell adds up row values from Grid.Data and stores the total in the grid's
 * shared Items.
 */
using System;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.TypeDescs;
using System.Web.UI.HtmlControls;
using Forks.Utils.Collections;
using Forks.EnterpriseServices;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// DFEditGrid中累加列, 效果如下
    /// 姓名　　年龄　累加
    /// 张三　　 31　　31
    /// 李四　　 29　　60
    /// 王五　　 28　　88
    /// 增改删行, 自动进行计算及数据的绑定, 只需简单以下显示语句.
    /// grid.Columns.Add(new DFEditGridSumUpColumn("Age"));
    /// </summary>
    public class DFEditGridSumUpColumn : DFGridColumn
    {
        private readonly string mRefField;
        private IDFField mDFField;

        /// <summary>
        /// DFEditGridSumUp的构造器
        /// </summary>
        /// <param name="refField"></param>
        public DFEditGridSumUpColumn(string refField) : this(refField, "累计") { }

        /// <summary>
        /// DFEditGridSumUp的构造器
        /// </summary>
        /// <param name="refField"></param>
        /// <param name="headerText"></param>
        public DFEditGridSumUpColumn(string refField, string headerText)
            : base(true)
        {
            mRefField = refField;
            HeaderText = headerText;
        }

        /// <summary>
        /// 获取当前列所属的DFEditGrid
        /// </summary>
        protected DFEditGrid Grid
        {
            get { return (DFEditGrid)Owner; }
        }

        /// <summary>
        /// 获取表头文本，重写父类方法。
        /// </summary>
        public override string HeaderText
        {
            get
            {
                if (string.IsNullOrEmpty(base.HeaderText))
                    base.HeaderText = "未命名";
                return base.HeaderText;
            }
        }

        internal override DFGridBase Owner
        {
            set
            {
                base.Owner = value;
                // Resolving the field here means DFField is available only after the column is
                // attached. The name must exist in the owner's DFInfo.
                mDFField = value.DFInfo.Fields[mRefField];
            }
        }
        internal override IDFField DFField
        {
            get
            {
                // Fails with a message when DFField is read before Owner has been set.
                PCheck.IsNotNull(mDFField, "Init DFEditGridAccumulativeColumn first");
                return mDFField;
            }
        }

        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            HtmlTableCell cell = new HtmlTableCell();

            // Example: ages 31, 29 and 28 give 31, 60 and 88 for rows 0, 1 and 2.
            object val = ComputeAccumulate(detailRowIndex);
            {
                Type moneyType;
                // For Money fields, the decimal total is wrapped back into the field's money type
                // so it is displayed like the field.
                if (Forks.Utils.Money.IsMoneyType(DFField.FieldType, out moneyType))
                    val = Forks.Utils.Money.Create(moneyType, (decimal)val);
            }

            cell.InnerText = DFField.ValueToDisplayString(val);
            cell.Align = "right";
            return cell;
        }

        private object ComputeAccumulate(int rowIndex)
        {
            ITypeDesc td = DFField.FieldType;
            // Only Decimal and Money kinds are accepted; any other kind fails the assertion.
            PCheck.Assert(td.Kind == TypeKind.Decimal || td.Kind == TypeKind.Money,
                "DFEditGridAccumulativeColumn只支持decimal和Money类型, 属性: {0}", DFField.Name);
            decimal sum;
            // When no stored total is found, rows 0 to rowIndex-1 are summed first. For example,
            // rowIndex 2 adds rows 0 and 1, then its own value.
            if (!GetLastAcc(out sum))
                for (int i = 0; i < rowIndex; i++)
                    sum += GetValue(i);

            sum += GetValue(rowIndex);
            // The total is stored in Grid.Items under "Acc" followed by the field name.
            Grid.Items[LastAccKey] = sum;
            return sum;
        }

        private decimal GetValue(int datasourceIndex)
        {
            object val = DFField.GetValue(Grid.Data[datasourceIndex]);
            // Money values are unwrapped to their decimal. Anything else is cast to decimal, so a
            // null value throws.
            IMoney moneyVal = val as IMoney;
            if (moneyVal != null)
                return moneyVal.Value;

            return (decimal)val;
        }

        private string LastAccKey
        {
            get { return "Acc" + mRefField; }
        }

        private bool GetLastAcc(out decimal lastAcc)
        {
            // A missing entry gives 0 and false.
            object o = Grid.Items["Acc_" + LastAccKey];
            if (o == null)
            {
                lastAcc = 0;
                return false;
            }
            else
            {
                lastAcc = (decimal)o;
                return true;
            }
        }
    }
}
