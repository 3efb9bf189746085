/*
 * Class attribute that gives a template name. GetTemplateName returns it for a type, or the type's
 * DataForm logic name when the type lacks the attribute, and caches each answer per type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3Frameworks.Attributes
{
	[AttributeUsage(AttributeTargets.Class,AllowMultiple=false,Inherited=false)]
	public class WeChatDataTemplateNameAttribute : Attribute
	{
		private string mName;

		public string Name
		{
			get { return mName; }
		}

		public WeChatDataTemplateNameAttribute(string name)
		{
			mName = name;
		}

		private static ConcurrentDictionary<Type,string> mCache=new ConcurrentDictionary<Type, string>();

		public static string GetTemplateName(Type type)
		{
			return mCache.GetOrAdd(type, __GetTemplateName);
		}

		private static string __GetTemplateName(Type type)
		{
			// Only an attribute declared directly on the type counts, because inherit is false and
			// base classes are ignored.
			var attr = type.GetCustomAttributes(typeof (WeChatDataTemplateNameAttribute), false).Cast<WeChatDataTemplateNameAttribute>().FirstOrDefault();
			if (attr != null)
			{
				return attr.Name;
			}
			var logicName = DFInfo.Get(type).LogicName;
			return logicName;
		}
	}
}
