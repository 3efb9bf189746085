// Stand-in for Forks.EnterpriseServices.EntityKey, the 64-bit id of an entity (type id and number).
using System;

namespace Forks.EnterpriseServices {

    [Serializable]
    public struct EntityKey {

        public static EntityKey FromInt64(long value) {
            throw new NotImplementedException("EntityKey comes with the ORM stand-in");
        }

        public int DmoTypeID {
            get { throw new NotImplementedException("EntityKey comes with the ORM stand-in"); }
        }

        public Type EntityClass {
            get { throw new NotImplementedException("EntityKey comes with the ORM stand-in"); }
        }

        public long No {
            get { throw new NotImplementedException("EntityKey comes with the ORM stand-in"); }
        }

        public long ToInt64() {
            throw new NotImplementedException("EntityKey comes with the ORM stand-in");
        }
    }
}
