// Stand-in for Forks.EnterpriseServices.Ioc.IocFactory, objects made from the IOC files of a folder.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.Ioc {
    public static class IocFactory { }
}
