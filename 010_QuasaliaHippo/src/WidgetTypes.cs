/*
 * Defines constant string keys naming three widget value kinds.
 */
namespace Quasalia.Hippo
{
    public static class WidgetTypes
    {
        public const string Long = "long";
        public const string String = "str";
        public const string Choice = "choice";
    }
}
