namespace FendaVan.WebControls2.WebParts {

    /// <summary>Keeps each user's web-part layout (JSON) by page.</summary>
    public interface IWebPartService {
        string LoadConfig(string url);
        void SaveConfig(string url, string config);
    }
}
