/*
 * Business-logic method that returns every configuration item in ConfigurationCenter.Default as an
 * array of ItemProxy under the "result" key. Its Validators restrict callers to the role
 * "System.系统维护.系统参数".
 */
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework.Configuration 
{
    /// <summary>
    /// 获取所有配置对象
    /// </summary>
    /// <! 逻辑 系统参数 获取所有配置对象/>
    [BLExport]
    public sealed class GetAll : IBLMethod 
    {
        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="context">BL的上下文</param>
        /// <param name="space">方法参数和返回值数据容器</param>
        public void Execute(IBMContext context, DomainSpace space)
        {
            // Enumerates the default configuration center and copies each item's Name, DataType,
            // Value and LogicName into a plain ItemProxy.
            space["result"] = ConfigurationCenter.Default.Select(delegate(BaseConfigurationItem x)
                {
                    // A new proxy is built for each item, so callers get copies of the four fields
                    // rather than the items themselves.
                    return new ItemProxy()
                    {
                        Name = x.Name,
                        DataType = x.DataType,
                        Value = x.Value,
                        LogicName = x.LogicName
                    };
                }).ToArray();//两次转换在Json序列化为字符串时产生异常
        }

        /// <summary>
        /// 定义方法授权
        /// </summary>
        public IEnumerable<IBLValidator> Validators
        {
            // Returns the same single-role validator array on every call, because the field is
            // initialised once per instance.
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
