/*
 * Reads a fixed word list from a Words element, yielding one WordPair per Word child as the caller
 * enumerates; the finally block closes the reader even if enumeration stops early.
 */
using System.Xml;
using System.Collections.Generic;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.ChoiceBoxes
{
    /// <summary>
    /// WordsChoiceBox
    /// </summary>
    internal sealed class WordsChoiceBoxPlugin:IChoiceBoxPlugin
    {
        #region IChoiceBox 成员

        public IEnumerable<WordPair> GetWords(XmlReader reader, string inputArgument, string codeArgument)
        {
            // <Words>
            //     <Word displayName="Display1"/>
            //     <Word displayName="Display2" phyName="Phy2"/>
            // </Words>
            try {
                reader.ReadStartElement("Words");

                // The loop ends on the closing Words tag, because each ParseWord call skips over
                // one whole Word element.
                while(reader.NodeType!=XmlNodeType.EndElement)
                    yield return ParseWord(reader);
                reader.Skip();
            }
            finally {
                reader.Close();
            }
        }

        /// <summary>
        /// Reads the displayName and phyName attributes, then skips past the element; without
        /// phyName the display name also serves as the value.
        /// </summary>
        private static WordPair ParseWord(XmlReader reader)
        {
            string displayName = null, phyName = null;
            while (reader.MoveToNextAttribute()) {
                if (reader.Name == "displayName")
                    displayName = reader.Value;
                if (reader.Name == "phyName")
                    phyName = reader.Value;
            }
			reader.Skip();

            if (phyName == null)
                return new WordPair(displayName);
            
            return new WordPair(displayName, phyName);
        }
        #endregion
    }
}
