/*
 * Configuration-item attribute whose constructor only presets SwitchedVarName to DomainID;
 * B3FrameworksConfig applies it to IgnoreClosedCheckBillTypes.
 */
namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 定义一个板块配置项属性，板块配置项的变量名自动为 DomainID
    /// </summary>
    public class DomainConfigurationItemAttribute : global::Forks.Utils.Configuration.ConfigurationItemAttribute
    {
        public DomainConfigurationItemAttribute()
        {
            this.SwitchedVarName = "DomainID";
        }
    }
}
