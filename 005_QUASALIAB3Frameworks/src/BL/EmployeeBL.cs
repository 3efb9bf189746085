/*
 * Handles employees, which can be tied to a system user through a User_Employee row. A new login
 * can be created for an employee and bound in one step. Only users whose role schema is "employee"
 * can be bound. A bound employee cannot be deleted until it is unbound, and names do not have to
 * be unique.
 */
using System;
using System.Collections.Generic;

using QUASALIA.B3Frameworks.BO;

using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

using QUASALIA.B3Frameworks.Utils;

using FendaVan.WebPluginFramework;



namespace QUASALIA.B3Frameworks.BL {
    public class EmployeeBL : OrganizationBaseInfoBL<Employee>, IEmployeeBL {
        protected override Boolean AllowSameName { get { return true; } }

        protected override void beforeDelete(Employee dmo) {
            base.beforeDelete(dmo);
            if (dmo.User_ID.HasValue) {
                throw new Exception("当前员工已经和用户绑定不可删除，如需删除请先解除绑定");
            }
        }

        /// <summary>
        /// Creates the login as a domain user with the "employee" role schema, finds the new
        /// WpfUser's ID by name, and binds it. The binding then passes the role-schema assertion.
        /// </summary>
        public void ActivateUser(Employee dmo, String username, String password) {
            var domainUserBL = BIFactory.Create<IDomainUserBL>(this);
            domainUserBL.CreateDomainUser(username, password, "employee", dmo.Remark);
            var userID = InnerBLUtil.GetDmoProperty<WpfUser, Int64>(Session, "ID", new Tuple<String, Object>("Name", username));
            BindUser(dmo, userID);
        }

        public void BindUser(Employee dmo, Int64 userID) {
            // 确保只有员工类型的用户可以绑定
            InnerBLUtil.AssertDmoProperty<WpfUser, String>(Session, "employee",
                "RoleSchema", userID, "当前操作的用户不是员工类型");
            var ue = new User_Employee {
                Employee_ID = dmo.ID,
                User_ID = userID
            };
            // Adds a link row only; the employee dmo itself is not changed here.
            Session.Insert(ue);
        }

        public void UnBindUser(Employee dmo) {
            var domQuery = new DQDeleteDom(typeof(User_Employee));
            domQuery.Where.Conditions.Add(DQCondition.EQ("Employee_ID", dmo.ID));
            Session.ExecuteNonQuery(domQuery);
            // If the delete removed no rows, the employee was not bound, and an exception is
            // thrown.
            if (Session.EGetRowCount() == 0) throw new Exception("当前员工没有和任何用户绑定");
        }

        /// <summary>
        /// Adds User_ID to the minimal properties, so the delete rule and callers can see whether
        /// an employee is bound.
        /// </summary>
        protected override List<String> MinDmoProperties {
            get {
                var lst = base.MinDmoProperties;
                lst.Add("User_ID");
                return lst;
            }
        }
    }
}
