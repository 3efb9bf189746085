/*
 * Row linking one user to a department workflow, with the user's name joined from WpfUser by
 * User_ID.
 */
using System;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public class DepartmentWorkFlow_Follower : Base
    {
        public long DepartmentWorkFlow_ID { get; set; }
        public long User_ID { get; set; }
        /// <summary>
        /// Filled by joining User_ID to WpfUser.ID and reading Name.
        /// </summary>
        [Join("User_ID", "ID"), ReferenceTo(typeof(WpfUser), "Name")]
        public string User_Name { get; set; }
    }
}
