using Forks.EnterpriseServices.JsonRpc;

namespace FendaVan.WebPluginFramework.Rpcs
{
    /// <summary>
    /// A pair of strings as JSON-RPC hands it out.
    /// </summary>
    [RpcObject]
    public class StrPair
    {
        public StrPair(string item1, string item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public string Item1 { get; private set; }
        public string Item2 { get; private set; }
    }
}
