/*
 * RPC data shapes for roles and the named groups that hold them.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.JsonRpc;

namespace FendaVan.WebPluginFramework.Rpcs {
    [RpcObject]
    internal sealed class Role {
        public Role() { }

        public Role(string name, bool enabled, long bitMask) {
            Name = name;
            Enabled = enabled;
            this.BitMask = bitMask;
        }

        public string Name {
            get;
            set;
        }

        public bool Enabled {
            get;
            set;
        }

        /// <summary>
        /// A plain field rather than a property, assigned only by the three-argument constructor.
        /// </summary>
        internal long BitMask;
    }

    [RpcObject]
    internal sealed class RoleGroup {
        public RoleGroup()
            : this(string.Empty, new List<Role>()) {

        }

        /// <summary>
        /// The group keeps the passed list itself, so later changes to that list show through
        /// Roles; the parameterless form starts with an empty name and list.
        /// </summary>
        public RoleGroup(string name, List<Role> roles) {
            Name = name;
            mRoles = roles;
        }

        public string Name {
            get;
            set;
        }

        public List<Role> Roles {
            get { return mRoles; }
        }

        private List<Role> mRoles;
    }
}
