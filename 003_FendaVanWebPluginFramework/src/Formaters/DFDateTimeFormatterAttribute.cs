/*
 * Formats date-time field values for data-form display using the format string given to the
 * attribute; Create returns the attribute itself, so one instance is both factory and formatter.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework.Formaters;

namespace FendaVan.WebPluginFramework.Formaters
{
    public class DFDateTimeFormatterAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater
    {
        string mFormat;

        public DFDateTimeFormatterAttribute(string format)
        {
            mFormat = format;
        }

        protected override IDFDisplayFormater Create()
        {
            return this;
        }

        public string ToDisplay(Object fieldValue)
        {
            if (fieldValue == null)
                return null;
            
            // Null yields null; any other value must be a boxed DateTime or this cast throws
            // InvalidCastException.
            DateTime dateTime = (DateTime)fieldValue;
            return dateTime.ToString(mFormat);
        }
    }
}
