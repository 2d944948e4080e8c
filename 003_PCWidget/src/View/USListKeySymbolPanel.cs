/*
 * Lists the symbol keys for MULTI_LANGUAGE.US as one row of square keys in the order given.
 */
using PCWidget.Communication;
using System.Collections.Generic;

namespace PCWidget.View
{
    public class USListKeySymbolPanel : ListKeySymbolPanel
    {
        public USListKeySymbolPanel() : base(MULTI_LANGUAGE.US)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            // Ten keys, and list order is screen order. A key left out here is collapsed if a
            // child still names it.
            yield return new Enum[]
            {
                STANDARD_KEY.MINUS,
                STANDARD_KEY.SLASH,
                STANDARD_KEY.BACK_SLASH,
                STANDARD_KEY.COMMA,
                STANDARD_KEY.PERIOD,
                STANDARD_KEY.SEMICOLON,
                STANDARD_KEY.BRACKET_LEFT,
                STANDARD_KEY.BRACKET_RIGHT,
                STANDARD_KEY.QUOTE,
                STANDARD_KEY.REVERSE_SINGLE_QUOTE,
            };
        }

        protected override double GetKeyWidth(Enum keyCode)
        {
            return ITEM_WIDTH;
        }
    }
}
