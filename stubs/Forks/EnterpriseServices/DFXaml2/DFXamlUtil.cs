// Stand-in for Forks.EnterpriseServices.DFXaml2.DFXamlUtil, which reads objects written as XAML.
using System;

namespace Forks.EnterpriseServices.DFXaml2 {

    public static class DFXamlUtil {

        public static object Load(string xaml) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the grid settings");
        }
    }
}
