// Stand-in for Forks.EnterpriseServices.DataForm.Util.GridLayout, where a grid puts its parts (CalcFuncHelp sets Top).
namespace Forks.EnterpriseServices.DataForm.Util {

    public enum GridLayout {
        Top
    }
}
