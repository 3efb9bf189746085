/*
 * Negates a single inner condition. Condition must be set before Matched is called, because
 * Matched uses it without a null check.
 */
using System.Collections.Generic;

namespace Quasalia.MainSystem.LoginControls
{
    // 当且仅当条件为 false 时为真。
    [Forks.Utils.ContentProperty("Condition")]
    public class Not : ICondition
    {
        public Not()
        {
        }

        private ICondition condition;

        public ICondition Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        #region ICondition Members


        public bool Matched(global::System.Collections.Generic.IDictionary<string, object> context)
        {
            return !Condition.Matched(context);
        }

        #endregion
    }
}
