/*
 * Describes a named export that writes through an Exporter and lists its required roles.
 */
using FendaVan.WebPluginFramework.Controls;
using System.Collections.Generic;

namespace QUASALIA.B3Frameworks.DataExchange
{
	public interface IDataFileExport
	{
		string Name { get; }

		void Export(Exporter exporter);

		IList<string> RequireRoles { get; }

	}
}
