/*
 * Logical AND over the collection. It stops at the first condition that fails, and an empty And
 * matches.
 */
using System.Collections.Generic;

namespace Quasalia.MainSystem.LoginControls
{
    // 当且仅当所有条件均为 true 时为真。
    public class And : ConditionCollection
    {
        public override bool Matched(global::System.Collections.Generic.IDictionary<string, object> context)
        {
            foreach (var item in this)
            {
                if (!item.Matched(context))
                    return false;
            }
            return true;
        }
    }
}
