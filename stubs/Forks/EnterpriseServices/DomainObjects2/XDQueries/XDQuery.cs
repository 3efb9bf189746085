// Stand-in for Forks.EnterpriseServices.DomainObjects2.XDQueries.XDQuery: queries written in XML (not needed by any job yet).
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DomainObjects2.XDQueries {

    public static class XDQuery {

        /// <summary>The schema of XML queries: it declares nothing until XML queries are read (Parse).</summary>
        public static XmlSchema Schema {
            get { return new XmlSchema(); }
        }

        public static DQueryDom Parse(XmlReader reader, IDictionary<string, object> parameters) {
            throw new NotImplementedException("XDQuery comes with the issue that reads XML queries");
        }
    }
}
