using System;
using System.Collections.Generic;
using System.Linq;
using BO.BO.BaseInfo;
using Forks.EnterpriseServices.DomainObjects2;

namespace BO.Utils
{
    /// <summary>Master data of the server's BaseInfoRpc.</summary>
    public static class BaseInfoRpcUtil
    {
        /// <summary>A lookup list (path below the Rpcs root, e.g. "BaseInfoRpc/GetCarList"); top &lt; 0 gives every row.</summary>
        public static List<WordPair> GetWordPairs(string path, string input, string args, int top)
        {
            return Rpc.Call<List<WordPair>>(path, input, args, top);
        }

        /// <summary>Every entry of a BaseInfoRpc list as (ID text, name).</summary>
        public static List<Tuple<string, string>> GetBaseInfoEntity(string rpcMethodName)
        {
            return GetWordPairs("BaseInfoRpc/" + rpcMethodName, null, null, -1).Select(x => Tuple.Create(x.PhyName, x.DisplayName)).ToList();
        }

        /// <summary>(Sanction ID, abnormal item ID, abnormal item name).</summary>
        public static List<Tuple<long, long, string>> GetSanctionList()
        {
            return Rpc.Call<List<Sanction>>("BaseInfoRpc/GetSanctionList").Select(x => Tuple.Create(x.ID, x.AbnormalItem_ID, x.AbnormalItem_Name)).ToList();
        }

        /// <summary>(ID, name, technics, shortcut) of the grades, in their sort order.</summary>
        public static List<CTuple<long, string, short, string>> GetLivestockList()
        {
            return Rpc.Get<List<CTuple<long, string, short, string>>>("BaseInfoRpc/GetLivestock");
        }
    }
}
