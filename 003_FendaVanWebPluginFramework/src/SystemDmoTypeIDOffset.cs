/*
 * Base DMO type ID for system types, plus per-type numbers; WpfUser is registered with Base and 1.
 */
namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 系统的DmoTypeOffset为一很大的数，以避免干扰其它插件
    /// </summary>
    internal static class SystemDmoTypeIDOffset
    {
        public const ushort Base = 0x1080;

        public const byte WpfUser = 1;
        public const byte Group = 2;
    }
}
