using System;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Put on an assembly, fills a new database of the platform with its first rows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public abstract class WpfUnitDbInitAttribute : Attribute
    {
        public abstract void Init(TransactionContext sessionContext);
    }
}
