/*
 * Scans every concrete class in client-code plugin assemblies that carries MapToViewAttribute and
 * implements ICreateView, creates an instance and inspects the SelectDom its CreateView returns.
 * Any GROUP BY, ORDER BY, DISTINCT or common table expression found is reported as one error line
 * per rule, naming the class by its assembly-qualified name; the warning builder is left
 * untouched.
 */
using System;
using System.Linq;
using System.Text;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Plugins;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.SqlDoms;

namespace QUASALIA.B3System.CodeCheckers
{
    public class ViewChecker : ICodeChecker
    {
        public void Check(StringBuilder error, StringBuilder warning)
        {
            var type = typeof(ICreateView);
            foreach (var assembly in PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.ClientCodes))
            {
                foreach (var classType in assembly.GetTypes())
                {
                    // Abstract types are skipped first because Activator.CreateInstance below
                    // cannot construct them.
                    if (classType.IsAbstract)
                    {
                        continue;
                    }

                    // The attribute lookup includes inherited attributes, so a subclass of a
                    // mapped view is checked too.
                    if (!classType.GetCustomAttributes(typeof(MapToViewAttribute), true).Any())
                    {
                        continue;
                    }                                       

                    if (!type.IsAssignableFrom(classType))
                    {
                        continue;
                    }

                    // Needs a public parameterless constructor; views whose CreateView yields
                    // something other than a SelectDom are skipped, not checked.
                    var createview = (ICreateView)Activator.CreateInstance(classType);
                    var select = createview.CreateView() as SelectDom;
                    if (select == null)
                    {
                        continue;
                    }

                    // A single view can add up to four error lines, one for each rule it breaks.
                    if (select.GroupBy.Expressions.Count > 0)
                    {
                        error.AppendLine(string.Format("视图{0}中存在分组", classType.AssemblyQualifiedName));
                    }
                    if (select.OrderBy.Expressions.Count > 0)
                    {
                        error.AppendLine(string.Format("视图{0}中存在排序", classType.AssemblyQualifiedName));
                    }
                    if (select.Distinct)
                    {
                        error.AppendLine(string.Format("视图{0}中使用了DISTINCT", classType.AssemblyQualifiedName));
                    }
                    if (select.QueryTableDom != null && select.QueryTableDom.Items.Count > 0)
                    {
                        error.AppendLine(string.Format("视图{0}中使用了通用表表达式", classType.AssemblyQualifiedName));
                    }
                }
            }
        }

        public string Name
        {
            get { return "视图检查"; }
        }
    }
}
