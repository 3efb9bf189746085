/*
 * Carries what a column adapter needs while building cells: the grid being rendered, its data-form
 * metadata, the bound data and the index of the current data item. One constructor serves DFGrid
 * and the other serves MobileDFGrid, and each leaves the other grid property null.
 */
namespace FendaVan.WebControls2.DFGrids
{
	using Forks.EnterpriseServices.DataForm;
	using Forks.Utils;
    using FendaVan.WebControls2.Mobile;

	/// <summary>
	/// 友好数据显示控件的上下文
	/// </summary>
	public class GridContext
	{
        public GridContext(DFGrid grid, IDFInfo dfInfo, object data)
        {
            mDFInfo = dfInfo;
            mData = data;
            mGrid = grid;
        }

        public GridContext(FendaVan.WebControls2.Mobile.MobileDFGrid grid, IDFInfo dfInfo, object data)
        {
            mMobileGrid = grid;
            mData = data;
            mDFInfo = dfInfo;
        }
        private int mCurrentDataItemIndex;
        /// <summary>
        /// Starts at 0 and can only be changed from inside this assembly.
        /// </summary>
        public int CurrentDataItemIndex { get { return mCurrentDataItemIndex; } internal set { mCurrentDataItemIndex = value; } }

        private readonly IDFInfo mDFInfo;
        public IDFInfo DFInfo { get { return mDFInfo; } }
        private readonly object mData;
        public object Data { get { return mData; } }

        private readonly DFGrid mGrid;
        public DFGrid Grid { get { return mGrid; } }      
        private readonly MobileDFGrid mMobileGrid;
        public MobileDFGrid MobileGrid { get { return mMobileGrid; } }
    }
}
