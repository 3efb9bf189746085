/*
 * Keeps a report's bands in order with any pager band held at the end, and records at most one
 * list band. Add inserts before a trailing pager band, so [A, Pager] plus B becomes [A, B, Pager].
 */
using Forks.Utils;
using System.Collections.ObjectModel;

namespace FendaVan.WebControls2.BillReports
{
    public sealed class BandCollection:Collection<Band> 
    {
        public T Add<T>(T band)
            where T:Band
        {
            if (Count != 0 && this[Count - 1] is PagerBandBase)
                Insert(Count-1, band);
            else
                base.Add(band);

            return band;
        }
        public T AddList<T>(T listBand) 
            where T:ListBand
        {
            // Assigning first means a second list band fails before it is added to the collection.
            ListBand = listBand; //会自动检查List是否有过其他ListBand

            return Add(listBand);
        }

        ListBand mListBand;
        internal ListBand ListBand
        {
            get { return mListBand; }
            set 
            {
                // Rejects any second assignment, including a null after a band was set.
                PCheck.IsNull(mListBand, "BillReport只能有一个ListBand");
                mListBand = value;
            }
        }
    }
}
