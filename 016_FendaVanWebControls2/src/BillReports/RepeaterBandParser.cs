/*
 * Maps a Repeater element to a RepeaterBand. The data source is taken from a parameter named by
 * the datasource attribute, and the other attributes are copied as strings. repeatColumns defaults
 * to 10 when the attribute is absent.
 */
namespace FendaVan.WebControls2.BillReports
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using Forks.Utils;
    using Forks.Utils.Collections;
    using FendaVan.WebControls2.BillReports;

    internal class RepeaterBandParser : BandParserBase
    {
        public RepeaterBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        private IList ParseDatasource()
        {
            // The parameter must be an IList, otherwise the cast fails.
            return (IList)GetParamByAttr("datasource");
        }

        protected override Band doParse()
        {
            return new RepeaterBand()
            {
                dataSource = ParseDatasource(),
                template = mReader["template"],
                propertyNames = mReader["propertyNames"],
                repeatColumns = GetIntAttr("repeatColumns", 10),
                repeatLayout = mReader["repeatLayout"],
                repeatDirection = mReader["repeatDirection"],
            };
        }
    }
}
