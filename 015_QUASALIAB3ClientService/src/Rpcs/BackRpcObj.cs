/*
 * Describes a reply node for an RPC: an ID, a string flag and a list of child replies, so replies
 * can nest into a tree.
 */
using System.Collections.Generic;

namespace QUASALIA.B3ClientService.Rpcs
{
    public class BackRpcObj
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Flag;
        public string Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }

        /// <summary>
        /// The list starts empty, so DetailBack is null only if a caller assigns null.
        /// </summary>
        private List<BackRpcObj> _detailBack = new List<BackRpcObj>();
        public List<BackRpcObj> DetailBack
        {
            get { return _detailBack; }
            set { _detailBack = value; }
        }
    }
}
