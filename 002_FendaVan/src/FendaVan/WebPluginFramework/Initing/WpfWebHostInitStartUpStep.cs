/*
 * Queues the web host's startup steps in a fixed order. Service settings come first, then the
 * business-logic context and Dmo notifications, then plugin initialization, timer tasks and grid
 * settings. InitPluginClass adds the per-plugin steps itself when it runs.
 */
using FendaVan.WebPluginFramework.DmoNotifications;

namespace FendaVan.WebPluginFramework.Initing
{
    internal sealed class WpfWebHostInitStartUpStep : IInitStep
    {
        public void Execute(InitContext context)
        {
            context.AddStep(new InitCacheManager());
            context.AddStep(new InitViewStateUtil());
            context.AddStep(new InitMemoInputSetting());
            context.AddStep(new InitChoiceBox());
            context.AddStep(new InitBillReport());
            context.AddStep(new InitWebParts());

            context.AddStep(new InitBLContext());
            context.AddStep(new InitDmoNotification());

            context.AddStep(new InitPluginClass());
            context.AddStep(new InitTimerTaskEngine());
            context.AddStep(new InitDFGridSetting());
        }

        public string Name { get { return null; } }
    }
}
