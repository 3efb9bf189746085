/*
 * Base for per-user preference objects whose key ID is supplied from outside with no key
 * generation. It provides an overridable BeforeSave hook that does nothing by default.
 * UserGlobalProfile adds a nullable page size, a drop-list ordering flag and a detailed-error
 * flag.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Attributes;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>用户个性设置基类</summary>
    [Serializable]
    [BOClass]
    [KeyField("ID", KeyGenType.None)]
    [DFClass]
    public abstract class UserProfileBase {

        /// <summary>ID</summary>
        public long ID { get; set; }

        /// <summary>之前</summary>
        /// <param name="context"></param>
        public virtual void BeforeSave(IDmoContext context) {
        }
    }

    /// <summary>系统核心个性化设置</summary>
    [Serializable]
    [LogicName("全局个性设置")]
    public class UserGlobalProfile : UserProfileBase {

        /// <summary>每页显示记录数</summary>
        [LogicName("每页显示记录数")]
        public int? PageSize { get; set; }

        /// <summary>下拉框智能排序</summary>
        [LogicName("下拉框智能排序")]
        [DbColumn(AllowNull = false, DefaultValue = true)]
        public bool DropListSmartOrder { get => mDropListSmartOrder; set => mDropListSmartOrder = value; }
        /// <summary>
        /// The backing field starts at true so that a new object in memory agrees with the column
        /// default of true. A plain auto-property would start at false.
        /// </summary>
        private bool mDropListSmartOrder = true;

        /// <summary>显示详细错误信息</summary>
        [DbColumn(DefaultValue = false)]
        [LogicName("显示详细错误信息")]
        public bool ShowDetailedError { get; set; }
    }
}
