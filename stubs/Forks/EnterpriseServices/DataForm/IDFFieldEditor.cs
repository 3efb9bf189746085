// Stand-in for the Forks data form's editor contracts (Forks.EnterpriseServices.DataForm), which the controls implement.
using System;
using System.Collections;

namespace Forks.EnterpriseServices.DataForm {

    /// <summary>Moves a field between an object and the UI.</summary>
    public interface IDFEditable {
        void ApplyToUI(object dfObject);

        void GetFromUI(object dfObject);

        void ValidInput();
    }

    public interface IDFSensitive {
        IDFField DFField { get; set; }
    }

    public interface IDFFieldEditor : IDFEditable, IDFSensitive {
        void ApplyValueToUI(object value);

        object GetValueFromUI();

        bool Readonly { get; set; }
    }

    /// <summary>The objects of an edit grid, and what may be done with them.</summary>
    public interface IDFCollectionEditor {
        Type DFClass { get; }

        bool AllowDeletion { get; }

        IList GetData();

        bool IsEditable(IDFField field, object obj);

        bool CanDelete(object obj);

        bool CanSelect(object obj);
    }

    /// <summary>The rows of a browse grid, and their deletion.</summary>
    public interface IDFDataTableEditor {
        PagedDFDataTable Load(LoadArguments args);

        bool CanDelete(DFDataRow row);

        void Delete(DFDataRow row);
    }
}
