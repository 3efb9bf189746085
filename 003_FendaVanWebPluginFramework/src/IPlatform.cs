/*
 * Abstracts the hosting platform: it supplies the connection string, name and license info,
 * creates temp-file and log helpers, changes the config folder and restarts a web folder.
 */
using Forks.Utils.Logging;
using FendaVan.WebPluginFramework.License;

namespace FendaVan.WebPluginFramework
{
    public interface IPlatform
    {
        TempFileUtil CreateTempFileUtil(string viewStateFolder);

        string ConnectionString { get; }
        
        ILogHandler CreateLogHanlder(string configFolder, StartUpType startUpType);

        void Restart(string webFolder);

        string ChangeConfigFolder(string configFolder);
        
        string Name { get; }

        LicenseInfo GetLicenseInfo();
    }
}
