/*
 * Pairs a domain, through the inherited Domain_ID, with a user, and exposes that user's name.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    public class Domain_Manager:DomainBase
    {
        /// <summary>
        /// Domain_Manager的<see cref="User_ID"/>
        /// </summary>
        public Int64 User_ID { get; set; }


        /// <summary>
        /// Filled by joining User_ID to WpfUser.ID and reading Name.
        /// </summary>
        [Join("User_ID", "ID")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        [LogicName("用户名")]public String User_Name { get; set; }

    }
}
