/*
 * Short URL service. Each URL is stored as a ShortUrl row whose ID comes from the URL's hash code.
 * GetShortUrl returns an S.aspx link carrying that ID, and GetInernetShortUrl prefixes it with the
 * configured public address. When two URLs share a hash, IDs are probed with a counter in the
 * upper 32 bits until a free ID, or a row with the same URL, is found.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.JsonRpc;
using System.Text;
using Forks.Utils.Configuration;
using Quasalia.MainSystem.BO;

namespace Quasalia.MainSystem.Rpcs
{
    [Rpc]
    public static class ShortUrlRpc
    {
        /// <summary>
        /// 将内部URL转换为公网可用的短URL
        /// </summary>
        /// <param name="innerUrl">URL以~系统名开始</param>
        [Rpc(RpcFlags.Anonymity)]
        public static string GetInernetShortUrl(string innerUrl)
        {
            MainSystemConfig config = new MainSystemConfig();
            if (string.IsNullOrEmpty(config.InternetAccessAddress))
            {
                throw new Exception("未配置公网访问地址");
            }
            StringBuilder sb = new StringBuilder(config.InternetAccessAddress);

            if (!innerUrl.StartsWith("~"))
            {
                throw new Exception(string.Format("{0}不是有效的内部地址，请以~系统名开始", innerUrl));
            }

            // Trace: GetShortUrl returns "~MainSystem/S.aspx?ID=42", so i is 11 and systemName is
            // "MainSystem". No "O/" segment is added, and the result is the public address
            // followed by "S.aspx?ID=42".
            string shortUrl = GetShortUrl(innerUrl);
            int i = shortUrl.IndexOf("/");
            string systemName = shortUrl.Substring(1, i - 1);
            if (string.IsNullOrEmpty(systemName))
            {
                systemName = "MainSystem";
            }
            if (systemName != "MainSystem")
            {
                sb.Append("O/" + systemName + "/");
            }
            return sb.Append(shortUrl.Substring(i + 1)).ToString();
        }

        /// <summary>
        /// 获取URL的短形式
        /// </summary>
        [Rpc(RpcFlags.Anonymity)]
        public static string GetShortUrl(string url)
        {
            long id = GetUrlID(url);
            return "~MainSystem/S.aspx?ID=" + id;
        }

        internal static ShortUrl GetShortUrlByID(long id)
        {
            DmoQuery query = new DmoQuery(typeof(ShortUrl));
            query.Where.Conditions.Add(DQCondition.EQ("ID", id));
            query.Range = SelectRange.Top(1);
            return query.EExecuteScalar<ShortUrl>();
        }

        private static long GetUrlID(string url)
        {
            // The first candidate is the hash itself. If that row already holds the same URL, its
            // ID is reused, so repeated calls for one URL yield one ID.
            long id = url.GetHashCode();
            ShortUrl item = GetShortUrlByID(id);
            if (item == null)
            {
                item = new ShortUrl() { ID = id, Url = url };
                using (var session = Dmo.NewSession())
                {
                    session.Insert(item);
                    session.Commit();
                }
                return item.ID;
            }
            else
            {
                if (item.Url == url)
                {
                    return item.ID;
                }
            }
            // Reached only when the hash ID is taken by a different URL.
            long counter = 0;
            while (true)
            {
                ++counter;
                // The low 32 bits keep the hash and the counter fills the upper bits. For hash
                // 0x1234, the first probe is 0x100001234 (4294971956) and the second is
                // 0x200001234.
                long newid = counter << 32 | (uint)id;
                item = GetShortUrlByID(newid);
                if (item == null)
                {
                    item = new ShortUrl() { ID = newid, Url = url };
                    using (var session = Dmo.NewSession())
                    {
                        session.Insert(item);
                        session.Commit();
                    }
                    return item.ID;
                }
                if (item.Url == url)
                {
                    return item.ID;
                }
            }
        }
    }
}
