// Stand-in for Forks.EnterpriseServices.ExtPropertyStore, the extended properties of business objects.
using System;
using System.Collections.Generic;
using System.IO;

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

        private static FileExtPropertyService mService;

        public static void Init(IExtPropertyService service) {
            mService = (FileExtPropertyService)service;
        }

        /// <summary>The names of the drop lists that the extended properties define; a store folder that is absent defines none.</summary>
        public static IEnumerable<string> GetDropListTypes() {
            if (!Directory.Exists(mService.Folder)) return new string[0];
            throw new NotImplementedException("the files of the extended properties come with the issue that runs them");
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
