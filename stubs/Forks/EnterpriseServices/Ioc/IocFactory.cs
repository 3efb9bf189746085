// Stand-in for Forks.EnterpriseServices.Ioc.IocFactory, which makes the objects named in the IoC configuration.
using System.IO;
using Forks.EnterpriseServices.DFXaml2;

namespace Forks.EnterpriseServices.Ioc {

    /// <summary>The object named N is the DFXaml file N.xml of the IoC folder; a name without a file gives default(T).</summary>
    public static class IocFactory {

        private static string mFolder;

        public static void Init(string folder) {
            mFolder = folder;
        }

        public static T Create<T>(string name) {
            var file = mFolder == null ? null : Path.Combine(mFolder, name + ".xml");
            return file != null && File.Exists(file) ? (T)DFXamlUtil.Load(File.OpenRead(file)) : default(T);
        }
    }
}
