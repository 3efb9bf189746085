/*
 * Defines a test of whether a context dictionary matches a condition.
 */
using System.Collections.Generic;

namespace Quasalia.MainSystem.LoginControls
{
    public interface ICondition
    {
        bool Matched(IDictionary<string, object> context);
    }
}
