/*
 * Lists the symbol keys for MULTI_LANGUAGE.UK as a single row of square keys, placed left to right
 * in the order given.
 */
using PCWidget.Communication;
using System.Collections.Generic;

namespace PCWidget.View
{
    public class UKListKeySymbolPanel : ListKeySymbolPanel
    {
        public UKListKeySymbolPanel() : base(MULTI_LANGUAGE.UK)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            // Twelve keys at 32-unit steps from x = 10, so the row ends at 10 + 11 × 32 + 28 =
            // 390, inside the panel's fixed width of 528.
            yield return new Enum[]
            {
                STANDARD_KEY.REVERSE_SINGLE_QUOTE,
                STANDARD_KEY.MINUS,
                STANDARD_KEY.EQUALS,
                STANDARD_KEY.BRACKET_LEFT,
                STANDARD_KEY.BRACKET_RIGHT,
                STANDARD_KEY.SEMICOLON,
                STANDARD_KEY.QUOTE,
                STANDARD_KEY.RESERVE_1,
                STANDARD_KEY.RESERVE_2,
                STANDARD_KEY.COMMA,
                STANDARD_KEY.PERIOD,
                STANDARD_KEY.SLASH,
            };
        }

        protected override double GetKeyWidth(Enum keyCode)
        {
            return ITEM_WIDTH;
        }
    }
}
