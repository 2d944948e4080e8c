/*
 * Keyboard setting IDs: bits 16–30 hold a category and the low bits hold an index. Each category
 * starts with a marker member whose index is 0.
 */
using System;

namespace PCWidget.Model
{
    /// <summary>
    /// Members are sequential, not single bits, so OR-ing two of them can land on another item:
    /// 0x10001 | 0x10002 = 0x10003, which is rpReLink.
    /// </summary>
    [Flags]
    public enum KeyboardSettingItem
    {
        profile,
        profileStatus,
        save,
        discardChanges,

        // Performance
        performance = 0x0001_0000,
        actuationPoint,
        rapidTrigger,
        rpReLink,
        resetPoint,
        restartPoint,

        // DeviceSettings
        deviceSettings = 0x0002_0000,
        disableSpecificKey,
        disableAltTab,
        disableAltF4,
        disableWindowsKey,
        ultraLowLatencyMode,

        // Illumination
        illuminationSettings = 0x0003_0000,
        illuminationPreset,
        illuminationColorRGB,
        illuminationBrightness,
        illuminationSpeed,

        // KeyAssignment
        keyAssignmentSettings = 0x0004_0000,
        keyAssignment,
        volumeDialSettings,
        macro,

        // bit mask
        CategoryMask = 0x7FFF_0000,
    }
}
