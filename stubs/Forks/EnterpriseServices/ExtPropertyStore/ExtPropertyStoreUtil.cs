// Stand-in for Forks.EnterpriseServices.ExtPropertyStore, the extended properties of business objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Forks.EnterpriseServices.ExtPropertyStore {

    public interface IExtPropertyService { }

    /// <summary>Keeps the extended properties as files in a folder.</summary>
    public class FileExtPropertyService : IExtPropertyService {

        public FileExtPropertyService(string folder) {
            Folder = folder;
        }

        public string Folder { get; private set; }
    }

    public static class ExtPropertyStoreUtil {

        private static IExtPropertyService mService;

        public static void Init(IExtPropertyService service) {
            mService = service;
        }

        /// <summary>The names of the drop lists that the extended properties define: none while the store's folder is empty.</summary>
        public static IEnumerable<string> GetDropListTypes() {
            CheckEmpty();
            return new string[0];
        }

        /// <summary>The store defines nothing while its folder is empty (or it has none); its files are not read yet.</summary>
        internal static void CheckEmpty() {
            var folder = (mService as FileExtPropertyService)?.Folder;
            if (folder != null && Directory.Exists(folder) && Directory.EnumerateFileSystemEntries(folder).Any()) {
                throw new NotImplementedException("the extended property files come with the issue that runs the extended properties");
            }
        }

        public static DropList ResolveDropList(string kind) {
            throw new NotImplementedException("ExtPropertyStore comes with the issue that runs the extended properties");
        }
    }

    /// <summary>A drop list of the extended properties: its items in order.</summary>
    public class DropList {
        public IList<DropListItem> Items { get; } = new List<DropListItem>();
    }

    public class DropListItem {
        public string Text { get; set; }
    }
}

namespace Forks.EnterpriseServices {

    /// <summary>The extension functions of the calculation sheets, read from a file.</summary>
    public static class ExtFunctionGroups {

        public static void Init(string file) {
            throw new NotImplementedException("ExtFunctionGroups comes with the issue that runs the calculation sheets");
        }
    }
}
