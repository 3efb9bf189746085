/*
 * Business logic for WpfUser accounts: credential checks, creation, deletion, password changes,
 * enabling and disabling, and lookups by name or ID. Passwords are stored and compared only as
 * EncodePwd hashes, the MD5 of their UTF-16 bytes. Delete refuses system, userAdmin and internal
 * accounts. Stop and SetRoleSchema refuse system and internal accounts. Most writers stage changes
 * with Session.AddNew, AddUpdate or AddDelete, while SetPlate calls Session.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using System.Security.Cryptography;

namespace FendaVan.WebPluginFramework
{
    public class UserBL : BusinessClass, IUserBL
    {
        /// <summary>
        /// 不检查是否已经在线.
        /// </summary>
        /// <param name="userName">登录用户名</param>
        /// <param name="pwd">登录用户密码</param>
        /// <returns>WPF_User DMO</returns>
        public WpfUser ValidUser(string userName, string pwd)
        {
            // The name and the hashed password are both in the query, so a wrong name and a wrong
            // password produce the same error.
            var query = new DmoQuery(typeof(WpfUser));
            query.Where.Conditions.Add(DQCondition.EQ("Name", userName));
            query.Where.Conditions.Add(DQCondition.EQ("Password", EncodePwd(pwd)));
            var user = (WpfUser)Session.ExecuteScalar(query);
            if (user == null)
            {
                throw new ApplicationException("用户名或密码不正确");
            }
            // The user with ID 1 is exempt from the Stopped check. Internal users are rejected
            // even after the password has matched.
            if (user.ID != 1 && user.Stopped) throw new ApplicationException("帐号被停用");
            if (user.IsInternal)
            {
                throw new WpfException("internal用户不允许登录");
            }
            return user;
        }

        /// <summary>
        /// Produces a 16-byte MD5 digest of the UTF-16LE bytes of pwd, and ChangePassword relies on
        /// that fixed length. A null pwd makes GetBytes throw ArgumentNullException.
        /// </summary>
        internal static byte[] EncodePwd(string pwd)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.Unicode.GetBytes(pwd));
            }
        }

        /// <summary>
        /// Delegates to the string overload with role schema "default", and that overload hashes
        /// pwd.
        /// </summary>
        public WpfUser Create(string userName, string pwd, string remark)
        {
            return Create(userName, pwd, "default", remark);
        }

        /// <summary>
        /// pwdRaw is stored as given, so it must already be an EncodePwd hash. The user gets the
        /// current plate, and BLContext.User is recorded as the last password changer, so a
        /// logged-in context is required.
        /// </summary>
        public WpfUser Create(string userName, byte[] pwdRaw, string roleSchema, string remark)
        {
            CheckUsername(userName);
            var user = new WpfUser(userName, pwdRaw)
                           {
                               RoleSchema = roleSchema,
                               Remark = remark,
                               Spell = Converter.GetPinYin(userName),
                               Domain = string.Empty,
                               PasswordChangeUser_ID = BLContext.User.ID
                           };
            user.Plate_ID = PlateManager.CurrentPlateID;
            Session.AddNew(user);
            return user;
        }

        private static void CheckUsername(string userName)
        {
        }

        public void Delete(WpfUser user)
        {
            if (user.IsSystem || user.IsUserAdmin || user.IsInternal) throw new WpfException("{0}帐号不允许删除", user.Name);
            // Along with the user row, the user's profile and every UserRole row with this user's
            // ID are removed through the same session.
            Session.AddDelete(user);

            //删除关联的UserProfile
            BIFactory.Create<IUserProfileBL>(BCWrapClassType.Ioc, this).Delete(user);

            //删除关联的UserRole表
            var delete = new DQDeleteDom(typeof(WebPluginFramework.Security.UserRole));
            delete.Where.Conditions.Add(DQCondition.EQ("UserID", user.ID));
            Session.ExecuteNonQuery(delete);
        }

        /// <summary>
        /// Returns null when no user has that name. Callers such as Start and Stop check for that.
        /// </summary>
        public WpfUser Get(string userName)
        {
            var query = new DmoQuery(typeof(WpfUser));
            query.Where.Conditions.Add(DQCondition.EQ("Name", userName));
            return (WpfUser)Session.ExecuteScalar(query);
        }

        public WpfUser GetByID(long userID)
        {
            return (WpfUser)Dmo.Load(Session, typeof(WpfUser), userID);
        }

        public void ChangePassword_Admin(WpfUser user, string newPwd)
        {
            // No old-password check is done here; ChangePassword adds one. Every change resets
            // PasswordLoginCount to 0 and stamps the changer and the date.
            user.Password = EncodePwd(newPwd);
            user.PasswordLoginCount = 0;
            user.PasswordChangeUser_ID = BLContext.User.ID;
            user.PassswordChangeDate = BLContext.Today;
            Session.AddUpdate(user);

            //记录历史
            var history = new UserPasswordHistory();
            // Each change also appends a history row holding the new hash.
            history.User_ID = user.ID;
            history.Password = user.Password;
            Session.Insert(history);
        }

        public void ChangePassword(WpfUser user, string newPwd, string oldPwd)
        {
            // Plain strings are compared before hashing, so reusing the same text is rejected
            // before the stored hash is read.
            if (newPwd == oldPwd)
            {
                throw new Exception("新旧密码相同不需要更改");
            }

            //检查旧密码
            byte[] encodedOldPwd = EncodePwd(oldPwd);
            // An EncodePwd digest is always 16 bytes, so this holds for any hash produced by
            // EncodePwd. The loop that follows compares byte by byte.
            PCheck.Assert(user.Password.Length == encodedOldPwd.Length);
            for (int i = 0; i < encodedOldPwd.Length; i++)
            {
                if (encodedOldPwd[i] != user.Password[i])
                    throw new ApplicationException("旧密码错误");
            }

            ChangePassword_Admin(user, newPwd);
        }

        public void Stop(WpfUser user)
        {
            // userAdmin is not protected here, unlike in Delete.
            if (user.IsSystem || user.IsInternal)
            {
                throw new WpfException(user.Name + "帐号不允许停用");
            }
            user.Stopped = true;
            Session.AddUpdate(user);
        }

        public void Start(WpfUser user)
        {
            // Re-enabling performs no account checks.
            user.Stopped = false;
            Session.AddUpdate(user);
        }

        public bool Exist(string userName)
        {
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Where.Conditions.Add(DQCondition.EQ("Name", userName));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            // Selects only the ID of the first match. A non-null scalar means the name exists.
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            return Session.ExecuteScalar(query) != null;
        }

        public void SetRemark(WpfUser user, string remark)
        {
            user.Remark = remark;
            Session.AddUpdate(user);
        }

        public void SetRoleSchema(WpfUser user, string roleSchema)
        {
            if (user.IsSystem || user.IsInternal)
            {
                throw new WpfException(user.Name + "帐号不允许改变类型");
            }
            user.RoleSchema = roleSchema;
            Session.AddUpdate(user);
            //非常可怜的修改内存中的User的方式
            foreach (var cachedUser in Wpf.UsersCache.GetUsers())
            {
                // Users already loaded in Wpf.UsersCache get the new schema and a cleared
                // RoleCache, so role data cached under the old schema is not reused for them.
                if (cachedUser.ID == user.ID)
                {
                    cachedUser.RoleCache = null;
                    cachedUser.RoleSchema = roleSchema;
                }
            }
        }

        public WpfUser Create(string name, string pwd, string roleSchema, string remark)
        {
            return Create(name, EncodePwd(pwd), roleSchema, remark);
        }

        public long[] GetIDsByNames(string[] userNames)
        {
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            // The names are embedded as quoted SQL literals built by GetListExpression, not as
            // parameters.
            query.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("Name"), GetListExpression(userNames)));
            var result = new List<long>();
            using (IDQDataReader reader = Session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    result.Add((long)reader[0]);
                }
            }
            // A count mismatch is diagnosed in this order: first an unknown name, then a repeated
            // name, else a generic error. Example: ["a","a"] where "a" exists returns one ID;
            // Exist passes, then at i = 0 LastIndexOf returns 1, so the duplicate error is thrown.
            if (result.Count != userNames.Length)
            {
                foreach (var name in userNames)
                {
                    if (!Exist(name)) throw new Exception(string.Format("用户{0}在系统中不存在", name));
                }
                for (int i = 0; i < userNames.Length; i++)
                {
                    string name = userNames[i];
                    if (Array.LastIndexOf(userNames, name) != i)
                        throw new Exception(string.Format("用户名{0}重复", name));
                }
                throw new Exception("传入的用户名与得到的用户ID数量不一致");
            }
            // IDs are appended in reader order. The code does not reorder them to line up with
            // userNames.
            return result.ToArray();
        }

        /// <summary>
        /// 返回所有未被停用的用户ID列表
        /// </summary>
        public long[] GetUserIDs()
        {
            var result = new List<long>();
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            using (IDQDataReader reader = Session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    result.Add((long)reader[0]);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 返回所有未被停用的用户名列表
        /// </summary>
        public string[] GetUserNames()
        {
            var result = new List<string>();
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Columns.Add(DQSelectColumn.Field("Name"));
            query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));            
            using (IDQDataReader reader = Session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    result.Add((string)reader[0]);
                }
            }
            return result.ToArray();
        }

        private static IDQExpression[] GetListExpression(IEnumerable<string> names)
        {
            List<IDQExpression> exps = new List<IDQExpression>();
            foreach (string item in names)
            {
                // Quotes each name as a SQL string literal, doubling embedded single quotes so a'b
                // becomes 'a''b', and turns null into ''.
                exps.Add(DQExpression.Snippet<string>("'" + (item ?? string.Empty).Replace("'", "''") + "'"));
            }
            return exps.ToArray();
        }

        public void SetPlate(WpfUser user, long plateID)
        {
            user.Plate_ID = plateID;
            // Calls Session.Update, where the other setters call AddUpdate.
            Session.Update(user);
        }
    }
}
