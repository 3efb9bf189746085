using FendaVan.WebPluginFramework;

// BL methods in namespace Quasalia.MainSystem.X are served under /{system}/Main/X (callers use /MainSystem/Main/Auth/Login).
[assembly: AssemblyBLMethodCommandPath("Quasalia.MainSystem.", "/Main/")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Quasalia.Tests")]
