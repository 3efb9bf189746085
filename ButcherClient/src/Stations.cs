using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using QUASALIA.WinFormControl;

namespace ButcherClient
{
    /// <summary>The station forms (IAfterLogin) in the assemblies beside the program.</summary>
    public static class Stations
    {
        /// <summary>
        /// The station type for a role (the user's roles may be comma separated). RoleName is read from
        /// an unconstructed object, since the stations' constructors already call the server.
        /// </summary>
        public static Type Find(string role, string folder)
        {
            var roles = (role ?? string.Empty).Split(',').Select(x => x.Trim()).ToList();
            return Directory.GetFiles(folder, "*.dll").Select(Load).Where(a => a != null && a.GetReferencedAssemblies().Any(n => n.Name == "QUASALIA.WinFormControl"))
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(IAfterLogin).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .FirstOrDefault(t => roles.Contains(((IAfterLogin)FormatterServices.GetUninitializedObject(t)).RoleName));
        }

        public static IAfterLogin Create(string role)
        {
            var type = Find(role, AppDomain.CurrentDomain.BaseDirectory);
            return type == null ? null : (IAfterLogin)Activator.CreateInstance(type);
        }

        private static Assembly Load(string path)
        {
            try
            {
                return Assembly.LoadFrom(path);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
