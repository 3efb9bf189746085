/*
 * Builds a DQueryListBand from its XML element and attaches the query it loads. The query comes
 * from one of two places: an inline DQuery child element, parsed by XDQuery with optional
 * sumColumns, or a parameter named by the query attribute. That parameter must resolve to a
 * DQueryDom or a LoadArguments.
 */
using System;
using System.Xml;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2.XDQueries;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports
{
    internal sealed class DQueryListBandParser : ListBandParser<DQueryListBand>
    {
        public DQueryListBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            var result = doParseListBand();
            // ParseQuery reads the query attribute of the current element, so it relies on the
            // reader still being on the band element after doParseListBand.
            result.QueryArgs = ParseQuery();
            return result;
        }

        private LoadArguments ParseQuery()
        {
            if (mReader["query"] == null)
            {
                // For the inline form, sumColumns is read from the DQuery element before Read
                // moves inside it for XDQuery.Parse. Skip then moves past whatever is left.
                mReader.ReadToDescendant("DQuery");
                string sumColumns = mReader["sumColumns"];
                mReader.Read();
                var result = new LoadArguments(XDQuery.Parse(mReader, mParameters.Inner));
                ParseSumColumns(result, sumColumns);
                mReader.Skip();

                return result;
            }

            var objDQuery = GetParamByAttr("query");
            var query = objDQuery as DQueryDom;
            if (query != null)
            {
                return new LoadArguments(query);
            }

            // A null parameter value passes this cast and yields null. Any other type is reported
            // with an ApplicationException.
            try
            {
                return (LoadArguments)objDQuery;
            }
            catch (InvalidCastException)
            {
                throw new ApplicationException("BillReport xml中的DQueryListBand query属性只接受DQueryDom或者LoadArguments类型的参数");
            }
        }

        private static void ParseSumColumns(LoadArguments result, string s)
        {
            if (s == null)
            {
                return;
            }

            // sumColumns lists column indexes separated by single spaces, e.g. "2 5" adds 2 and
            // then 5. A doubled space gives an empty piece, which int.Parse rejects with a
            // FormatException.
            foreach (var columnStr in s.Split(' '))
            {
                result.SumColumns.Add(int.Parse(columnStr));
            }
        }
    }
}
