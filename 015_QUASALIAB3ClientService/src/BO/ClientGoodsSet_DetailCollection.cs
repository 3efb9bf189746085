/*
 * Serializable DmoCollection typed to ClientGoodsSet_Detail items; it adds no members of its own.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    public class ClientGoodsSet_DetailCollection : DmoCollection<ClientGoodsSet_Detail>
    {

    }
}
