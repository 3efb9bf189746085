/*
 * Callback hook that runs a named action, with a string parameter, on a bill object.
 */
namespace QUASALIA.B3Frameworks.BL
{
    public interface IBillMessageCallbackBL
    {
        void ExecuteBillCallbackAction(object dmo, string action, string parameter);
    }
}
