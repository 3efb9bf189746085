/*
 * Extension helpers used across the framework: conditions for DQueryDom queries on bill state and
 * tree position, a role check that tolerates undefined roles, age calculation, and unit-price
 * rounding to the configured number of digits.
 */
using System;
using System.Linq;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;
using Forks.Utils;
using Forks.Utils.Configuration;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.SqlDoms;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks
{
    public static class Extensions
    {
        /// <summary>
        /// Keeps bills whose state is at or above 已审核, so any state ordered after it also passes.
        /// </summary>
        public static void EAddCheckedCondition(this DQueryDom query, JoinAlias bill)
        {
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.GreaterThanOrEqual(DQExpression.Field(bill, Bill.BillStateProperty), DQExpression.ConstValue(NamedValueTemplate.单据状态.已审核)));
        }
        public static void EAddTreeBaseInfoCondition<T>(this DQueryDom query, JoinAlias alias, string treeField, long treeID, IDmoSession session) where T : TreeBaseInfo
        {
            // Reads the Depth of node treeID, then TreeUtil turns that depth into the name of a
            // column on T. The query joins T on alias.treeField and requires that column to equal
            // treeID.
            int treeDepth = InnerBLUtil.GetDmoPropertyByID<T, Int32>(session, "Depth", treeID);
            //根据ID获取树型结构指定节点的Depth属性
            string depthProperty = TreeUtil.GetPropertyByDepth(treeDepth);
            //根据Depth属性得出上一级节点的属性            
            JoinAlias internalAlias = new JoinAlias(typeof(T));
            query.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(internalAlias), DQCondition.EQ(internalAlias, "ID", alias, treeField));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ(internalAlias, depthProperty, treeID));
        }
        public static void EAddTreeBaseInfoCondition<T>(this DQueryDom query, JoinAlias alias, string treeField, long treeID) where T : TreeBaseInfo
        {
            // This overload opens its own session, which is disposed as soon as the depth has been
            // read.
            using (var session = Dmo.NewSession())
            {
                EAddTreeBaseInfoCondition<T>(query, alias, treeField, treeID, session);
            }
        }
        /// <summary>
        /// 计算用户是否包含某一角色，需要区分大小写
        /// </summary>
        /// <param name="user"></param>
        /// <param name="fullRoleName">角色全名</param>
        /// <param name="notExistsAsTrue">如果该角色在角色列表中不存在的话则返回该值</param>
        /// <returns></returns>
        public static bool EIsInRole(this WpfUser user, string fullRoleName, bool notExistsAsTrue = false)
        {
            // If the role is not defined at all, the caller's notExistsAsTrue default decides the
            // result instead of the user's roles.
            if (RoleUtil.IsRoleExists(fullRoleName))
            {
                return user.IsInRole(fullRoleName);
            }
            return notExistsAsTrue;
        }
        /// <summary>
        /// 计算某生日的年龄
        /// </summary>
        /// <param name="birthDate">生日</param>
        /// <returns></returns>
        public static int Age(this DateTime birthDate)
        {
            return Age(birthDate, DateTime.Today);
        }

        public static int Age(this DateTime birthDate, DateTime laterDate)
        {
            // Starts from the difference in years, then subtracts one when the birthday has not
            // yet come around. Example: born 2000-06-15, checked on 2024-06-14, gives 24 - 1 = 23.
            int age = laterDate.Year - birthDate.Year;

            if (age > 0)
            {
                // For a 29 February birth date, AddYears lands on 28 February, so the year is
                // counted on that day.
                age -= Convert.ToInt32(laterDate.Date < birthDate.Date.AddYears(age));
            }
            else
            {
                // A birth date in the same year or later than laterDate gives 0, never a negative
                // age.
                age = 0;
            }

            return age;
        }

        /// <summary>
        /// 使用板块定义的单价舍入方式舍入
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public static Money<MoneyTemplate.单价> EPriceBackCalculationRound(this Money<MoneyTemplate.单价> price)
        {
            // The digit setting is read from a new config instance on every call.
            int round = ((B3FrameworksConfig)new B3FrameworksConfig()).PriceBackCalculationDigit.Value;
            return (Money<MoneyTemplate.单价>)Money.ERound(price.Value, round);
        }

        /// <summary>
        /// 使用板块定义的单价舍入方式舍入
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public static Money<MoneyTemplate.单价>? EPriceBackCalculationRound(this Money<MoneyTemplate.单价>? price)
        {
            // A null price stays null; otherwise the non-nullable overload does the rounding.
            if (price == null) return null;
            return EPriceBackCalculationRound(price.Value);
        }

    }
}
