// Stand-in for Forks.EnterpriseServices.DomainObjects2.XDQueries.XDQuery: queries written in XML (namespace urn:XDQuery,
// schema XDQuery.xsd beside this file), read into DQueryDom. The form, written from its callers (the pages' query
// resources, the choice boxes' and bill reports' DQuery elements):
//   <Select from="Namespace.Class, Assembly" distinct="true" top="10">
//     <Column field="Name" name="alias"/>...
//     <Where> conditions </Where>
//     <OrderBy field="ID" desc="true"/>...
//   </Select>
// Conditions: EQ, NE, GT, GE, LT, LE and Like (a part of the text) with field= and either value= (text, turned into the
// field's type) or param= (a parameter's name, e.g. "$Name"); IsNull field=; And, Or and Not around conditions. A
// condition whose parameter is not given (absent or null) is left out, and so is a group left empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;

namespace Forks.EnterpriseServices.DomainObjects2.XDQueries {

    public static class XDQuery {

        public const string Namespace = "urn:XDQuery";

        /// <summary>The schema of XML queries (namespace urn:XDQuery).</summary>
        public static XmlSchema Schema {
            get {
                using (var stream = typeof(XDQuery).Assembly.GetManifestResourceStream("Forks.EnterpriseServices.DomainObjects2.XDQueries.XDQuery.xsd")) {
                    return XmlSchema.Read(stream, null);
                }
            }
        }

        /// <summary>Reads the query element at (or after blanks from) the reader's place, and leaves the reader after it.</summary>
        public static DQueryDom Parse(XmlReader reader, IDictionary<string, object> parameters) {
            reader.MoveToContent();
            return Parse((XElement)XNode.ReadFrom(reader), parameters ?? new Dictionary<string, object>());
        }

        internal static DQueryDom Parse(string xml, IDictionary<string, object> parameters) {
            using (var reader = XmlReader.Create(new StringReader(xml))) {
                return Parse(reader, parameters);
            }
        }

        private static DQueryDom Parse(XElement select, IDictionary<string, object> parameters) {
            if (select.Name.LocalName != "Select") throw new ForksLibException("an XML query begins with <Select>, not <{0}>", select.Name.LocalName);
            var typeName = Attr(select, "from");
            var type = Type.GetType(typeName, false) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.Split(',')[0].Trim(), false)).FirstOrDefault(t => t != null);
            if (type == null) throw new ForksLibException("XML query: class '{0}' not found", typeName);
            var query = new DQueryDom(new JoinAlias(type)) { Distinct = (bool?)select.Attribute("distinct") ?? false };
            if (select.Attribute("top") != null) query.Range = SelectRange.Top((long)select.Attribute("top"));
            var reader = new ConditionReader(DmoInfo.Get(type), parameters);
            foreach (var element in select.Elements()) {
                switch (element.Name.LocalName) {
                    case "Column":
                        var field = Attr(element, "field");
                        query.Columns.Add(new DQSelectColumn(DQExpression.Field(field), (string)element.Attribute("name") ?? field));
                        break;
                    case "Where":
                        query.Where.Conditions.AddRange(element.Elements().Select(reader.Read).Where(c => c != null));
                        break;
                    case "OrderBy":
                        query.OrderBy.Expressions.Add(DQOrderByExpression.Create(Attr(element, "field"), (bool?)element.Attribute("desc") ?? false));
                        break;
                    default:
                        throw new ForksLibException("XML query: unknown element <{0}>", element.Name.LocalName);
                }
            }
            return query;
        }

        private static string Attr(XElement element, string name) {
            var value = (string)element.Attribute(name);
            if (value == null) throw new ForksLibException("XML query: <{0}> needs {1}=", element.Name.LocalName, name);
            return value;
        }

        /// <summary>Turns condition elements into conditions, with the parameters' values.</summary>
        private sealed class ConditionReader {

            private readonly DmoInfo mInfo;
            private readonly IDictionary<string, object> mParameters;

            internal ConditionReader(DmoInfo info, IDictionary<string, object> parameters) {
                mInfo = info;
                mParameters = parameters;
            }

            /// <summary>The condition, or null when it is left out.</summary>
            internal IDQExpression Read(XElement element) {
                var name = element.Name.LocalName;
                switch (name) {
                    case "And":
                    case "Or":
                        var children = element.Elements().Select(Read).Where(c => c != null).ToList();
                        return children.Count == 0 ? null : name == "Or" ? DQCondition.Or(children) : DQCondition.And(children);
                    case "Not":
                        var inner = element.Elements().Select(Read).Where(c => c != null).ToList();
                        return inner.Count == 0 ? null : DQCondition.Not(DQCondition.And(inner));
                    case "IsNull":
                        return DQCondition.IsNull(DQExpression.Field(Attr(element, "field")));
                }
                var field = Attr(element, "field");
                object value;
                if (!TryValue(element, field, out value)) return null;
                switch (name) {
                    case "EQ": return DQCondition.EQ(field, value);
                    case "NE": return DQCondition.InEQ(field, value);
                    case "GT": return DQCondition.GreaterThan(field, value);
                    case "GE": return DQCondition.GreaterThanOrEqual(field, value);
                    case "LT": return DQCondition.LessThan(field, value);
                    case "LE": return DQCondition.LessThanOrEqual(field, value);
                    case "Like": return DQCondition.Like(field, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                }
                throw new ForksLibException("XML query: unknown condition <{0}>", name);
            }

            private bool TryValue(XElement element, string field, out object value) {
                var param = (string)element.Attribute("param");
                if (param != null) {
                    return mParameters.TryGetValue(param, out value) && value != null;
                }
                var text = Attr(element, "value");
                var info = element.Name.LocalName == "Like" ? null : mInfo.FindField(field);
                value = info == null ? text : DbValue.To(text, info.Type, false);
                return true;
            }
        }
    }
}
