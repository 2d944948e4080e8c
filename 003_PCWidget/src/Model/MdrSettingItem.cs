/*
 * MdrSettingItem IDs keep the category in bits 16–30, read with & CategoryMask. soundProfile
 * through impressDataAvailabilityRight (0 to 8) fall in category 0.
 */
using System;

namespace PCWidget.Model
{
    [Flags]
    public enum MdrSettingItem
    {
        soundProfile,
        eqPreset,
        eqAxis,
        surround,
        drc,
        hrtf,
        impress,
        impressDataAvailabilityLeft,
        impressDataAvailabilityRight,

        // Main Setting
        noiseCanceling = 0x0001_0000,
        outSideLevel,
        voiceFocus,
        togglebutton,
        modeAtStartUp,

        // Volume Mix
        volumes = 0x0002_0000,
        /// <summary>
        /// hpVolume is 0x20001; volumes itself, 0x20000, is the category marker.
        /// </summary>
        hpVolume,
        chatBalance,

        // Microphones
        microphones = 0x0003_0000,
        micVolume,
        autoGainControl,
        micTest,
        sideTone,
        micMuteStatus,

        // Hardware
        hardware = 0x0004_0000,
        autoPowerOff,
        ledAutoOff,
        btSoundQuality,
        powerOnBtMode,
        incomingCallStatus,
        // Assigned Button
        presetLeft,
        /// <summary>
        /// The button items open no category of their own, so they continue hardware: presetLeft is
        /// 0x40006, longRight is 0x4000F, and masking any of them gives hardware 0x40000.
        /// </summary>
        singleLeft,
        doubleLeft,
        tripleLeft,
        longLeft,   
        presetRight,
        singleRight,
        doubleRight,
        tripleRight,
        longRight,

        // VP Setting
        guidance = 0x0005_0000,
        vpLanguage,

        // bit mask
        CategoryMask = 0x7FFF_0000,
    }
}
