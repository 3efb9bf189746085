using System.Collections.Generic;
using System.Xml;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.ChoiceBoxes {

    /// <summary>Keeps the smart order (most chosen first) of each data kind.</summary>
    public interface IChoiceBoxService {
        SmartOrder GetSmartOrder(string datakind);
    }

    /// <summary>Reads the words of a data kind from its element in ChoiceBoxConfig.xml.</summary>
    public interface IChoiceBoxPlugin {
        IEnumerable<WordPair> GetWords(XmlReader reader, string inputArgument, string codeArgument);
    }

    public interface IChoiceBoxPlugin2 : IChoiceBoxPlugin {
        IEnumerable<WordPair> GetWords(XmlReader reader, ChoiceBoxArgument arg);
    }
}
