using System.Windows.Documents;
using System.Windows.Markup;

namespace GarlaLin.DocumentRenders
{
    /// <summary>
    /// Render is called once per page on a freshly loaded document that uses the parser context
    /// from GetQuasaliaParserContext.
    /// </summary>
    public interface IDocumentRenderer
    {
        QuasaliaPageResult GetQuasaliaPageResult(FlowDocument doc);

        void Render(FlowDocument doc, int pageIndex, int pageSize);

        ParserContext GetQuasaliaParserContext();
    }
}
