/*
 * Turns an XML query definition into choice-box entries: GetWords reads past the wrapper start
 * element, builds a parameter dictionary from the two arguments with ParseArgument, parses the
 * query with XDQuery.Parse, runs it through DFDataAdapter and yields one WordPair per result row.
 * Because GetWords is an iterator, none of this runs until the caller starts enumerating, and the
 * reader is disposed when enumeration ends or is abandoned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2.XDQueries;
using Forks.Utils.Collections;
using Forks.Utils;

namespace FendaVan.WebControls2.ChoiceBoxes
{
    /// <summary>
    /// Table ChoiceBox
    /// </summary>
    internal sealed class DQueryChoiceBoxPlugin : IChoiceBoxPlugin {
        public IEnumerable<WordPair> GetWords(XmlReader reader, string inputArgument, string codeArgument) {
            using (reader) {
                reader.ReadStartElement();
                IDictionary<string, object> parameters = ParseArgument(inputArgument, codeArgument);
                DQueryDom dom = XDQuery.Parse(reader, parameters);
                reader.Skip();

                // A single-column result yields pairs whose display text and value are the same;
                // with two or more columns the first is shown, the second is the value, and any
                // further columns are ignored.
                DFDataTable table = new DFDataAdapter(new LoadArguments(dom)).Fill();
                if (table.Columns.Count == 1) {
                    foreach (DFDataRow row in table.Rows) {
                        yield return new WordPair(row.GetDisplayString(0));
                    }
                } else {
                    foreach (DFDataRow row in table.Rows) {
                        yield return new WordPair(row.GetDisplayString(0), row.GetDisplayString(1));
                    }
                }
            }
        }

        /// <summary>
        /// 为DQL语句中的参数赋值
        /// 
        /// 当前约定了两个参数
        /// $default$等于InputArgument的值。
        /// $parameter$等于CodeArgument的值。
        /// 
        /// 我们约定CodeArgument是提供给数据源的参数，除了数据库查询之外，其它数据源
        /// 也可以使用该参数。
        /// 
        /// InputArgument是用户指定的参数，大多时候用来下钻的对象是否等于当前对象。如果
        /// 是不同的对象，大部分情况都需要对当前对象进行一个编码，然后才能形成下钻的对象
        /// 的值。因此，InputArgument务必是DataSource了解的编码方式。
        /// </summary>
        /// <param name="inputArgument">InputArgument的值</param>
        /// <param name="codeArgument">CodeArgument的值</param>
        /// <returns></returns>
        private static IDictionary<string, object> ParseArgument(string inputArgument, string codeArgument) {
            // With both arguments empty no dictionary is built; otherwise each non-empty argument
            // adds one entry, e.g. input "A1" with an empty code gives only $default$ = "A1".
            if (inputArgument.Length == 0 && codeArgument.Length == 0)
                return CollectionUtil.GetNullDictionary<string, object>();

            IDictionary<string, object> parameter = new Dictionary<string, object>(2);

            if (inputArgument.Length != 0)
                parameter.Add("$default$", inputArgument);
            if (codeArgument.Length != 0)
                parameter.Add("$parameter$", codeArgument);
            return parameter;
        }
    }
}
