/*
 * Seeds a fresh database. It inserts one WPF_UserRoles row for UserID 1 with the System plugin and
 * RoleBits -1, the users system, userAdmin and internal, and plate 0. Passwords are stored as the
 * MD5 of their UTF-16 bytes, the same scheme UserBL.EncodePwd uses, so UserBL.ValidUser can match
 * them.
 */
using System.Text;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using System.Security.Cryptography;

namespace FendaVan.WebPluginFramework
{
    internal sealed class UnitDbInitAttribute : WpfUnitDbInitAttribute
    {
        public override void Init(TransactionContext sessionContext)
        {
            sessionContext.Session.ExecuteSqlNonQuery("insert into WPF_UserRoles (UserID, Plugin, RoleGroup, RoleBits) values (1, 'System', N'系统维护', -1)");
            // 创建用户
            CreateUser(sessionContext, "system", string.Empty);
            // The random password is hashed and not returned, so it is not kept anywhere once Init
            // finishes.
            CreateUser(sessionContext, "userAdmin", StringUtil.CreateAsciiRandomString(10));
            CreateUser(sessionContext, "internal", StringUtil.CreateAsciiRandomString(10)); //internal用户不允许登录         
            CreatePlate(sessionContext, 0, "总部");
        }

        private void CreatePlate(TransactionContext sessionContext, long plateID, string plateName)
        {
            var plate = new Plate();
            plate.ID = plateID;
            plate.Name = plateName;
            sessionContext.Session.Insert(plate);
        }

        #region 创建用户区

        /// <summary>
        /// Name and password go in as parameters. The second argument lists the parameter names,
        /// separated by semicolons, in the order of the values that follow.
        /// </summary>
        private static void CreateUser(TransactionContext sessionContext, string name, string pwd)
        {
            sessionContext.Session.ExecuteSqlNonQuery("INSERT INTO WPF_User (Name, Password) values(@Name, @Password)",
                                                      "@Name;@Password",
                                                      name,
                                                      EncodePwd(pwd));
        }

        /// <summary>
        /// Must stay identical to UserBL.EncodePwd, or the seeded users could never pass ValidUser.
        /// </summary>
        private static byte[] EncodePwd(string pwd)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.Unicode.GetBytes(pwd));
            }
        }

        #endregion
    }
}
