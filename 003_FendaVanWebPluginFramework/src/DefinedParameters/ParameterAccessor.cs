/*
 * Reads typed values of defined parameters: each lookup takes the value held by the default
 * ConfigurationCenter and, when that is null, falls back to the parameter's DefaultValue, which
 * the ParameterManager supplies.
 */
using System;
namespace FendaVan.WebPluginFramework.DefinedParameters
{
	using Forks.Utils;
	using Forks.Utils.Collections;
	using Forks.Utils.Configuration;

	public class ParameterAccessor
	{
		readonly ParameterManager mManager;
		IOnLoadObjectCache<string, object> mDefaultValueCache;

		internal ParameterAccessor(ParameterManager manager)
		{
			mManager = manager;
			// Defaults are loaded by name through the manager, so reading an undefined name ends
			// in the manager's WpfException.
			mDefaultValueCache = new OnLoadObjectCache<string, object>(x => mManager.GetParameter(x).DefaultValue);
		}

		object GetValue(string name)
		{
			return ConfigurationCenter.Default[name].Value ?? GetDefaultValue(name);
		}

		public int AsInt32(string name)
		{
			// Unboxing needs the stored object to be exactly an int; if both value and default are
			// null this throws, while AsString would return null.
			return (int)GetValue(name);
		}

		object GetDefaultValue(string name)
		{
			return mDefaultValueCache[name];
		}

		public bool AsBool(string name)
		{
			return (bool)GetValue(name);
		}

		public DateTime AsDateTime(string name)
		{
			return (DateTime)GetValue(name);
		}

		public string AsString(string name)
		{
			return (string)GetValue(name); 
		}
	}
}
