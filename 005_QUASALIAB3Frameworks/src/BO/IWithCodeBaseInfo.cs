/*
 * Gives a base-info object a readable and writable string Code.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
    public interface IWithCodeBaseInfo
    {
        String Code { get; set; }
    }
}
