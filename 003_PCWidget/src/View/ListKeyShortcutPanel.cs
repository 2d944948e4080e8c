/*
 * Gives the shortcut key list for MULTI_LANGUAGE.US: the shared first row from
 * ListKeyShortcutPanelBase, followed by a second row of its own.
 */
using PCWidget.Communication;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PCWidget.View
{
    public class ListKeyShortcutPanel : ListKeyShortcutPanelBase
    {
        /// <summary>
        /// Each STANDARD_KEY followed by its KEYCODE_MODIFY twin is drawn in the same slot, because
        /// the base class reports the twin as the same size as the previous key.
        /// </summary>
        private static readonly ReadOnlyCollection<Enum> SECOND_LINE_KEYS = new(
        [
            STANDARD_KEY.L_CTRL,
            KEYCODE_MODIFY.L_CTRL,
            STANDARD_KEY.R_CTRL,
            KEYCODE_MODIFY.R_CTRL,
            STANDARD_KEY.L_ALT,
            KEYCODE_MODIFY.L_ALT,
            STANDARD_KEY.R_ALT,
            KEYCODE_MODIFY.R_ALT,
            STANDARD_KEY.L_WIN,
            KEYCODE_MODIFY.L_WIN,
            STANDARD_KEY.NUM_LOCK,
            STANDARD_KEY.ENTER,
            SPECIAL_KEY.FN_LOCK,
        ]);

        public ListKeyShortcutPanel() : base(MULTI_LANGUAGE.US)
        {
        }

        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            yield return FIRST_LINE_KEYS;
            yield return SECOND_LINE_KEYS;
        }
    }
}
