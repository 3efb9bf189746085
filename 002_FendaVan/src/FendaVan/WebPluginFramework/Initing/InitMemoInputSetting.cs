/*
 * Startup step that initializes MemoInputDataSource with a new MemoInputSetting.
 */
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitMemoInputSetting : IInitStep
    {
        public void Execute(InitContext context)
        {
            MemoInputDataSource.Init(new MemoInputSetting());
        }

        public string Name { get { return "MemoInput"; } }
    }
}
