using FendaVan.WebPluginFramework;

// The [BLExport] methods of Quasalia.MainSystem.X.Y are served at /MainSystem/Main/X/Y.
[assembly: AssemblyBLMethodCommandPath("Quasalia.MainSystem.", "/MainSystem/Main/")]
