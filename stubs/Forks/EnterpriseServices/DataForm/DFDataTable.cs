// Stand-in for Forks.EnterpriseServices.DataForm.DFDataTable, the data form's table of rows.
namespace Forks.EnterpriseServices.DataForm {

    public class DFDataTable {
    }
}
