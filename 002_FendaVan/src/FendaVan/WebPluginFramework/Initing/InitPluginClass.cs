/*
 * Queues one init step per plugin, in the order SortByDependency returns. After those it queues a
 * single step that adds role schema functions.
 */
namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitPluginClass : IInitStep
    {
        public void Execute(InitContext context)
        {
            foreach (Plugin p in PluginManager.Current.SortByDependency())
            {
                context.AddStep(new InitSinglePluginClass_Init(p));
            }

            context.AddStep(new AfterInitPluginClass_AddRoleSchemaFunctions());
        }

        public string Name { get { return null; } }
    }
}
