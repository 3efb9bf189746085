/*
 * Links a login user to an employee and reads both names through joins, User_ID to WpfUser and
 * Employee_ID to Employee.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// User_ID is the key and Employee_ID is unique, so a user maps to at most one employee and an
    /// employee to at most one user.
    /// </summary>
    [Serializable][KeyField("User_ID")][BOClass][DFClass]
    public class User_Employee
    {
        /// <summary>
        /// User_Employee的<see cref="Employee_ID"/>
        /// </summary>
        [DbColumn(Unique=true)]
        public long Employee_ID {get;set;}

        /// <summary>
        /// User_Employee的<see cref="Employee_Name"/>
        /// </summary>
        [Join("Employee_ID", "ID")][ReferenceTo(typeof(Employee), "Name")]
        public String Employee_Name {get;set;}

        /// <summary>
        /// User_Employee的<see cref="User_ID"/>
        /// </summary>
        public long User_ID {get;set;}

        /// <summary>
        /// User_Employee的<see cref="User_Name"/>
        /// </summary>
        [Join("User_ID", "ID")][ReferenceTo(typeof(WpfUser), "Name")]
        public String User_Name {get;set;}
    }
}
