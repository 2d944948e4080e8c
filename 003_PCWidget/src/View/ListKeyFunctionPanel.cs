/*
 * Supplies the function-key table, always stored under MULTI_LANGUAGE.US: two rows of square keys
 * taken from STANDARD_KEY by byte range, the second row ending with three SPECIAL_KEY entries.
 */
using PCWidget.Communication;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PCWidget.View
{
    public class ListKeyFunctionPanel : ListKeyPanel
    {
        private static readonly ReadOnlyCollection<SPECIAL_KEY> SP_KEYS = new(
        [
            SPECIAL_KEY.PROFILE_CYCLE,
            SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_UP,
            SPECIAL_KEY.BACKLIGHT_BRIGHTNESS_DOWN,
        ]);

        public ListKeyFunctionPanel() : base("STR_KEY_ASSIGNMENT_LIST_ALL_FN", MULTI_LANGUAGE.US)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            STANDARD_KEY[] standardKeys = Enum.GetValues<STANDARD_KEY>();

            // The first row joins two value ranges, 58–69 and 104–107. Enum.GetValues returns
            // values in ascending order, so the lower range comes first.
            yield return standardKeys
                .Where(k => (58 <= (byte)k && (byte)k <= 69) || (104 <= (byte)k && (byte)k <= 107))
                .Cast<Enum>();

            yield return standardKeys
                .Where(k => 108 <= (byte)k && (byte)k <= 115)
                .Cast<Enum>()
                .Concat(SP_KEYS.Cast<Enum>());
        }

        protected override double GetKeyWidth(Enum keyCode)
        {
            return ITEM_WIDTH;
        }
    }
}
