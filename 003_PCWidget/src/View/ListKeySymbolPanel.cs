/*
 * Fixes the table type for the symbol panels; subclasses give the language and the keys.
 */
using PCWidget.Communication;

namespace PCWidget.View
{
    public abstract class ListKeySymbolPanel : ListKeyPanel
    {
        protected ListKeySymbolPanel(MULTI_LANGUAGE language) : base("STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL", language)
        {
        }
    }
}
