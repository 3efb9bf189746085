/*
 * List of the rows shown by DFEditGrid that also carries the underlying RealData list. The
 * constructor copies the enumerable's items in order and keeps the realData reference, which
 * DFEditGrid uses when deleting rows.
 */
using System.Collections;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// DFEditGrid的仿造数据，实现此接口且不为Null时，增加记录会被添加到真实数据中，否则添加到现实数据中
    /// </summary>
    public class DFEditGridPhonyData : ArrayList, IDFEditGridPhonyData
    {
        private IList mRealData;
        /// <summary>
        /// DFEditGrid仿造数据的构造器
        /// </summary>
        /// <param name="enumerble"></param>
        /// <param name="realData"></param>
        public DFEditGridPhonyData(IEnumerable enumerble, IList realData)
        {
            foreach (object o in enumerble)
            {
                this.Add(o);
            }
            RealData = realData;
        }
        /// <summary>
        /// 真实数据
        /// </summary>
        public IList RealData
        {
            get { return mRealData; }
            private set { mRealData = value; }
        }
    }
}
