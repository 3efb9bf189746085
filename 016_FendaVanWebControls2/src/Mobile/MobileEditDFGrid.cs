/*
 * Turns MobileDFGrid into an editable grid over an in-memory list. The grid serves as its own
 * IDFGridService, and GetData wraps the editor's list in a QueryResult. GetData does not read the
 * query settings, so the whole list is returned and the pager only chooses which rows to show.
 * When SumColumns has entries, a sum object of the editor's DFClass is built with the total of
 * each listed field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    public class MobileEditDFGrid : MobileDFGrid, IDFGridService {
        private IDFCollectionEditor mEditor;
        private IList<string> mSumColumns = new List<string>();


        public MobileEditDFGrid(IDFCollectionEditor editor, Action<IList<DFColumn>> columnCreator) : base(columnCreator) {
            mEditor = editor;
            // The base constructor used here does not take a service, so the grid registers itself
            // as the source DataBind will call.
            mService = this;
        }

        #region IDFGridService Members

        public IList<string> SumColumns {
            get { return mSumColumns; }
        }

        public QueryResult GetData(QuerySettings settings) {
            IList list = mEditor.GetData();
            var result = new QueryResult(list.Count, list,
                                         (IDFInfo) DFInfo.Get(mEditor.DFClass),
                                         CreateSumData(list));
            return result;
        }

        private object CreateSumData(IList data) {
            // Returning null means the grid shows no sum row.
            if (SumColumns.Count == 0) {
                return null;
            }

            // The sum object is a new instance of DFClass, so that type needs a public
            // parameterless constructor. Fields not listed in SumColumns keep their default
            // values.
            object result = Activator.CreateInstance(mEditor.DFClass);
            DFInfo dfInfo = DFInfo.Get(mEditor.DFClass);

            foreach (string column in SumColumns) {
                IDFField field = dfInfo.Fields[column];
                field.ValidateAndSet(result, Util.ComputeSum(data, field));
            }

            return result;
        }

        #endregion
    }
}
