/*
 * A named checker that appends its error and warning text to builders supplied by the caller.
 */
using System.Text;

namespace FendaVan.WebPluginFramework
{
    public interface ICodeChecker
    {
        string Name { get; }
        void Check(StringBuilder error, StringBuilder warning);
    }
}
