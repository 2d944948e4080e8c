/*
 * Byte event identifiers grouped in bands by their high nibble: 0x0_ for device info and the three
 * aggregate reads, 0x2_ for volumes, 0x4_ for AMB/NC, 0x6_ for BT, 0x8_ for power-off and LED, and
 * 0xA0 for firmware; 0x05 is skipped.
 */
namespace PCWidget.ViewModel
{
    public enum EVENT_ID : byte
    {
        _2GHZ_CONNECT_STATUS = 0x01,
        MODEL_INFO = 0x02,
        FW_VERSION = 0x03,
        BATTERY_INFO = 0x04,
        ALL_FUNCTION_SETTINGS_PART1 = 0x06,
        ALL_FUNCTION_SETTINGS_PART2 = 0x07,
        ALL_FUNCTION_SETTINGS_PART3 = 0x08,

        HEADPHONE_VOLUME_SETTING = 0x21,
        GAME_CHAT_MIX_BALANCE = 0x22,
        SIDETONE_VOLUME = 0x23,

        MIC_VOLUME = 0x24,

        AMB_SETTING = 0x41,
        NC_TOGGLE_SETTING = 0x42,
        NC_STARTUP_MODE = 0x43,

        BT_STATUS = 0x61,
        BT_SOUND_QUALITY = 0x62,
        BT_STARTUP_MODE = 0x63,

        AUTO_POWER_OFF_SETTING = 0x81,
        LED_SETTING = 0x82,

        UPDATE_FIRMWERE = 0xA0,
    };
}
