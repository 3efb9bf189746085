/*
 * Template block listing labelled model fields to lay out as a grid table, ColumnsCount fields per
 * row and four by default.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace GarlaLin.Blocks
{
    public class QuasaliaInfo : Block
    {
        public int ColumnsCount { get; set; } = 4;

        public List<QuasaliaInfoField> QuasaliaInfoFields
        {
            get { return mInfoFields; }
        }
        private List<QuasaliaInfoField> mInfoFields = new List<QuasaliaInfoField>();
    }
}
