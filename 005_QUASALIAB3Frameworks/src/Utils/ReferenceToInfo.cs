/*
 * Immutable pair of an entity type and the name of its foreign-key field; the constructor sets
 * both, and outside code can only read them.
 */
using System;
using Newtonsoft.Json;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 多关联表查询树类型参考信息
    /// </summary>
    public class ReferenceToInfo
    { 
        public ReferenceToInfo ( Type entityType, string foreignKey)
	    {
            EntityType = entityType;
            ForeignKey = foreignKey;
	    }

        public Type EntityType { get; private set; }
        public string ForeignKey { get; private set; }
    }


}
