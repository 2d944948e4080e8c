/*
 * Holds the layout rules the shortcut tables share: a common first row, a width for each key type,
 * and the rule that a KEYCODE_MODIFY key takes the same slot as the key before it. Subclasses
 * supply only the language and the second row. ListKeyPanel's table builder handles both rows,
 * calling IsSameSizePreviousKey for each key and GetKeyWidth only when that returns false.
 */
using PCWidget.Communication;
using System.Collections.ObjectModel;

namespace PCWidget.View
{
    public abstract class ListKeyShortcutPanelBase : ListKeyPanel
    {
        /// <summary>
        /// Each shift key is listed as STANDARD_KEY then KEYCODE_MODIFY, so the second entry reuses
        /// the first one's rectangle.
        /// </summary>
        protected static readonly ReadOnlyCollection<Enum> FIRST_LINE_KEYS = new(
        [
            STANDARD_KEY.BACKSPACE,
            STANDARD_KEY.DEL,
            STANDARD_KEY.INSERT,
            STANDARD_KEY.HOME,
            STANDARD_KEY.END,
            STANDARD_KEY.PGUP,
            STANDARD_KEY.PGDN,
            STANDARD_KEY.PRINT,
            STANDARD_KEY.PAUSE,
            STANDARD_KEY.TAB,
            STANDARD_KEY.CAP,
            STANDARD_KEY.L_SHIFT,
            KEYCODE_MODIFY.L_SHIFT,
            STANDARD_KEY.R_SHIFT,
            KEYCODE_MODIFY.R_SHIFT,
        ]);

        /// <summary>
        /// Widths in layout units, read through a double cast. Equal values such as Caps and Shift
        /// are allowed in a C# enum and simply share the number.
        /// </summary>
        protected enum SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE
        {
            Pause = 40,
            Caps = 36,
            Shift = 36,
            Ctrl = 32,
            Win = 32,
            Alt = 32,
            NumLock = 36,
            Enter = 40,
            FnLock = 36,
        }

        public ListKeyShortcutPanelBase(MULTI_LANGUAGE language) : base("STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT", language)
        {
        }

        /// <summary>
        /// Returning true keeps both x and width from the previous key, so the pair overlaps
        /// exactly.
        /// </summary>
        protected override bool IsSameSizePreviousKey(Enum keyCode)
        {
            return keyCode switch
            {
                KEYCODE_MODIFY.L_CTRL or
                KEYCODE_MODIFY.L_SHIFT or
                KEYCODE_MODIFY.L_ALT or
                KEYCODE_MODIFY.L_WIN or
                KEYCODE_MODIFY.R_CTRL or
                KEYCODE_MODIFY.R_SHIFT or
                KEYCODE_MODIFY.R_ALT => true,
                _ => false,
            };
        }

        /// <summary>
        /// For the MULTI_LANGUAGE.US second row, L_CTRL sits at x 10 with width 32, and its twin
        /// takes the same spot. R_CTRL follows at 10 + 32 + 4 = 46, and L_ALT at 46 + 32 + 4 = 82.
        /// Unlisted keys fall back to ITEM_WIDTH, 28.
        /// </summary>
        protected override double GetKeyWidth(Enum keyCode)
        {
            return keyCode switch
            {
                STANDARD_KEY.PAUSE => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Pause,
                STANDARD_KEY.CAP => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Caps,
                STANDARD_KEY.L_SHIFT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Shift,
                STANDARD_KEY.R_SHIFT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Shift,
                STANDARD_KEY.L_CTRL => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl,
                STANDARD_KEY.R_CTRL => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl,
                STANDARD_KEY.L_WIN => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Win,
                STANDARD_KEY.L_ALT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Alt,
                STANDARD_KEY.R_ALT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Alt,
                STANDARD_KEY.NUM_LOCK => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.NumLock,
                STANDARD_KEY.ENTER => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Enter,
                SPECIAL_KEY.FN_LOCK => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.FnLock,
                KEYCODE_MODIFY.L_SHIFT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Shift,
                KEYCODE_MODIFY.R_SHIFT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Shift,
                KEYCODE_MODIFY.L_CTRL => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl,
                KEYCODE_MODIFY.R_CTRL => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl,
                KEYCODE_MODIFY.L_WIN => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Win,
                KEYCODE_MODIFY.L_ALT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Alt,
                KEYCODE_MODIFY.R_ALT => (double)SHORTCUTKEY_SWITCH_SCALE_WIDTH_TYPE.Alt,
                _ => ITEM_WIDTH,
            };
        }
    }
}
