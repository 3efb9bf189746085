namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    /// <summary>Marks an editor whose value is a HashItem ("key:value" in the list).</summary>
    public interface IHashItemEditor
    {
    }
}
