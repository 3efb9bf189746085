/*
 * Produces a CustomAttributeBuilder so an attribute can be applied to types built with
 * Reflection.Emit.
 */
using System.Reflection.Emit;

namespace Quasalia.Dbo
{
    public interface IDboAttribute
    {
        CustomAttributeBuilder Create();
    }
}
