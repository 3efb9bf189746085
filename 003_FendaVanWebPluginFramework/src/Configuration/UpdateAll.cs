/*
 * Writes values back into ConfigurationCenter.Default from the ItemProxy array passed under
 * "items", matching each entry by Name. It then raises one change notification, and it requires
 * the same system-parameter role as GetAll.
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework.Configuration 
{
    /// <summary>
    /// 更新所有配置对象值
    /// </summary>
    /// <! 逻辑 系统参数 更新所有配置对象值/>
    [BLExport]
    public sealed class UpdateAll : IBLMethod 
    {
        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="context">BL的上下文</param>
        /// <param name="space">方法参数和返回值数据容器</param>
        public void Execute(IBMContext context, DomainSpace space)
        {
            // The cast throws if "items" holds anything other than an ItemProxy array.
            var current = (ItemProxy[])space["items"];
            foreach (var item in current)
            {
                // Only Name and Value are read from each proxy; DataType and LogicName sent by the
                // caller are ignored.
                ConfigurationCenter.Default[item.Name].Value = item.Value;
            }
            // Raised once after the whole loop, so listeners see all updated values together
            // rather than one change per item.
            ConfigurationCenter.Default.RaiseChanged();
        }

        /// <summary>
        /// 定义方法授权
        /// </summary>
        public IEnumerable<IBLValidator> Validators
        {
            get { return this.mValidators; }
        }

        /// <summary>
        /// 验证器
        /// </summary>
        private IEnumerable<IBLValidator> mValidators = new RoleValidator[] {
            new RoleValidator("System.系统维护.系统参数")
        };
    }
}
