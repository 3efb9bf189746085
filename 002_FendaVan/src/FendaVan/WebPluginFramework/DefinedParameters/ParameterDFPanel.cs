/*
 * Panel whose DataBind only ensures its child controls exist and skips the base binding.
 */
using Forks.Utils;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.DefinedParameters
{
	internal sealed class ParameterDFPanel : DFPanel
	{
		public override void DataBind()
		{
			EnsureChildControls();
		}
	}
}
