using System.Runtime.CompilerServices;
using FendaVan.WebPluginFramework;

// The web layer (002) and MainSystem (009) use internal members of the platform core.
[assembly: InternalsVisibleTo("FendaVan")]
[assembly: InternalsVisibleTo("Quasalia.MainSystem")]
// BL methods in namespace FendaVan.WebPluginFramework.X are served under /{system}/Wpf/X (callers use e.g. /MainSystem/Wpf/Users/IsInRole).
[assembly: AssemblyBLMethodCommandPath("FendaVan.WebPluginFramework.", "/Wpf/")]
// The first rows of a new database (see Install/PluginPatch).
[assembly: UnitDbInit]
