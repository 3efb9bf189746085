/*
 * Startup step that passes the current BLContext to PCheck.IsNull and then installs a new
 * WpfInternalBLContext as BLContext.Current.
 */
using Forks.Utils;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitBLContext : IInitStep
    {
        public void Execute(InitContext context)
        {
            PCheck.IsNull(BLContext.Current);
            BLContext.Current = new WpfInternalBLContext();
        }

        public string Name { get { return "BLContext"; } }
    }
}
