/*
 * Loads content template descriptions from the XML files in the ContentTemplateInfo subfolder of
 * the configuration folder and caches them as a dictionary keyed by name. Each description has a
 * name, a description, and lists of child templates and variables stored as NameDescription pairs.
 * Find looks a template up by name in that cached set.
 */
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Forks.Utils.Caching;
using Forks.Utils.IO;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks
{
	public class NameDescription
	{
		public NameDescription(string name)
		{
			Name = name;
		}

		public NameDescription(string name, string description)
		{
			Name = name;
			Description = description;
		}

		private NameDescription() { }
		public string Name { get; set; }
		public string Description { get; set; }
	}
	public class ContentTemplateInfo
	{
		public string Name { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// Both lists are untyped ArrayLists; AddChild and AddVariable add only NameDescription
		/// items.
		/// </summary>
		private readonly ArrayList mChildTemplates = [];
		private readonly ArrayList mVariables = [];

		public ArrayList ChildTemplates { get { return mChildTemplates; } }
		public ArrayList Variables { get { return mVariables; } }
		public void AddChild(string name, string description)
		{
			mChildTemplates.Add(new NameDescription(name, description));
		}
		public void AddVariable(string name, string description)
		{
			mVariables.Add(new NameDescription(name, description));
		}

		/// <summary>
		/// The key is created once per process, and the loader below runs again only when the cache
		/// has no entry under it.
		/// </summary>
		static readonly string mCacheKey = CacheManager.NewCacheKey();
		public static Dictionary<string, ContentTemplateInfo> Infos
		{
			get
			{ 
				return CacheManager.GetOrSet(mCacheKey, _ =>
				{
					string folder = Path.Combine(FendaVan.WebPluginFramework.Wpf.Settings.ConfigFolder, "ContentTemplateInfo");
					// A missing folder yields an empty dictionary, returned through the same cache
					// path as a loaded one.
					if (!FS.DirectoryExists(folder)) return [];

					Dictionary<string, ContentTemplateInfo> result = [];
					foreach (string fileName in FS.GetFiles(folder, "*.xml", SearchOption.TopDirectoryOnly))
					{
						// Each file must load as a list whose items are ContentTemplateInfo; a
						// file that loads as null is skipped.
						var loaded = (IList)DFXamlUtil.Load(FS.OpenRead(fileName));
						if (loaded == null) continue;

						foreach (ContentTemplateInfo item in loaded)
						{
							// Add throws if two templates share a Name, whether in the same file
							// or in different files.
							result.Add(item.Name, item);
						}
					}
					return result;
				});
			}
		}

		public static ContentTemplateInfo Find(string name)
		{
			// Scans the entries one by one with ordinal string equality and returns null when no
			// name matches.
			foreach (var item in Infos)
			{
				if (item.Key == name) return item.Value;
			}
			return null;
		}


	}
}
