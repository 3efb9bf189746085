using System;

namespace FendaVan.WebControls2.BillReports {

    /// <summary>Keeps the report format each user prefers.</summary>
    public interface IBillReportParserService {
        string GetPreferReport(string rptPhyName);
        void SetPreferReport(string rptPhyName, string phyName);
    }

    public enum TextAlignMode {
        Auto, Left, Center, Right
    }

    public enum WrapMode {
        Null, No, Wrap
    }

    /// <summary>Lines of a list band; the flags are OR-ed onto All.</summary>
    [Flags]
    public enum GridLineOptions {
        All = 0, None = 1, NoHeader = 2, NoVerticalLine = 4, NoDetailLine = 8
    }

    public enum LineNo {
        Continue, ResetEveryPage
    }

    [Flags]
    public enum TableLineOptions {
        NoLine = 0, Grid = 1
    }

    public enum SumDisplayMode {
        EveryPage, LastPageOnly
    }

    /// <summary>Passed by number to BarCodeImageView.aspx.</summary>
    public enum BarCodeType {
        Code3of9, EAN13, EAN8
    }
}
