/*
 * Wraps a DFDataTable that is already filled as a read-only editor: Load returns that same table
 * as one page whatever the arguments are, and no row can be deleted.
 */
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebPluginFramework.Messages
{
    internal sealed class MessageDFDataTableEditor: IDFDataTableEditor
    {
        readonly DFDataTable mTable;

        public MessageDFDataTableEditor(DFDataTable dt)
        {
            mTable = dt;
        }

        public PagedDFDataTable Load(LoadArguments args)
        {
            return new PagedDFDataTable(mTable);
        }

        public bool CanDelete(DFDataRow row)
        {
            return false;
        }

        public void Delete(DFDataRow row)
        {
            
        }
    }
}
