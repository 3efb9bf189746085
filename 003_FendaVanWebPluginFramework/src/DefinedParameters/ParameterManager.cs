/*
 * Keeps the registry of plugin parameters keyed by full name and mirrors each definition into the
 * default ConfigurationCenter, so ParameterAccessor can read current values there and fall back to
 * DefaultValue from here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Configuration;
using Forks.Utils.TypeDescs;

namespace FendaVan.WebPluginFramework.DefinedParameters
{
	public class ParameterManager
	{
		readonly IDictionary<string, Parameter> mParameters = new Dictionary<string, Parameter>();

		public void Define(Plugin plugin, Parameter param)
		{
			// Names must start with the plugin name and a dot, e.g. plugin "Mail" owns
			// "Mail.Host"; GetParametersByPlugin selects by this same prefix.
			PCheck.Assert(param.Name.StartsWith(plugin.Name + "."),
				"参数'{0}'没有按照 插件名.参数名 的格式命名", param.Name);

			// Dictionary.Add throws on a duplicate name, before any configuration item is
			// registered.
			mParameters.Add(param.Name, param);

			//注册 CFG
			var item = new ConfigurationItem(param.Name,
				ItemDataTypeUtil.ToItemDataType(param.FieldType.NeedDotNetType()),
				null, param.Prompt, param.Metadata);

			ConfigurationCenter.Default.Add(item, false);
		}

		internal bool IsDefined(string name)
		{
			return mParameters.ContainsKey(name);
		}

		internal IList<Parameter> GetParametersByPlugin(Plugin plugin)
		{
			string prefix = plugin.Name + ".";
			return mParameters
				.Where(x => x.Key.StartsWith(prefix, StringComparison.Ordinal))
				.Select(x => x.Value)
				.ToList();
		}

		internal Parameter GetParameter(string name)
		{
			return mParameters.EGetValue(name, x => new WpfException("[ParameterManager] 系统参数'{0}'没有定义", name));
		}
	}
}
