using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2.DataGrids;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebControls2 {

    /// <summary>A page that reports handler errors and alerts the user.</summary>
    public interface IServerPage {
        void OnException(Exception e);
        void ReloadAndAlert(string msg);
        void RedirectAndAlert(string url, string msg);
    }

    /// <summary>What a button or menu entry does; kept in the control's view state.</summary>
    public interface IAction : IStateManager {
        string Text { get; set; }
        Unit Width { get; set; }
        bool Enabled { get; }
        bool SupporttingClientExecution { get; }
        void Execute(object sender, EventArgs e);
        string GetClientExecutionReference();
        void PrepareClientExecution(Control control);
    }

    /// <summary>Links an input control to a query parameter.</summary>
    public interface IQBELink {
        Control Control { get; }
        bool IsEmpty { get; }
        object Value { get; }
    }

    /// <summary>A link that changes the parsed query itself.</summary>
    public interface IQbeLink2 {
        void Build(DQueryDom dom);
    }

    public interface IQBEInput {
        IQBELink CreateDefaultLink();
    }

    public interface IValuedInput {
        object Value { get; set; }
    }

    public interface IValuedInput<T> : IValuedInput {
        new T Value { get; set; }
    }

    public interface IValuedControl {
        string Value { get; set; }
    }

    public interface ILayoutable {
        Unit PreferWidth { get; }
    }

    public interface IFullFillCellControl {
        void FullFillCell();
    }

    /// <summary>Marks a control that only shows a label.</summary>
    public interface ILabelControl {
    }

    public interface ICustomDisplayFormatter {
        bool Enabled { get; }
        string FormatString { get; }
        Func<object, string> FormatMethod { get; }
    }

    public interface IDFGridEditor {
        bool CanDelete(object rowData);
        DFGridSelectionType GetDefaultSelection(object rowData);
    }

    /// <summary>A grid whose columns the user can set up.</summary>
    public interface IGridWithSet {
        Page Page { get; }
        string Prompts { get; }
        DFGridSet Set { get; }
        string GridKey { get; }
        void ReloadSet();
        void DataBind();
    }

    public interface ICustomDFBrowseGridDataLoader {
        PagedDFDataTable Load(IDFDataTableEditor editor, LoadArguments args);
    }

    public interface IDFEditGridPhonyData {
        IList RealData { get; }
    }

    /// <summary>Keeps the remembered free-text entries of each data kind.</summary>
    public interface IMemoInputService {
        System.Collections.Generic.IList<string> Load(string dataKind);
        void Save(string dataKind, string item);
        void Delete(string dataKind, string item);
    }

    public interface IControlInputStateAdatper {
        void Save(Forks.Utils.IO.ForksBinaryWriter writer, Control control);
        void Restore(Forks.Utils.IO.ForksBinaryReader reader, Control control);
    }
}
