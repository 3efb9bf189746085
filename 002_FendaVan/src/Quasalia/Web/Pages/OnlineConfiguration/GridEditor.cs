/*
 * Read-only grid editor that supplies the online configuration grid with ConfigItem rows. On first
 * use it registers every configuration-enabled type from the adjustable-module assemblies. It then
 * converts each feature-enabled configuration item into a ConfigItem, taking the group,
 * description and default value from its metadata, and caches that list statically. Each GetData
 * call filters the cached list by domain, by a text filter and by group, reading the filter and
 * group through the two callbacks given at construction. Static helpers format list and dictionary
 * values as text and list the distinct non-empty groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Configuration;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Plugins;

namespace Quasalia.Web.Pages.OnlineConfiguration
{
	/// <summary>
	/// Deletion, selection and inline editing all report false. Values change only through the edit
	/// dialog column that MainPage adds.
	/// </summary>
	internal sealed class GridEditor : IDFCollectionEditor
	{
		/// <summary>
		/// The callbacks are called on every GetData, so each bind sees the current filter text and
		/// group selection rather than values captured here.
		/// </summary>
		public GridEditor(Func<string> GetFilterString, Func<string> getSelectedGroup)
		{
			_filterString = GetFilterString;
		    _getSelectedGroup = getSelectedGroup;
		}

		public bool AllowDeletion
		{
			get { return false; }
		}

		public bool CanDelete(object obj)
		{
			return false;
		}

		public bool CanSelect(object obj)
		{
			return false;
		}

		public Type DFClass
		{
			get { return typeof (ConfigItem); }
		}

		public IList GetData()
		{
			IEnumerable<ConfigItem> items = AllConfigItems;
			String filterString = _filterString();
			
            var value = Config.Current["DomainID"];
		  // When DomainID is "0", only items whose runtime type is not exactly
		  // SwitchedConfigurationItem are kept. Any other value keeps only those of exactly that
		  // type, so subclasses always fall on the first side.
		  if (value.ToString()=="0")
		  {
               items = items.Where(item => !(item.Source.GetType() == typeof(SwitchedConfigurationItem)));
		  }
		  else
		  {
                  items = items.Where(item => item.Source.GetType() == typeof(SwitchedConfigurationItem));
          }
			if(!string.IsNullOrEmpty(filterString))
				items = items.Where(x => x.LogicName.Contains(filterString) || Converter.GetPinYin(x.LogicName).Contains(filterString));
			var selectGroup = _getSelectedGroup();
			if (!string.IsNullOrEmpty(selectGroup))
                items = items.Where(item => item.Group == selectGroup).ToList();

			// LINQ sorts are stable, so the second sort puts groups in descending order while
			// names stay ascending within each group.
			items = items.OrderBy(x => x.Name).OrderByDescending(x => x.Group);

			return items.ToList();
		}

		private static IEnumerable<BaseConfigurationItem> GetEnabledConfigItems()
		{
			return ConfigurationCenter.Default.Where(IsFeatureEnabled);
		}

		/// <summary>
		/// An item is kept when FeatureUtil.FeaturesEnabled accepts the names of its metadata
		/// entries in the BindToFeature catalog.
		/// </summary>
		private static bool IsFeatureEnabled(BaseConfigurationItem item)
		{
			var featureNames =
				item.Metadatas.Where(x => x.Catalog == "BindToFeature").Select(x => x.Name).ToList();

			return FeatureUtil.FeaturesEnabled(featureNames);
		}

		/// <summary>
		/// Built once and shared by every GridEditor for the life of the application domain, so
		/// later feature or registration changes are not picked up.
		/// </summary>
		private static List<ConfigItem> mAllConfigItems;

		private static List<ConfigItem> AllConfigItems
		{
			get
			{
				return Converter.CreateIfNull(ref mAllConfigItems, () =>
				{
					RegisterAllConfigurationClass();
					var items = new List<ConfigItem>();
					foreach (var configItem in GetEnabledConfigItems())
					{
						var item = new ConfigItem();
						item.Source = configItem;
						item.Name = configItem.Name;
						item.DataType = configItem.DataType;
						item.LogicName = configItem.LogicName;
						// The group, description and default value each take the Name of the first
						// metadata entry in their catalog, or null when there is none.
						item.Group = configItem.Metadatas.Where(
										sourceItem => sourceItem.Catalog == "ConfigurationItemGroup")	
													.Select(sourceItem => sourceItem.Name)
													.FirstOrDefault();
						item.Description = configItem.Metadatas.Where(sourceItem =>
											  sourceItem.Catalog ==
											  "ConfigurationItemDescription")
											  .Select(sourceItem => sourceItem.Name).FirstOrDefault();
						item.DefaultValue = configItem.Metadatas.Where(sourceItem =>
											  sourceItem.Catalog ==
											  "ConfigurationItemDefaultValue")
											  .Select(sourceItem => sourceItem.Name).FirstOrDefault();
						// Only non-empty texts are passed to ProcessResString; DefaultValue is
						// kept as read.
						if (!string.IsNullOrEmpty(item.LogicName))
							item.LogicName = DataFormUtil.ProcessResString(item.LogicName);
						if (!string.IsNullOrEmpty(item.Group))
							item.Group = DataFormUtil.ProcessResString(item.Group);
						if (!string.IsNullOrEmpty(item.Description))
							item.Description = DataFormUtil.ProcessResString(item.Description);
						items.Add(item);
					}
					return items;
				});
			}
		}

		private static bool mRegistered;

		private static void RegisterAllConfigurationClass()
		{
			// The flag is set only after all assemblies are processed.
			if (mRegistered) return;
			var assemblies = PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.AdjustableModule);
            // Parallel.ForEach returns only when every assembly has been scanned. If any Register
            // call throws, the exception surfaces as an AggregateException, mRegistered stays
            // false, and the next call rescans all assemblies.
            System.Threading.Tasks.Parallel.ForEach(assemblies, asm =>
			{
				var clzs = ReflectionUtil.GetMarkedTypes(asm, typeof(ConfigurationEnabledAttribute), false, true, true);
				foreach (var clz in clzs)
				{
					ConfigurationUtil.Register(clz);
				}
			});
			mRegistered = true;
		}

		public bool IsEditable(IDFField dfFieldInfo, object obj)
		{
			return false;
		}

		private readonly Func<string> _filterString;
		private readonly Func<string> _getSelectedGroup;
        /// <summary>
        /// IList is tested before IDictionary, so a type carrying both flags is formatted as a
        /// list. Every other type falls back to ToString, which throws on a null value.
        /// </summary>
        internal static System.Func<object, string> GetToStringFunc(ItemDataType type)
		{
			if ((type & ItemDataType.IList) == ItemDataType.IList)
				return ListToString;
			if ((type & ItemDataType.IDictionary) == ItemDataType.IDictionary)
				return HashtableToString;
			return x => x.ToString();
		}

		/// <summary>
		/// Elements are joined with single spaces, so a list holding 1, 2 and 3 gives "1 2 3"; null
		/// elements become empty strings in string.Join.
		/// </summary>
		private static string ListToString(object val)
		{
            var list = new List<object>();
			foreach (var item in (IEnumerable)val)
			{
				list.Add(item);
			}
			return string.Join(" ", list);
		}

		private static string HashtableToString(object val)
		{
			// Each entry becomes key:value, and entries are joined with "; " in the dictionary's
			// enumeration order, so a=1 and b=2 give "a:1; b:2".
			return string.Join("; ", ToStringList((IDictionary)val));
		}

		private static IEnumerable<string> ToStringList(IDictionary dict)
		{
			foreach (DictionaryEntry item in dict)
			{
				yield return item.Key + ":" + item.Value;
			}
		}
	
		private static string GetConfigurationItemGroup(BaseConfigurationItem item)
		{
			return
				item.Metadatas.Where(x => x.Catalog == "ConfigurationItemGroup").Select(
					x => x.Name).FirstOrDefault();
		}

        /// <summary>
        /// The groups are raw metadata names not passed through ProcessResString. Unlike
        /// AllConfigItems, this method does not itself call RegisterAllConfigurationClass.
        /// </summary>
        internal static IEnumerable<string> GetEnableGroups()
        {
            return GetEnabledConfigItems().Select(item => GetConfigurationItemGroup(item)).Distinct().Where(s => !string.IsNullOrEmpty(s));
		}
	}
}
