using System;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Run is 0, so Test|Run equals Test, and Package (3) equals Run|Maintains bits.
    /// </summary>
    [Flags]
    public enum StartUpType
    {
        Run,
        Maintains,
        Package = 3,
        Test = 0x8000,
        TestRun = Test|Run,
        TestMaintains = Test|Maintains
    }
}
