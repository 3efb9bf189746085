/*
 * String constants naming BO properties, for queries that refer to fields by name. Each value is
 * spelled exactly like its constant, so a constant and the property it names must be renamed
 * together.
 */
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// Property names of the BOs, for queries.
    /// </summary>
    public static class Bill_Fields
    {
        public const string ID = "ID", Code = "Code", PrintDegree = "PrintDegree", NullifyReason = "NullifyReason";
    }

    public static class DmoAttachment_Fields
    {
        public const string ID = "ID", DmoTypeID = "DmoTypeID", DmoID = "DmoID";
    }

    public static class Attachment_Fields
    {
        public const string ID = "ID", IsExternal = "IsExternal";
    }
}
