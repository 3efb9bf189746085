/*
 * Publishes the enabled subsystems as display-name/name pairs to the choice box registered under
 * the "子系统" key.
 */
using System.Collections.Generic;
using FendaVan.WebControls2;

namespace QUASALIA.B3System
{
    public class B3SystemChoiceBoxDataProvider
    {
        private static IEnumerable<WordPair> GetSubSystemList(ChoiceBoxArgument argu)
        {
            // Enumerated lazily, so the pairs reflect features enabled at the moment the choice
            // box asks for them.
            foreach (var subSystem in SubSystem.SubSystemList)
            {
                yield return new WordPair(subSystem.DisplayName, subSystem.Name);
            }
        }

        public static void Register()
        {
            ChoiceBoxSettings.Register("子系统", GetSubSystemList);
        }
    }
}
