/*
 * Owns one family of Dbo classes: their XML definition files in a subfolder of the configured
 * ConfigFolder, the namespace and type ID base used when emitting them, and a cache of generated
 * types. GetType loads a definition with GetDboClass and hands it to DboGen on first request for a
 * name. The constructor adds every manager to a static list that GetAllManagers copies under a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Settings;
using static FendaVan.WebPluginFramework.Wpf;

namespace Quasalia.Dbo
{
	public class DboManager
	{
		public DboManager(string ns, string subFolder, Type baseType, ushort typeIDBase)
		{
			StringUtil.ValidIdentifier(ns);

			mNamespace = ns;
			mBaseType = baseType;
			mTypeIDBase = typeIDBase;
			mConfigFolder = Path.Combine(Settings.ConfigFolder, subFolder);
			// Types are generated lazily through Gen the first time a name is requested from this
			// cache.
			mTypeDict = new OnLoadObjectCache<string, Type>(Gen);

			//注册 Dbo管理器
			lock (Managers)
				Managers.Add(this);
		}

		private static readonly List<DboManager> Managers = new List<DboManager>();

		private readonly string mConfigFolder;
		public string ConfigFolder { get { return mConfigFolder; } }

		private readonly string mNamespace;
		public string Namespace { get { return mNamespace; } }

		private readonly Type mBaseType;
		public Type BaseType { get { return mBaseType; } }

		private readonly ushort mTypeIDBase;
		public ushort TypeIDBase { get { return mTypeIDBase; } }

		public DboClass GetDboClass(string name)
		{
			StringUtil.ValidIdentifier(name);

			var path = Path.Combine(mConfigFolder, name + ".xml");
			try
			{
				var cls = (DboClass)DFXamlUtil.Load(FS.OpenRead(path));
				// The name inside the file must match the file name ignoring case, so "order.xml"
				// may define "Order".
				if (String.Compare(name, cls.Name, StringComparison.OrdinalIgnoreCase) != 0)
					throw new WpfException("Dbo文件名'{0}'和定义名称'{1}'不一致", name, cls.Name);
				return cls;
			}
			catch (FileNotFoundException e)
			{
				throw new WpfException(e, "找不到Bdo '{0}'的定义文件'{1}'", name, path);
			}
			catch (DirectoryNotFoundException e)
			{
				throw new WpfException(e, "找不到Bdo '{0}'的定义文件'{1}'", name, path);
			}
		}

		public IList<string> GetAllNames()
		{
			try
			{
				var result = new List<string>();
				var folderMeta = FolderMetaData.ParseFolder(mConfigFolder, () => new FolderMetaData(String.Empty));
				foreach (var file in folderMeta.GetFilesInOrder("*.xml"))
					result.Add(Path.GetFileNameWithoutExtension(file));
				return result;
			}
			catch (DirectoryNotFoundException)
			{
				// A missing config folder yields the null list instead of an exception.
				return CollectionUtil.GetNullList<string>();
			}
		}

		private readonly IOnLoadObjectCache<string, Type> mTypeDict;

		private Type Gen(string name)
		{
			return DboGen.Gen(this, GetDboClass(name));
		}

		public Type GetType(string name)
		{
			return mTypeDict[name];
		}

		private ushort mLookupTypeIDMin;
		public ushort LookupTypeIDMin
		{
			get { return mLookupTypeIDMin; }
			set { mLookupTypeIDMin = value; }
		}

		private ushort mLookupTypeIDLen;
		public ushort LookupTypeIDLen
		{
			get { return mLookupTypeIDLen; }
			set { mLookupTypeIDLen = value; }
		}

		public IEnumerable<Type> GetTypes()
		{
			foreach (var name in GetAllNames())
				yield return GetType(name);
		}

		public object CreateInstance(string name)
		{
			// The emitted type declares no constructor, so this relies on the default one
			// CreateType supplies, which calls the base parameterless constructor.
			return Activator.CreateInstance(GetType(name));
		}

		public static bool IsDynamicProperty(Type t, string propName)
		{
			// True when the property is declared by t itself, as generated properties are, rather
			// than inherited from the base type; an unknown name throws because GetProperty
			// returns null.
			return t.GetProperty(propName).DeclaringType == t;
		}

		public static DboManager[] GetAllManagers()
		{
			lock (Managers)
				return Managers.ToArray();
		}
	}
}
