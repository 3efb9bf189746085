/*
 * Template block for a paged detail table: the model's collection property, the rows per page and
 * the column definitions.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace GarlaLin.Blocks
{
    public class QuasaliaTable : Block
    {
        public int QuasaliaPerRowPage { get; set; }

        public string QuasaliaDetailCollectionFieldName { get; set; }

        public List<QuasaliaColumn> QuasaliaColumns
        {
            get { return mColumns; }
        }
        private List<QuasaliaColumn> mColumns = new List<QuasaliaColumn>();
    }
}
