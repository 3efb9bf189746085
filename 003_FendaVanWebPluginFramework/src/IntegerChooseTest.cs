/*
 * Internal enum offering three ordered choice values.
 */
namespace FendaVan.WebPluginFramework
{
    enum IntegerChooseTest
    {
        选项一,
        选项二,
        选项三
    }
}
