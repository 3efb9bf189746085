/*
 * Display formatter for a short dmo type ID property. The ID is resolved to its dmo type, and the
 * formatter shows that type's localized logic name, preceded by the prefix from any
 * AssemlbyDmoPromptNamePrefixAttribute on the type's assembly.
 */
using System;
using System.Collections.Concurrent;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.Attributes
{
	[AttributeUsage(AttributeTargets.Property,AllowMultiple=false,Inherited=false)]
	public class B3DmoTypeIDFormaterAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater
	{
		/// <summary>
		/// Shared by every property that uses this attribute. Each ID is resolved once, and
		/// unresolved IDs are cached too, as UnknownDmoTypeID followed by the number.
		/// </summary>
		private static ConcurrentDictionary<short, string> mCache = new ConcurrentDictionary<short, string>();
		private static string getLogicName(short dmoTypeID)
		{
			Type dmoType;
			if (!DmoTypeIDAttribute.TryResolveID(dmoTypeID, out dmoType))
			{
				return "UnknownDmoTypeID" + dmoTypeID;
			}
			string logicName = LogicNameAttribute.GetLogicName(dmoType);
			logicName = DataFormUtil.ProcessResString(logicName);
			var ass = dmoType.Assembly;
			var attr = ReflectionUtil.EGetAttribute<AssemlbyDmoPromptNamePrefixAttribute>(ass);
			if (attr != null)
			{
				logicName = attr.Prefix + logicName;
			}
			return logicName;
		}

		public string ToDisplay(object fieldValue)
		{
			var id = (short?)fieldValue;
			// Null and 0 both render as empty text and never reach the cache.
			if (id == null || id.Value == 0)
			{
				return string.Empty;
			}
			return mCache.GetOrAdd(id.Value, getLogicName);
		}

		/// <summary>
		/// The attribute instance is itself the formatter.
		/// </summary>
		protected override IDFDisplayFormater Create()
		{
			return this;
		}
	}
}
