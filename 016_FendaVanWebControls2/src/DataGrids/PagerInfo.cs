/*
 * Immutable paging state with a zero-based CurrentPage. PageCount rounds up, so 95 records at 10
 * per page give (95+9)/10 = 10 pages. A non-positive total still counts as 1 page. A TotalCount of
 * int.MaxValue marks the count as unknown and makes PageCount int.MaxValue as well.
 */
namespace FendaVan.WebControls2.DataGrids
{
	internal struct PagerInfo
	{
		private readonly int mPageSize;
		private readonly int mCurrentPage;
		private readonly int mTotalCount;

		public PagerInfo(int pageSize, int totalCount, int currentPage)
		{
			mPageSize = pageSize;
			mTotalCount = totalCount;
			mCurrentPage = currentPage;
		}

		public bool TotalCountIsMax { get { return TotalCount == int.MaxValue; } }
		public int PageSize { get { return mPageSize; } }
		public int CurrentPage { get { return mCurrentPage; } }
		public int CurrentPageNo { get { return CurrentPage + 1; } }
		public int TotalCount { get { return mTotalCount; } }
		public bool IsFirstPage { get { return CurrentPage == 0; } }
		public bool IsLastPage { get { return CurrentPage == (PageCount - 1); } }
		public int PageCount
		{
			get
			{
				if (TotalCountIsMax)
					return int.MaxValue;
				if (TotalCount <= 0) 
					return 1;
				return (TotalCount + PageSize - 1)/PageSize;
			}
		}
	}
}
