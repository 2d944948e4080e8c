/*
 * Gives the shortcut key list for MULTI_LANGUAGE.JP: the shared first row from
 * ListKeyShortcutPanelBase, then its own second row. The base class supplies the widths and the
 * paired placement.
 */
using PCWidget.Communication;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCWidget.View
{
    public class JPListKeyShortcutPanel : ListKeyShortcutPanelBase
    {
        /// <summary>
        /// Unlike the MULTI_LANGUAGE.US list, this row has no R_ALT pair. Each STANDARD_KEY
        /// followed by its KEYCODE_MODIFY twin shares one slot.
        /// </summary>
        private static readonly ReadOnlyCollection<Enum> SECOND_LINE_KEYS = new(
        [
            STANDARD_KEY.L_CTRL,
            KEYCODE_MODIFY.L_CTRL,
            STANDARD_KEY.R_CTRL,
            KEYCODE_MODIFY.R_CTRL,
            STANDARD_KEY.L_ALT,
            KEYCODE_MODIFY.L_ALT,
            STANDARD_KEY.L_WIN,
            KEYCODE_MODIFY.L_WIN,
            STANDARD_KEY.NUM_LOCK,
            STANDARD_KEY.ENTER,
            SPECIAL_KEY.FN_LOCK,
        ]);

        public JPListKeyShortcutPanel() : base(MULTI_LANGUAGE.JP)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            yield return FIRST_LINE_KEYS;
            yield return SECOND_LINE_KEYS;
        }
    }
}
