/*
 * Lists the symbol keys for MULTI_LANGUAGE.JP as one row of standard-width squares, which
 * ListKeyPanel lays out left to right in the order given here.
 */
using PCWidget.Communication;
using System.Collections.Generic;

namespace PCWidget.View
{
    public class JPListKeySymbolPanel : ListKeySymbolPanel
    {
        public JPListKeySymbolPanel() : base(MULTI_LANGUAGE.JP)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            // Order sets position: each key starts one ITEM_WIDTH plus spacing to the right of the
            // previous one, so the twelfth key starts at x = 10 + 11 × 32 = 362.
            yield return new Enum[]
            {
                STANDARD_KEY.MINUS,
                STANDARD_KEY.EQUALS,
                STANDARD_KEY.RESERVE_24,
                STANDARD_KEY.BRACKET_LEFT,
                STANDARD_KEY.BRACKET_RIGHT,
                STANDARD_KEY.SEMICOLON,
                STANDARD_KEY.QUOTE,
                STANDARD_KEY.RESERVE_1,
                STANDARD_KEY.COMMA,
                STANDARD_KEY.PERIOD,
                STANDARD_KEY.RESERVE_22,
                STANDARD_KEY.SLASH,
            };
        }

        protected override double GetKeyWidth(Enum keyCode)
        {
            return ITEM_WIDTH;
        }
    }
}
