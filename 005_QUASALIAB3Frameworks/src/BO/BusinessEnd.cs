/*
 * Stores a business closing record: a required closing date for a bill type and domain, plus who
 * created it and when, with the creator's name joined from WpfUser.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using Forks.Utils.Collections;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    [LogicName("业务结账")]
    public class BusinessEnd : Base
    {
        [DmoTypeIDFormat]
        [LogicName("单据类型")]
        public Int16? BillTypeID { get; set; }

        public Int64 Domain_ID { get; set; }

        /// <summary>
        /// Required: not null in the database and checked as non-empty by the data form.
        /// </summary>
        [LogicName("结帐日期")]
        [DbColumn(AllowNull = false)]
        [DFNotEmpty]
        public DateTime? Date { get; set; }

        [LogicName("创建时间")]
        public DateTime? CreateTime { get; set; }

        [LogicName("创建人ID")]
        [DFPrompt("创建人")]
        public Int64? CreateUser_ID { get; set; }

        /// <summary>
        /// Read through the join from CreateUser_ID to the WpfUser ID, taking its Name.
        /// </summary>
        [LogicName("创建人")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        [Join("CreateUser_ID", "ID")]
        public string CreateUser_Name { get; set; }
    }
}
