/*
 * Stores the service address and offers a static reader that opens a session and selects ServerUrl
 * as one scalar string.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 服务器地址
    /// </summary>
    [Serializable]
    [BOClass, DFClass]
    public class ServerHost
    {
        /// <summary>
        /// 服务地址
        /// </summary>
        [DbColumn(Length = 1000)]
        [LogicName("摘要")]
        public string ServerUrl { get; set; }

        public static string GetServerUrl()
        {
            // The session covers only the query, and the value is returned before it is disposed.
            using (Dmo.NewSession())
            {
                var serverHostDom = new DQueryDom(new JoinAlias(typeof(ServerHost)))
                {
                    Columns = { DQSelectColumn.Field("ServerUrl") }
                };
                // The query has no filter or ordering, so it relies on the table holding a single
                // address row.
                return serverHostDom.EExecuteScalar<string>();
            }
        }
    }
}
