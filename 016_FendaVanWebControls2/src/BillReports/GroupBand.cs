/*
 * A band that holds other bands in order and renders them one after another inside a PlaceHolder.
 * It passes style merging down to each child.
 */
using System.Collections.Generic;
using Forks.Utils;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 容器型基础报表组件
    /// </summary>
    public class GroupBand : Band
    {
        private readonly List<Band> mBands = new List<Band>();
        
        public IList<Band> Bands
        {
            get
            {
                return mBands;
            }
        }

        /// <summary>
        /// 添加指定的Band
        /// </summary>
        /// <typeparam name="T">类型，约束为Band</typeparam>
        /// <param name="band">实例对象，允许为null</param>
        /// <returns>当参数为null时会返回null,否则返回参数传入的对象</returns>
        public T Add<T>(T band) where T : Band
        {
            mBands.Add(band);
            return band;
        }

        internal override void MergeStyles(Widget parent)
        {
            // The group's own styles are merged first, so each child then merges against this
            // group as its parent.
            base.MergeStyles(parent);

            foreach (Band band in mBands)
                band.MergeStyles(this);
        }

        internal override Control CreateControls(BillReport report)
        {
            PlaceHolder result = new PlaceHolder();
            // Child controls are added in list order, so the order of Bands is the output order.
            foreach (Band band in mBands)
            {
                result.Controls.Add(band.CreateControls(report));
            }
            return result;
        }
    }


}
