/*
 * Logical OR over the collection. It stops at the first condition that matches, and an empty Or
 * never matches.
 */
using System.Collections.Generic;

namespace Quasalia.MainSystem.LoginControls
{
    // 如果有一个条件为 true 时为真。
    public class Or : ConditionCollection
    {
        public override bool Matched(global::System.Collections.Generic.IDictionary<string, object> context)
        {
            foreach (var item in this)
            {
                if (item.Matched(context))
                    return true;
            }
            return false;
        }
    }
}
