// Stand-in for Forks.EnterpriseServices.ReportServices, the stored-report database.
using System;
using Forks.Utils.Reflection;

namespace Forks.EnterpriseServices.ReportServices {

    public static class ReportService {

        public static void Init(string connectionString, string databaseName, Func<Type, string> pluginOfType) {
            throw new NotImplementedException("ReportService comes with the issue that runs the stored reports");
        }
    }

    /// <summary>Registers the stored reports of the walked assemblies.</summary>
    public sealed class StoredReportErtScanner : TypeVisitor { }
}
