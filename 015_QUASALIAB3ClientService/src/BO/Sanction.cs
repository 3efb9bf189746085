/*
 * Links an ID to an abnormal item's ID and name, with no KeyField attribute, unlike Livestock and
 * ProductBatch.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 处罚
    /// </summary>
    [BOClass]
    [Serializable]
    public class Sanction
    {
        public long ID { get; set; }

        public long AbnormalItem_ID { get; set; }

        public string AbnormalItem_Name { get; set; }
    }

}
