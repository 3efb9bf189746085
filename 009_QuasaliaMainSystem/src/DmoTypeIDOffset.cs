/*
 * Holds the main system's fixed offset for domain object type IDs.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace Quasalia.MainSystem {
    internal static class DmoTypeIDOffset {
        public const UInt16 MainSystem = 2688;
    }
}
