/*
 * RPC-serializable pair of a display name and a physical name, with constructors that set neither,
 * only the display name, or both.
 */
using Forks.EnterpriseServices.JsonRpc;

namespace QUASALIA.B3ClientService
{
    [RpcObject]
    public class WordPair
    {
        string displayName;
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }
        string phyName;
        public string PhyName
        {
            get { return this.phyName; }
            set { this.phyName = value; }
        }
        public WordPair()
        {
        }

        /// <summary>
        /// PhyName stays null when only the display name is given.
        /// </summary>
        public WordPair(string displayName)
        {
            this.DisplayName = displayName;
        }

        public WordPair(string displayName, string phyName)
        {
            this.DisplayName = displayName;
            this.PhyName = phyName;
        }
    }
}
