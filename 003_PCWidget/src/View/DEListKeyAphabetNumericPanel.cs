/*
 * Builds the alphanumeric key grid that ListKeyPanel lays out for MULTI_LANGUAGE.DE: three rows
 * picked from all STANDARD_KEY values by byte range, every key the standard square width. The base
 * constructor calls GetKeyCodes once per table type and language, and later instances reuse the
 * cached result.
 */
using PCWidget.Communication;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PCWidget.View
{
    public class DEListKeyAphabetNumericPanel : ListKeyAphabetNumericPanel
    {
        private static readonly ReadOnlyCollection<STANDARD_KEY> INCLUDE_UNIQUE_KEYS = new(
        [
            STANDARD_KEY.Z,
            STANDARD_KEY.Y,
            STANDARD_KEY.QUOTE,
            STANDARD_KEY.SEMICOLON,
            STANDARD_KEY.BRACKET_LEFT,
            STANDARD_KEY.MINUS,
        ]);

        public DEListKeyAphabetNumericPanel() : base(MULTI_LANGUAGE.DE)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            STANDARD_KEY[] standardKeys = Enum.GetValues<STANDARD_KEY>();

            yield return standardKeys
                .Where(k => 4 <= (byte)k && (byte)k <= 19)
                .Cast<Enum>();

            // Second row: the keys valued 20 to 27 in ascending value order, then the extra keys
            // in list order, then the two ALPHANUMERIC keys at the row's end.
            yield return standardKeys
                .Where(k => 20 <= (byte)k && (byte)k <= 27)
                .Concat(INCLUDE_UNIQUE_KEYS)
                .Concat<STANDARD_KEY>([STANDARD_KEY.ALPHANUMERIC_1, STANDARD_KEY.ALPHANUMERIC_2])
                .Cast<Enum>();

            yield return standardKeys
                .Where(k => 32 <= (byte)k && (byte)k <= 39)
                .Cast<Enum>();
        }

        protected override double GetKeyWidth(Enum keyCode)
        {
            return ITEM_WIDTH;
        }
    }
}
