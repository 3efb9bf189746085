/*
 * Limits queries to rows whose Organization_ID is 0 or one of the current domain user's
 * organizations, and skips the limit for users in the all-permissions role. The user's
 * organization IDs are registered once per query, or once on the thread's mRootQuery when that is
 * set, as the __OrganizationQueryTable query table. Each limited alias gets an OR condition that
 * tests membership with a raw exists subquery. The type-based AddOrganizationLimit also follows
 * OrganizationLimitedDmoAttribute references, joining each referenced type and limiting it
 * recursively. The generic overload first joins a type T through a given foreign key.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 组织架构工具类
    /// </summary>
    public static class OrganizationUtil
    {
        /// <summary>
        /// 是否不需要数据限制
        /// </summary>
        static bool NoLimit
        {
            get
            {
                // Evaluated on every access, so the current user's role is checked again each time
                // a limit is added, including each recursive call.
                var isInRole = FendaVan.WebPluginFramework.BLContext.User.IsInRole("B3Frameworks.权限树.所有权限");
                return isInRole;
            }
        }


        /// <summary>
        /// Builds an OR of three tests: Organization_ID is 0, optionally the alias's ID is null,
        /// and the field exists in the organization query table. For example, with
        /// hasOrganizationDmoIsReferenced true the list becomes [= 0, ID is null, exists].
        /// </summary>
        static void AddOrganizationLimit(DQueryDom query, JoinAlias joinAlias, bool hasOrganizationDmoIsReferenced)
        {
            DomainUser domainUser = DomainContext.Current.DomainUser;
            RegisterOrganizationQueryTable(query, domainUser);
            var expr = DQExpression.Field(joinAlias, "Organization_ID");
            var orconditions = new List<IDQExpression>()
                                   {
                                       //没有组织架构限制的情况下，允许，没有引用无限制的组织架构
                                       DQCondition.EQ(expr,
                                                      DQExpression.ConstValue(0)),
                                       //引用有限制的组织架构
                                       new SimpleSqlExistCondition(
                                           "select * from __OrganizationQueryTable where ID=@field",
                                           expr)
                                   };
            if (hasOrganizationDmoIsReferenced)
            {
                //没有引用相应的组织架构
                orconditions.Insert(1, DQCondition.IsNull(DQExpression.Field(joinAlias, "ID")));
            }
            query.Where.Conditions.Add(DQCondition.Or(orconditions.ToArray()));
        }

        /// <summary>
        /// Per-thread query that, when not null, receives the organization query table instead of
        /// the query passed in; [ThreadStatic] keeps each thread's value separate.
        /// </summary>
        [ThreadStatic]
        static DQueryDom mRootQuery;
        static DQueryDom RootQuery
        {
            get
            {
                return mRootQuery;
            }
            set
            {
                // The setter rejects assigning the reference that is already stored.
                Forks.Utils.PCheck.Assert(false == object.ReferenceEquals(mRootQuery, value), "RootQuery设置的值同原来的值一样");
                mRootQuery = value;
            }
        }

        /// <summary>
        /// Registration is skipped when the target already has the table, so several limited
        /// aliases in one query share one subquery that selects the user's Organization_ID values
        /// from DomainUser_Rel_Organization, exposed as column ID.
        /// </summary>
        static void RegisterOrganizationQueryTable(DQueryDom outerQuery, DomainUser domainUser)
        {
            if (mRootQuery != null)
            {
                outerQuery = mRootQuery;
            }

            if (outerQuery.QueryTableRegisted(typeof(OrganizationQueryTable)))
            {
                return;
            }

            var query = new DQueryDom(new JoinAlias(typeof(DomainUser_Rel_Organization)));

            query.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", domainUser.ID));
            query.Columns.Add(DQSelectColumn.Field("Organization_ID"));


            outerQuery.RegisterQueryTable(typeof(OrganizationQueryTable),
                                          new string[] { "ID" },
                                          query);
        }

        /// <summary>
        /// 注册组织机构查询表
        /// </summary>   
        public static void RegisterOrganizationQueryTable(DQueryDom outerQuery)
        {
            RegisterOrganizationQueryTable(outerQuery, DomainContext.Current.DomainUser);
        }

      

        /// <summary>
        /// 添加组织架构限制，本方法是可能会递归调用的（如果Dmo被组织架构相关联的Dmo所引用的话）
        /// </summary>
        /// <param name="query"></param>
        /// <param name="dmoType"></param>
        /// <param name="dmoTypeAlias"></param>
        /// <param name="hasOrganizationDmoIsReferenced"></param>
        public static void AddOrganizationLimit(DQueryDom query, Type dmoType, JoinAlias dmoTypeAlias = null, bool hasOrganizationDmoIsReferenced = false)
        {
            if (NoLimit)
                return;
            if (dmoTypeAlias == null)
            {
                dmoTypeAlias = query.From.RootSource.Alias;
            }

            // The alias must have no DmoSource, or one whose class matches dmoType's DataForm
            // class.
            Forks.Utils.PCheck.Assert(dmoTypeAlias.DmoSource == null ||
                   dmoTypeAlias.DmoSource.DmoClass == DFInfo.Get(dmoType).DFClass,
                   "Dmo对象类型与表别名不匹配");
            if (TypeUtil.IsOrganizationLimit(dmoType))
            {
                AddOrganizationLimit(query, dmoTypeAlias, hasOrganizationDmoIsReferenced);                
            }

            // Attributes are read with inheritance. Each one joins its JoinedType on ID equal to
            // the SelfKey field under the alias __{alias or type name}_{SelfKey}, e.g. an unnamed
            // alias on type Order with SelfKey Store_ID gives __Order_Store_ID. The joined type is
            // then limited recursively with the referenced flag set.
            var attrs = dmoType.GetCustomAttributes(typeof(OrganizationLimitedDmoAttribute), true);
            foreach (OrganizationLimitedDmoAttribute attr in attrs)
            {
                //没有alias的时候，把自己当作查询条件连接
                var fromAliasName = string.IsNullOrEmpty(dmoTypeAlias.Alias) ? dmoType.Name : dmoTypeAlias.Alias;
                var aliasName = string.Format("__{0}_{1}", fromAliasName, attr.SelfKey);
                var organization = new JoinAlias(aliasName, attr.JoinedType);
                query.From.AddJoin(JoinType.From, new DQDmoSource(organization),
                                        DQCondition.EQ(organization, "ID", dmoTypeAlias, attr.SelfKey));                
                AddOrganizationLimit(query, attr.JoinedType, organization, true);
               
            }
        }

        /// <summary>
        /// 添加组织架构限制
        /// </summary>
        /// <typeparam name="T">组织机构限制类型</typeparam>
        /// <param name="query">查询对象</param>
        /// <param name="foreginKey">指定的公司字段名，一般为Company_ID</param>
        /// <param name="foreginKeyOwner">组织机构字段所在的查询表别名，若值为Null,其默认为主表别名</param>
        public static void AddOrganizationLimit<T>(DQueryDom query, string foreginKey, JoinAlias foreginKeyOwner = null)
            where T : IOrganizationLimit
        {
            if (NoLimit)
                return;
            if (foreginKeyOwner == null)
            {
                foreginKeyOwner = query.From.RootSource.Alias;
            }
            // Joins T on T.ID equal to foreginKey of the owner alias, which defaults to the root
            // source, then limits that alias with the referenced flag false, so no null-ID branch
            // is added.
            var organization = new JoinAlias(typeof(T));
            query.From.AddJoin(JoinType.From, 
                        new DQDmoSource(organization),
                        DQCondition.EQ(organization,  "ID", foreginKeyOwner, foreginKey));
            AddOrganizationLimit(query, typeof(T), organization, false);
        }




        [Serializable]
        class SimpleSqlExistCondition : ICloneable, IDQExpression, IDQueryDom
        {
            string mSelectSql;
            DQFieldRefExpression mOuterFieldExpression;

            public SimpleSqlExistCondition(string selectSql, IDQExpression outerExpression)
            {
                mSelectSql = selectSql;
                mOuterFieldExpression = outerExpression as DQFieldRefExpression;
                if (mOuterFieldExpression == null)
                {
                    throw new Exception("传入的外部表达式为空或不是字段");
                }

            }
            /// <summary>
            /// 未实现
            /// </summary>
            /// <param name="joinMan"></param>
            /// <returns></returns>
            public Forks.EnterpriseServices.SqlDoms.ISqlDom Build(JoinManager joinMan)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Only the outer field takes part in join resolution; the raw SQL is not inspected.
            /// </summary>
            public void ResolveJoin(JoinManager joinMan)
            {
                mOuterFieldExpression.ResolveJoin(joinMan);
            }

            public Type ExpressionType
            {
                get { throw new NotSupportedException(); }
            }
            public object Clone()
            {
                return new SimpleSqlExistCondition(mSelectSql, (IDQExpression)mOuterFieldExpression.Clone());
            }

            public void Accept(IDQueryDomVisitor visitor)
            {
                visitor.VisitLiteral(new DQLiteralExpression("exists(", typeof(string)));
                // Splitting at @field leaves n+1 pieces for n placeholders, and the field is
                // emitted before every piece but the first. The organization SQL splits into
                // 'select … where ID=' and an empty piece, giving exists(select … where
                // ID=<field>).
                var s = mSelectSql.Split(new string[] { "@field" }, StringSplitOptions.None);
                bool first = true;
                foreach (var item in s)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        visitor.VisitFieldRef(mOuterFieldExpression);
                    }
                    visitor.VisitLiteral(new DQLiteralExpression(item, typeof(string)));
                }
                visitor.VisitLiteral(new DQLiteralExpression(")", typeof(string)));
            }
        }

        /// <summary>
        /// The mapped name is the table the exists SQL selects from, and ID matches the column name
        /// registered for the subquery.
        /// </summary>
        [MapToTable("__OrganizationQueryTable")]
        class OrganizationQueryTable
        {
            public long ID { get; set; }
        }

    }
}
