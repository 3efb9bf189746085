// Stand-in for Forks.EnterpriseServices.DFXaml2, which reads and writes objects as XAML (config files, messages).
using System;
using System.IO;
using System.Reflection;

namespace Forks.EnterpriseServices.DFXaml2 {

    public static class DFXamlUtil {

        public static object Load(string xaml) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the grid settings");
        }

        public static object Load(Stream stream) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the config files");
        }

        public static object Load(Stream stream, IResourceResolver resolver, string[] arguments) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the config files");
        }

        public static string WriteXaml(object obj) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the config files");
        }

        public static void RegisterAssemblyMap(Assembly[] assemblies) {
            throw new NotImplementedException("DFXamlUtil comes with the issue that runs the config files");
        }
    }

    public interface IResourceResolver { }

    /// <summary>Resolves the resources a XAML file names as files.</summary>
    public class FileResourceResolver : IResourceResolver { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NonDFXamlPropertyAttribute : Attribute { }
}
