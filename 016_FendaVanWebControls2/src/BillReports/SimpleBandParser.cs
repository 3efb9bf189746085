/*
 * Parses bands that take no settings: it creates a new T through its parameterless constructor and
 * reads nothing from the element.
 */
using Forks.Utils;
using Forks.Utils.Collections;
using System.Xml;

namespace FendaVan.WebControls2.BillReports
{
    internal sealed class SimpleBandParser<T> : BandParserBase where T : Band, new ()
    {
        public SimpleBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            return new T();
        }
    }
}
