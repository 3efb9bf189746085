using System;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Run is 0, so Test|Run equals Test, and Package (3) equals Run|Maintains bits.
    /// A web start (Normal, Default, WebPortal) is a plain Run, so it reaches the steps guarded
    /// by == Run and by == Default; the other members are flags added to a start.
    /// </summary>
    [Flags]
    public enum StartUpType
    {
        Run,
        Normal = Run,
        Default = Run,
        WebPortal = Run,
        Maintains,
        Package = 3,
        Console = 0x10,
        DesignMode = 0x20,
        WCF = 0x40,
        NoStartLogging = 0x80,
        Test = 0x8000,
        TestRun = Test|Run,
        TestMaintains = Test|Maintains
    }
}
