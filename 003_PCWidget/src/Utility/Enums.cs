/*
 * Small UI enums: a 4-bit key visual state, color-picker mode flags and a monitor profile
 * compatibility option.
 */
using System;

namespace PCWidget.Utility { 
    /// <summary>
    /// Bits are 1 hover, 2 selected, 4 editing and 8 changed; for example, ChangedSelectedHover is
    /// 8 + 2 + 1 = 11.
    /// </summary>
    public enum KeyVisualStatus : byte
    {
        DefaultRest = 0b_0000_0000,
        DefaultHover = 0b_0000_0001,
        DefaultSelectedRest = 0b_0000_0010,
        DefaultSelectedHover = 0b_0000_0011,
        DefaultEditingRest = 0b_0000_0100,
        DefaultEditingHover = 0b_0000_0101,
        DefaultEditingSelectedRest = 0b_0000_0110,
        DefaultEditingSelectedHover = 0b_0000_0111,
        ChangedRest = 0b_0000_1000,
        ChangedHover = 0b_0000_1001,
        ChangedSelectedRest = 0b_0000_1010,
        ChangedSelectedHover = 0b_0000_1011,
        ChangedEditingRest = 0b_0000_1100,
        ChangedEditingHover = 0b_0000_1101,
        ChangedEditingSelectedRest = 0b_0000_1110,
        ChangedEditingSelectedHover = 0b_0000_1111
    }

    [Flags]
    public enum MODE : ushort
    {
        /// <summary>
        /// ALL is 0, so HasFlag(ALL) is true for any value; COLOR_PALETTE is implicitly 1.
        /// </summary>
        ALL = 0,
        COLOR_PALETTE,
        HSV_WHEEL = 0x10,
        HSB_BAR = 0x20,
        HSV_SLIDER = 0x100,
        RGB_TEXT = 0x1000,
        COLOR_CODE = 0x2000
    }

    public enum MonitorProfileCompatibilityOption
    {
        None,
        IgnorePxPy,
        OnlyPxPy,
    }

}
