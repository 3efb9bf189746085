/*
 * Loads a XAML flow-document template, binds it to a data object and turns it into one printable
 * document built page by page. The constructor parses the template once, asks the renderer for the
 * page count and queues an in-memory XPS write at idle priority. GetFlowDocument reloads the
 * template for each page, lets the renderer fill that page and merges every page's blocks into the
 * first copy. PrintDirect builds that merged document and passes its paginator to
 * PrintDialog.PrintDocument once the dispatcher is idle.
 */
using GarlaLin.DocumentRenders;
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

namespace ClientPrint
{
    public class GarlaLin
    {
        private IDocumentRenderer mDocumentRenderer { get; set; }

        private PrintDialog mPrintDialog = new PrintDialog();

        /// <summary>
        /// Static, so every instance shares it: each constructor replaces it, and GetData and
        /// LoadXps read the document loaded last.
        /// </summary>
        private static FlowDocument mDocument;

        private QuasaliaPageResult mPageResult;

        private string mXalmFileName;

        /// <summary>
        /// 初始化GarlaLin，FlowDocument最好是预加载的，省程序执行时间
        /// </summary>
        /// <param name="xamlFileName">xaml文件名</param>
        /// <param name="data">打印的数据实体</param>
        public GarlaLin(string xamlFileName, object data, IDocumentRenderer renderer)
        {
            mXalmFileName = xamlFileName;
            mDocumentRenderer = renderer;

            if (mDocumentRenderer == null)
            {
                mDocumentRenderer = new global::GarlaLin.DocumentRenders.DocumentRenderer();
            }

            StreamResourceInfo sr = Application.GetRemoteStream(new Uri(xamlFileName, UriKind.RelativeOrAbsolute));
            ParserContext pc = mDocumentRenderer.GetQuasaliaParserContext();
            mDocument = (FlowDocument)XamlReader.Load(sr.Stream, pc);
            mDocument.PagePadding = new Thickness(50);
            mDocument.DataContext = data;

            // The default renderer throws here when the template has no table named enablepaging.
            mPageResult = mDocumentRenderer.GetQuasaliaPageResult(mDocument);

            Dispatcher.CurrentDispatcher.BeginInvoke(new LoadXpsMethod(LoadXps), DispatcherPriority.ApplicationIdle);
        }

        public object GetData()
        {
            return mDocument.DataContext;
        }

        public QuasaliaPageResult GetRenderResult()
        {
            return mPageResult;
        }

        public void PrintDirect()
        {
            var doc = GetFlowDocument();
            // The merged document is built now, and only the print call waits for idle priority.
            Dispatcher.CurrentDispatcher.BeginInvoke(new DoPrintMethod(DoPrint), DispatcherPriority.ApplicationIdle, mPrintDialog, (doc as IDocumentPaginatorSource).DocumentPaginator);
        }

        private void DoPrint(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator)
        {
            pdlg.PrintDocument(paginator, "Bwp管理系统");
        }

        /// <summary>
        /// 获取页面可打印的FlowDocument
        /// </summary>
        /// <returns></returns>
        public FlowDocument GetFlowDocument()
        {
            var pageResult = GetRenderResult();
            var flowDocList = new System.Collections.Generic.List<FlowDocument>();
            // Example: 25 rows at 10 per page gives TotalPageSize 3. Copies 1 and 2 were rendered
            // with BreakPageBefore on their section, so once their blocks move into copy 0, each
            // starts a new printed page.
            for (var pageIndex = 0; pageIndex < pageResult.TotalPageSize; pageIndex++)
            {
                var flowDoc = GetPageFlowDocument(pageIndex, pageResult.PerPageSize);
                flowDocList.Add(flowDoc);
                if (pageIndex > 0)
                {
                    var blocks = flowDoc.Blocks.ToList();
                    flowDocList[0].Blocks.AddRange(blocks);
                }
            }
            // With zero pages, as when no collection field is set or the collection is empty, an
            // empty document is returned.
            if (flowDocList.Any())
                return flowDocList[0];
            else
                return new FlowDocument();
        }

        /// <summary>
        /// Each page gets a freshly loaded template because rendering replaces blocks in place, and
        /// every copy shares the data object of the last loaded document.
        /// </summary>
        private FlowDocument GetPageFlowDocument(int pageIndex, int pageSize)
        {
            StreamResourceInfo sr = Application.GetRemoteStream(new Uri(mXalmFileName, UriKind.RelativeOrAbsolute));
            ParserContext pc = mDocumentRenderer.GetQuasaliaParserContext();
            FlowDocument doc = (FlowDocument)XamlReader.Load(sr.Stream, pc);
            doc.PagePadding = new Thickness(50);
            doc.DataContext = GetData();

            mDocumentRenderer.Render(doc, pageIndex, pageSize);
            return doc;
        }

        private delegate void DoPrintMethod(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator);

        private delegate void LoadXpsMethod();

        /// <summary>
        /// Writes the loaded document's pages into an XPS package in a memory stream, registered in
        /// PackageStore under a fixed pack URI. Any package already under that URI is removed
        /// first, because PackageStore refuses a second package with the same URI.
        /// </summary>
        private void LoadXps()
        {
            MemoryStream stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");
            PackageStore.RemovePackage(packageUri);
            PackageStore.AddPackage(packageUri, package);
            XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);
            System.Windows.Xps.XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
            writer.Write((mDocument as IDocumentPaginatorSource).DocumentPaginator);

            xpsDocument.Close();
        }
    }
}
