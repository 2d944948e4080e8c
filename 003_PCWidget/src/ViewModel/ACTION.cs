/*
 * Tap and click patterns as a byte, numbered 0 to 7 as written; SINGLE_TAP_CLICK 0 is the default.
 */
namespace PCWidget.ViewModel
{
	public enum ACTION : byte
	{
        SINGLE_TAP_CLICK = 0,
        DOUBLE_TAP_CLICK = 1,
        TRIPLE_TAP_CLICK = 2,
        REPEAT_TAP_CLICK = 3,
        SINGLE_TAP_CLICK_AND_HOLD = 4,
        DOUBLE_TAP_CLICK_AND_HOLD = 5,
        LONG_PRESS_THEN_ACTIVATE = 6,
        LONG_PRESS_DURING_ACTIVATION = 7,
	}
}
