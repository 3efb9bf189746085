/*
 * Exports the rows of a DQueryDom query as CSV text into a stream the caller supplies, using UTF-8
 * unless another encoding is given.
 */
using System.IO;
using System.Text;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebPluginFramework.Exports
{
    public class DQueryCsvExporter : IExporter
    {
        readonly string _fileName;
        readonly DQueryDom _dom;
        readonly Encoding _encoding;

        public DQueryCsvExporter(string fineName, DQueryDom dom)
            : this(fineName, dom, Encoding.UTF8)
        {
        }

        public DQueryCsvExporter(string fineName, DQueryDom dom, Encoding encoding)
        {
            _fileName = fineName;
            _dom = dom;
            _encoding = encoding;
        }

        public string Filename
        {
            get { return _fileName; }
        }

        public string ContentType
        {
            get { return "text/plain"; }
        }

        public Encoding Encoding
        {
            get { return _encoding; }
        }

        public void Export(Stream stream)
        {
            // Disposing the StreamWriter flushes the CSV and also closes the caller's stream, so
            // the stream cannot be used after Export returns. Encoding.UTF8 writes its byte-order
            // mark at the start of an empty stream.
            using (var writer = new StreamWriter(stream, Encoding))
            {
                var adapter = new DFDataAdapter(new LoadArguments(_dom));
                adapter.SaveCsv(writer, true);
            }
        }
    }
}
