namespace PCWidget.ViewModel
{
    /// <summary>
    /// The ids fall into groups with gaps between them: 1 to 9, 33 to 37, 65 to 67, 97 to 99, 129
    /// to 143, then 160. When adding one, stay inside the group's range.
    /// </summary>
    public enum EVENT_ID : byte
    {
        _2GHZ_CONNECT_STATUS = 1,
        MODEL_INFO = 2,
        FW_VERSION = 3,
        BATTERY_INFO = 4,
        HOST_SELECT_SWITCH = 5,
        /// <summary>
        /// The full settings come in three consecutive parts, ids 6 to 8.
        /// </summary>
        ALL_FUNCTION_SETTINGS_PART1 = 6,
        ALL_FUNCTION_SETTINGS_PART2 = 7,
        ALL_FUNCTION_SETTINGS_PART3 = 8,
        BOOT_STATUS = 9,
        HEADPHONE_VOLUME_SETTING = 33,
        GAME_CHAT_MIX_BALANCE = 34,
        SIDETONE_VOLUME = 35,
        MIC_VOLUME = 36,
        SURROUND_SETTING = 37,
        AMB_SETTING = 65,
        NC_TOGGLE_SETTING = 66,
        NC_STARTUP_MODE = 67,
        BT_STATUS = 97,
        BT_SOUND_QUALITY = 98,
        BT_STARTUP_MODE = 99,
        AUTO_POWER_OFF_SETTING = 129,
        LED_SETTING = 130,
        VP_LANGUAGE_SETTING = 131,
        GUIDANCE_SETTING = 132,
        CONNECTION_DESTINATION_MODE = 133,
        WEARING_STATUS_DETECTOR_CAPABILITY = 134,
        WEARING_STATUS_DETECTOR_STATUS = 135,
        WEARING_STATUS_DETECTOR_PARAM = 136,
        WEARING_STATUS_DETECTOR_EXTENDED_PARAM = 137,
        IMPRESS_INFO = 138,
        IMPRESS_DATA = 139,
        ASSIGNABLE_SETTINGS_CAPABILITY = 140,
        ASSIGNABLE_SETTINGS_PARAM = 141,
        INCOMING_PERMISSION_SETTING = 142,
        MIC_ATTACHED_STATUS = 143,
        /// <summary>
        /// Enumerated after part 3 for GTW. Its number is given nowhere; 144 (the next free one)
        /// is a choice. It has no entry in the event table, so it is never sent.
        /// </summary>
        DSEE_ULTIMATE_MODE = 144,
        UPDATE_FIRMWERE = 160
    }
}
