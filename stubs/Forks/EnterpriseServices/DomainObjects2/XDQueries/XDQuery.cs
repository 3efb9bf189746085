// Stand-in for Forks.EnterpriseServices.DomainObjects2.XDQueries.XDQuery: queries written in XML (their namespace; the reader comes with the issue that reads them).
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Forks.EnterpriseServices.DomainObjects2.XDQueries {

    public static class XDQuery {

        /// <summary>
        /// The namespace of the queries (urn:XDQuery) for the schema sets of the files that hold them; Parse checks
        /// their elements as it reads them.
        /// </summary>
        public static XmlSchema Schema {
            get { return new XmlSchema { TargetNamespace = "urn:XDQuery" }; }
        }

        public static DQueryDom Parse(XmlReader reader, IDictionary<string, object> parameters) {
            throw new NotImplementedException("XDQuery comes with the issue that reads XML queries");
        }
    }
}
