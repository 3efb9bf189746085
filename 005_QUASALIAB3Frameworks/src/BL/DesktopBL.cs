/*
 * Manages a per-user desktop of menu icons and their display order. A desktop is keyed by user and
 * domain: users outside a domain get Domain_ID 0, domain users get their domain's ID, and a
 * missing desktop is inserted on first request. Icons are linked by desktop ID and menu identity;
 * adding one gives it a higher index, reordering shifts lower-indexed icons down, and listing
 * returns them sorted by Index. A shared instance is exposed through the static Instance field.
 */
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 桌面
    /// </summary>
    public class DesktopBL :BusinessClass,IDesktopBL
    {
        Desktop GetOrCreateUserDesktop(FendaVan.WebPluginFramework.WpfUser user)
        {
            // Domain_ID 0 marks the desktop as belonging to the user outside any domain.
            Desktop dmo = InnerBLUtil.GetSingleDmo<Desktop>(Session, new System.Tuple<string, object>("User_ID", user.ID), new System.Tuple<string, object>("Domain_ID", 0));
            if (dmo == null)
            {
                dmo = new Desktop() { User_ID = user.ID };
                Session.Insert(dmo);
            }
            return dmo;
        }

        Desktop GetOrCreateDomainUserDesktop(DomainUser domainUser)
        {
            // Domain_ID.Value requires the domain user to have a domain set.
            Desktop dmo = InnerBLUtil.GetSingleDmo<Desktop>(Session, new System.Tuple<string, object>("User_ID", domainUser.User_ID), new System.Tuple<string, object>("Domain_ID", domainUser.Domain_ID.Value));
            if (dmo == null)
            {
                dmo = new Desktop() { User_ID = domainUser.User_ID, Domain_ID = domainUser.Domain_ID.Value };
                Session.Insert(dmo);
            }
            return dmo;
        }

        /// <summary>
        /// 获取当前用户的桌面
        /// </summary>
        /// <returns></returns>
        public Desktop GetOrCreateCurrentUserDefaultDesktop()
        {
            // The current user's role schema decides whether the domain-specific or the plain user
            // desktop is used.
            if (DomainUtil.IsInDomainUser(FendaVan.WebPluginFramework.BLContext.User.RoleSchema))
            {
                return GetOrCreateDomainUserDesktop(DomainContext.Current.DomainUser);
            }
            else
            {
                return GetOrCreateUserDesktop(FendaVan.WebPluginFramework.BLContext.User);
            }
        }

        /// <summary>
        /// 从桌面上移除菜单
        /// </summary>
        /// <param name="desktop"></param>
        /// <param name="menuIdentity"></param>
        public void RemoveIcon(Desktop desktop,string menuIdentity)
        {
            // Deletes by desktop and menu identity in one statement; when nothing matches, nothing
            // is deleted.
            DQDeleteDom del = new DQDeleteDom(typeof(DesktopIcon));
            del.Where.Conditions.Add(DQCondition.EQ("Desktop_ID", desktop.ID));
            del.Where.Conditions.Add(DQCondition.EQ("MenuIdentity", menuIdentity));
            Session.ExecuteNonQuery(del);
        }

        /// <summary>
        /// 添加图标到桌面
        /// </summary>
        /// <param name="desktop"></param>
        /// <param name="menuIdentity"></param>
        /// <param name="name"></param>
        public void AddIcon(Desktop desktop, string menuIdentity,string name)
        {
            // A menu may appear only once per desktop.
            if (InnerBLUtil.ExistsDmo<DesktopIcon>(Session, new System.Tuple<string, object>("Desktop_ID", desktop.ID), new System.Tuple<string, object>("MenuIdentity", menuIdentity)))
            {
                throw new System.Exception("此菜单已经添加到桌面");
            }
            // MaxIndex is raised twice per add when it has a value, and set to 0 then 1 when
            // empty, e.g. null becomes 1 and 4 becomes 6; the new icon takes that value.
            if (desktop.MaxIndex.HasValue) desktop.MaxIndex++;
            else desktop.MaxIndex = 0;
            desktop.MaxIndex++;
            DesktopIcon icon = new DesktopIcon() { Desktop_ID = desktop.ID, MenuIdentity = menuIdentity, Name = name, Index = desktop.MaxIndex.Value };
            Session.Insert(icon);
            // The desktop is updated so the raised MaxIndex persists for the next add.
            Session.Update(desktop);
        }

        /// <summary>
        /// 获取当前用户的默认桌面图标
        /// </summary>
        /// <returns></returns>
        public List<DesktopIcon> GetCurrentUserDefaultDesktopIcons()
        {
            // May insert the desktop as a side effect if the current user has none.
            Desktop desktop = GetOrCreateCurrentUserDefaultDesktop();
            DmoQuery query = new DmoQuery(typeof(DesktopIcon));
            query.Where.Conditions.Add(DQCondition.EQ("Desktop_ID", desktop.ID));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("Index"));
            return Session.ExecuteList(query).Cast<DesktopIcon>().ToList();
        }

        /// <summary>
        /// 设置图标顺序
        /// </summary>
        /// <param name="desktop"></param>
        /// <param name="menuIdentity"></param>
        /// <param name="beforeMenuIdentity"></param>
        public void BeforeIcon(Desktop desktop, string menuIdentity, string beforeMenuIdentity)
        {
            // Both icons must exist on this desktop, since their Index values are read directly.
            DesktopIcon icon = QUASALIA.B3Frameworks.Utils.InnerBLUtil.GetSingleDmo<DesktopIcon>(Session, new System.Tuple<string, object>("Desktop_ID", desktop.ID), new System.Tuple<string, object>("MenuIdentity", menuIdentity));
            DesktopIcon beforeIcon = QUASALIA.B3Frameworks.Utils.InnerBLUtil.GetSingleDmo<DesktopIcon>(Session, new System.Tuple<string, object>("Desktop_ID", desktop.ID), new System.Tuple<string, object>("MenuIdentity", beforeMenuIdentity));
            // Places the moved icon just before the target, then shifts every other icon below the
            // target down by one. E.g. with A=1, B=2, C=3, moving C before B sets C to 1 and A to
            // 0, giving the order A, C, B.
            icon.Index = beforeIcon.Index - 1;
            DQUpdateDom update = new DQUpdateDom(typeof(DesktopIcon));
            update.Columns.Add(new DQUpdateColumn("Index", DQExpression.Subtract(DQExpression.Field("Index"), DQExpression.ConstValue(1))));
            update.Where.Conditions.Add(DQCondition.EQ("Desktop_ID", desktop.ID));
            // The moved icon is excluded so the bulk shift does not change the index just assigned
            // to it.
            update.Where.Conditions.Add(DQCondition.InEQ("MenuIdentity", menuIdentity));
            update.Where.Conditions.Add(DQCondition.LessThan("Index", beforeIcon.Index));
            Session.ExecuteNonQuery(update);
            Session.Update(icon);
        }

        /// <summary>
        /// Created through BIFactory rather than by constructing the class directly.
        /// </summary>
        public static IDesktopBL Instance = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IDesktopBL>();
    }
}
