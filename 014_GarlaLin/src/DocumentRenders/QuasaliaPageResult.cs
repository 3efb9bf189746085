namespace GarlaLin.DocumentRenders
{
    /// <summary>
    /// Page counts for the paged detail table.
    /// </summary>
    public class QuasaliaPageResult
    {
        public int PerPageSize { get; set; }
        
        /// <summary>
        /// A count of pages, not a size: 23 rows at 10 per page gives 2 plus 1 for the remainder,
        /// so 3.
        /// </summary>
        public int TotalPageSize { get; set; }
    }
}
