/*
 * Mouse setting IDs use the same layout, with the category in bits 16–30, but with their own
 * category numbers: illumination is 0x10000 here and 0x30000 in KeyboardSettingItem.
 */
using System;

namespace PCWidget.Model
{
    [Flags]
    public enum MouseSettingItem
    {
        profile,
        profileStatus,
        save,
        discardChanges,

        // Illumination Settings
        illuminationSettings = 0x0001_0000,
        illuminationColorRGB,

        // Performance
        performance = 0x0002_0000,
        dpi,
        pollingRate,
        lod,
        motionSync,
        angleSnap,

        // deviceSettings
        deviceSettings = 0x0003_0000,
        profileUsedForDevSwith1,
        profileUsedForDevSwith2,
        profileUsedForDevSwith3,
        profileUsedForDevSwith4,

        // button assign
        buttonAssign = 0x0004_0000,
        /// <summary>
        /// lButtonAssign through _5ButtonAssign are 0x40001 to 0x40005; masking any of them gives
        /// buttonAssign.
        /// </summary>
        lButtonAssign,
        rButtonAssign,
        wheelButtonAssign,
        _4ButtonAssign,
        _5ButtonAssign,

        // bit mask
        CategoryMask = 0x7FFF_0000,
    }
}
