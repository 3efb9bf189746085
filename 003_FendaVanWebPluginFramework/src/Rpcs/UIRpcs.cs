/*
 * Exposes JSON-RPC lookups that return choice-box words as pairs of physical name and display name
 * for a data kind and its arguments. Both endpoints share one lazy query and differ only in
 * whether the result is truncated.
 */
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.JsonRpc;
using System.Collections;
using FendaVan.WebControls2;


namespace FendaVan.WebPluginFramework.Rpcs
{
    [Rpc]
    static class UIRpcs
    {
        [Rpc]
        public static List<StrPair> GetChoiceBoxWords(string dataKind, string inputArgument, string codeArgument)
        {
            return doGetChoiceBoxWords(dataKind, inputArgument, codeArgument).ToList();
        }

        [Rpc]
        public static List<StrPair> GetChoiceBoxWords2(string dataKind, string inputArgument, string codeArgument, int maxCounts)
        {
            // Take cuts the sequence after the settings query has run; a maxCounts of zero or less
            // gives an empty list.
            return doGetChoiceBoxWords(dataKind, inputArgument, codeArgument).Take(maxCounts).ToList();
        }

        static IEnumerable<StrPair> doGetChoiceBoxWords(string dataKind, string inputArgument, string codeArgument)
        {
            ChoiceBoxArgument arg = new ChoiceBoxArgument(dataKind, inputArgument, codeArgument, 0, 50);
            var words = ChoiceBoxSettings.GetWords(arg, false);
            // The typed range variable casts each item to WordPair. The query runs lazily, only
            // when a caller enumerates it with ToList.
            return from WordPair word in words select new StrPair(word.PhyName, word.DisplayName);
        }

    }
}
