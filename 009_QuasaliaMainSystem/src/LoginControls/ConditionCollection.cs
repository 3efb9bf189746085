/*
 * Base for conditions built from other conditions. Being both a list and an ICondition lets And
 * and Or nest inside each other.
 */
using System.Collections.Generic;

namespace Quasalia.MainSystem.LoginControls
{
    public abstract class ConditionCollection : List<ICondition>, ICondition
    {
        #region ICondition Members

        public abstract bool Matched(IDictionary<string, object> context);

        #endregion
    }
}
