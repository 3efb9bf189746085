namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Marks a business object that belongs to a plate (carries Plate_ID), so queries of it are limited to the user's plates.
    /// </summary>
    public interface IPlateSupport
    {
    }
}
