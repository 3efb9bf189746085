/*
 * Sets the plugin up at start-up. OnInit scans for TypeIOC and extension-class attributes,
 * registers the Hippo models, then fills ChoiceBoxSettings with data kinds and registers the timer
 * tasks. Each choice-box kind is registered as a lambda that builds its data per request from the
 * request's argument. So the query limits, the user's roles and the division user's
 * permission-tree nodes are all read when a box asks, not at init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.TimerTasks;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Hippo;
using QUASALIA.B3Frameworks.Tasks;
using QUASALIA.B3Frameworks.TimerTasks;
using QUASALIA.B3Frameworks.Utils;
using DataSources = QUASALIA.B3Frameworks.B3FrameworksConsts.DataSources;

[assembly: QUASALIA.B3Frameworks.InitDepartmentWorkFlowDetail]

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// The B3Frameworks plugin (config/plugins/B3Frameworks.xml): registers the TypeIOC hooks and extension objects of
    /// the plugin assemblies, the choice-box data kinds its fields name, its Hippo models and its timer tasks.
    /// </summary>
    sealed class PluginClass : IPluginClass
    {
        public void OnInit()
        {
            TypeIOCAttribute.Scan();
            ExtDmoClassAttribute.Scan();
            HippoUtil.RegisterNoticeListModel();
            HippoUtil.RegisterNoticeViewModel();
            HippoUtil.RegisterUserBasicProfileModel();
            RegisterChoiceBoxDataSources();
            // Read as five cron-style fields, this runs daily at 03:00, and the attachment task
            // below runs half an hour later.
            TimerConfig.Register("0 3 * * *", new TidyDataTasks());
            // Moving attachments out of the database only runs where an external storage is set.
            TimerConfig.Register(() => string.IsNullOrEmpty(new B3FrameworksConfig().AttachmentStorageName.Value) ? null : "30 3 * * *",
                new AttachmentMigrateToExternalTask());
        }

        /// <summary>
        /// "授权" kinds keep to the user's permission tree, "全部" kinds include the stopped records (for queries).
        /// </summary>
        static void RegisterChoiceBoxDataSources()
        {
            // 部门 is the only department kind without the permission-tree limit. The third argument
            // is false only for the 全部 kinds, which include stopped records.
            Register<Department>(DataSources.部门, false, true);
            Register<Department>(DataSources.授权部门, true, true);
            Register<Department>(DataSources.授权部门全部, true, false);
            Register<Employee>(DataSources.授权员工, true, true);
            Register<Employee>(DataSources.授权员工全部, true, false);
            Register<AccountingUnit>(DataSources.授权会计单位, true, true);
            Register<AccountingUnit>(DataSources.授权会计单位全部, true, false);
            Register<Store>(DataSources.授权仓库, true, true);
            Register<Store>(DataSources.授权仓库全部, true, false);
            // Neither limit applies to state categories: no permission-tree filter, and stopped
            // records are included.
            Register<DepartmentWorkFlowStateCategory>(DataSources.流程状态分类全部, false, false);
            // The permission tree itself. Instead of AddOrganizationLimit, BeforeQuery keeps only
            // the nodes linked to the current division user.
            ChoiceBoxSettings.Register(DataSources.授权权限树, arg => new DomainChoiceBoxQueryHelper<Organization>(arg)
            {
                BeforeQuery = query =>
                {
                    // Checked on every query, so a user holding this role sees every node.
                    if (!BLContext.User.IsInRole("B3Frameworks.权限树.所有权限"))
                        query.Where.Conditions.EFieldInList("ID", UserOrganizationIDs());
                }
            }.GetData());
            // Each type list is taken through a delegate when a box searches, not when the kind is
            // registered.
            RegisterTypes(DataSources.缓存对象类型, () => TypeUtil.CacheTableBOInfoList);
            RegisterTypes(DataSources.部门工作流单据类型, () => TypeUtil.AllDepartmentWorkFlowBillBOInfoList);
            RegisterTypes(DataSources.业务方案主单据类型, () => TypeUtil.AllBOInfoList.Where(item => item.EnableBusinessCaseMaster));
            RegisterTypes(DataSources.业务方案协作单据类型, () => TypeUtil.AllBOInfoList.Where(item => item.EnableBusinessCaseSlave));
        }

        static void Register<T>(string dataKind, bool organizationLimit, bool onlyAvailable) where T : IWithinDomain
        {
            // A new helper is built per request with that request's argument. onlyAvailable goes
            // to its constructor, the organization limit to AddOrganizationLimit.
            ChoiceBoxSettings.Register(dataKind,
                arg => new DomainChoiceBoxQueryHelper<T>(arg, onlyAvailable) { AddOrganizationLimit = organizationLimit }.GetData());
        }

        /// <summary>The BO types as logic name and DmoTypeID.</summary>
        static void RegisterTypes(string dataKind, Func<IEnumerable<BOInfo>> types)
        {
            // Types without a TypeID are dropped because the value handed out is that ID as text.
            // For example, LogicName 部门 with TypeID 12 gives the pair (部门, "12").
            ChoiceBoxSettings.Register(dataKind, arg => TypeUtil.SearchBOInfoList(types(), arg.InputArgument)
                .Where(item => item.TypeID.HasValue).Select(item => new WordPair(item.LogicName, item.TypeID.ToString())));
        }

        /// <summary>The permission-tree nodes of the current division user.</summary>
        static List<long> UserOrganizationIDs()
        {
            // Opens a session of its own. ToList runs inside the using block, so the query has
            // finished before the session is disposed.
            using (var session = Dmo.NewSession())
            {
                return InnerBLUtil.GetFieldList<DomainUser_Rel_Organization, long>(session,
                    query => query.Where.Conditions.Add(DQCondition.EQ("DomainUser_ID", DomainContext.Current.DomainUser.ID)), "Organization_ID").ToList();
            }
        }
    }
}
