// Stand-in for Forks.EnterpriseServices.Ioc.IocFactory, which makes the objects named in the IoC configuration.
using System;

namespace Forks.EnterpriseServices.Ioc {

    public static class IocFactory {

        public static void Init(string folder) {
            throw new NotImplementedException("IocFactory comes with the issue that runs the bill reports");
        }

        public static T Create<T>(string name) {
            throw new NotImplementedException("IocFactory comes with the issue that runs the bill reports");
        }
    }
}
