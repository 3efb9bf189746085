/*
 * Creates the ChoiceBoxSmartOrderProvider, gives it to ChoiceBoxSettings and stores it in
 * context.Data under SmartProviderKey. Only when the start-up type equals Default does it queue
 * StartChoiceBoxSmartProvider. That step reads the provider back from the same key and starts it,
 * so the key and the cast must stay in step with this code.
 */
using FendaVan.WebControls2;
using FendaVan.WebControls2.ChoiceBoxes;
using FendaVan.WebPluginFramework.Settings;

namespace FendaVan.WebPluginFramework.Initing
{
    sealed class InitChoiceBox : IInitStep
    {
        public const string SmartProviderKey = "choiceBoxSmartProvider";

        public void Execute(InitContext context)
        {
            var cbp = new ChoiceBoxSmartOrderProvider(100, 30);
            ChoiceBoxSettings.Init(cbp);

            //add to context.Data
            context.Data[SmartProviderKey] = cbp;

            //add to step context
            if (context.StartUpType == StartUpType.Default)
            {
                context.AddStep(new StartChoiceBoxSmartProvider());
            }
        }

        public string Name { get { return "ChoiceBox"; } }
    }

    sealed class StartChoiceBoxSmartProvider : IInitStep
    {
        public void Execute(InitContext context)
        {
            var cbp = (ChoiceBoxSmartOrderProvider)(context.Data[InitChoiceBox.SmartProviderKey]);
            cbp.Start();
        }

        public string Name { get { return "StartChoiceBoxSmartProvider"; } }
    }
}
