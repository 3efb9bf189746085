/*
 * Adapts the hours-and-minutes input to the data form's field editor contract, passing the value
 * as a nullable tick count between the control and the bound field.
 */
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
  public class DFTimePartInput : TimePartInput, IDFFieldEditor
  {
    bool _readonly;
    public void ApplyValueToUI(object value)
    {
      // The value must be null or a boxed long; any other type fails the cast.
      this.LongValue = (long?)value;
    }

    public object GetValueFromUI()
    {
      return this.LongValue;
    }

    public bool Readonly
    {
      get { return _readonly; }
      set { _readonly = value; }
    }

    public void ApplyToUI(object dfObject)
    {
      ApplyValueToUI(DFField.GetValue(dfObject));
    }

    public void GetFromUI(object dfObject)
    {
      DFField.ValidateAndSet(dfObject, GetValueFromUI());
    }

    public void ValidInput()
    {
      DFField.ValidAndConvert(GetValueFromUI());
    }

    public IDFField DFField
    {
      get;
      set;
    }
  }
}
