/*
 * Creates a ViewStateUtil over the framework's temp file utility. It then routes AspUtil's
 * save-to-persistence-medium function through ViewStateUtil.Current, so it must run before that
 * function is used.
 */
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitViewStateUtil : IInitStep
    {
        public void Execute(InitContext context)
        {
            ViewStateUtil.Init(new ViewStateUtil(Wpf.TempFileUtil));
            AspUtil.InitSaveToPersistenceMediumFunc(
                x => ViewStateUtil.Current.SaveToPersistenceMedium(x));
        }

        public string Name { get { return "ViewStateUtil"; } }
    }
}
