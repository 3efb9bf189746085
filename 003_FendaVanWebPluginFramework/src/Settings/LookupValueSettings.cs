/*
 * Serves lookup type definitions stored as DFXaml files named after their numeric ID, such as
 * 12.xml, under a LookupValues subfolder of the configuration folder. GetAll lists the IDs from
 * the file names, and TryGetType loads one definition on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.Settings
{
    sealed class LookupValueSettings : ILookupSettings
    {
        readonly string ConfigFolder;

        public LookupValueSettings()
        {
            // The folder path is fixed when the object is built.
            ConfigFolder = Path.Combine(Wpf.Settings.ConfigFolder, "LookupValues");
        }

        static LookupType LoadLookupType(string f)
        {
            try
            {
                return (LookupType)DFXamlUtil.Load(FS.OpenRead(f));
            }
            catch (ForksLibException e)
            {
                // Load failures are rethrown as FileLoadException naming the file, with the
                // original kept as inner exception.
                throw new FileLoadException("Bad lookup value settings file: " + f, e);
            }
        }

        string ResovleFile(ushort typeid)
        {
            return Path.Combine(ConfigFolder, typeid + ".xml");
        }

        #region ILookupSettings Members

        public IEnumerable<ushort> GetAll()
        {
            if (FS.DirectoryExists(ConfigFolder) == false)
                return EnumerableUtil.Null<ushort>();

            // The query is deferred, so a file name that is not a 16-bit unsigned number, such as
            // abc.xml or 70000.xml, throws only when the result is enumerated.
            return from f in FS.GetFiles(ConfigFolder, "*.xml")
                   select UInt16.Parse(Path.GetFileNameWithoutExtension(f));
        }

        public bool TryGetType(ushort typeid, out LookupType type)
        {
            var f = ResovleFile(typeid);
            if (FS.FileExists(f) == false)
            {
                type = null;
                return false;
            }

            type = LoadLookupType(f);
            return true;
        }

        #endregion
    }


}
