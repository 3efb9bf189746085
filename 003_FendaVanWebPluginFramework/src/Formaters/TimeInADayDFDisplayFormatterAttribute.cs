/*
 * Shows a stored tick count as hours and minutes in data forms, with the attribute itself returned
 * by Create as the formatter; the parameterless constructor uses "{0}:{1}".
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework.Formaters;

namespace FendaVan.WebPluginFramework.Formaters
{
    public class TimeInADayDFDisplayFormatterAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater
    {
        string mFormater;

        public TimeInADayDFDisplayFormatterAttribute(string formater)
        {
            mFormater = formater;
        }

        public TimeInADayDFDisplayFormatterAttribute()
            : this("{0}:{1}")
        {
        }

        protected override IDFDisplayFormater Create()
        {
            return this;
        }

        public string ToDisplay(Object fieldValue)
        {
            if (fieldValue == null)
                return String.Empty;

            // The value must be a boxed Int64 of ticks; Hours ignores whole days and seconds are
            // dropped, so 26h 5m 30s shows as 02:05 with the default format, while null shows as
            // an empty string.
            TimeSpan span = new TimeSpan((Int64)fieldValue);

            return String.Format(mFormater,
                span.Hours.ToString().PadLeft(2, '0'),
                span.Minutes.ToString().PadLeft(2, '0'));
        }
    }
}
