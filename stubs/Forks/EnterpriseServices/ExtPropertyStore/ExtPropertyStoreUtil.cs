// Stand-in for Forks.EnterpriseServices.ExtPropertyStore, the extended properties of business objects.
using System;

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

        public static void Init(IExtPropertyService service) {
            throw new NotImplementedException("ExtPropertyStore comes with the issue that runs the extended properties");
        }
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
