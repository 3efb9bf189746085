namespace FendaVan.WebControls2.DataGrids {

    /// <summary>Keeps each user's column settings of a grid, by grid key.</summary>
    public interface IDFGridSettingService {
        string LoadSetting(string url);
        void SaveSetting(string url, string setting);
    }

    public enum DFGridSelectionType {
        None, Select, Disabled
    }
}
