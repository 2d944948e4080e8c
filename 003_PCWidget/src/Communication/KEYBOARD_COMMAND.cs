namespace PCWidget.Communication;

/// <summary>
/// The low byte is the COMMAND direction and the high byte is the item index. Split a value as
/// (byte)v and v &gt;&gt; 8; for example 0x06A0 gives 0xA0 and 0x06.
/// </summary>
public enum KEYBOARD_COMMAND : ushort
{
    //  Get commands
    GET_DEVICE_INFORMATION                                  = 0xA0,     // 0xA0 + (0x00 << 8)
    GET_PROFILE_NAME                                        = 0x1A0,    // 0xA0 + (0x01 << 8)
    GET_LIGHTING_EFFECT_INFORMATION                         = 0x2A0,    // 0xA0 + (0x02 << 8)
    GET_PALETTE_CUSTOM_COLOR_SETTING1                       = 0x3A0,    // 0xA0 + (0x03 << 8)
    /// <summary>
    /// Uses the same index 0x04 as SET_GAME_MODE_FUNCTION_ENABLE_DISABLE, although the names
    /// differ.
    /// </summary>
    GET_GAME_FUNCTION_ENABLE_DISABLE                        = 0x4A0,    // 0xA0 + (0x04 << 8)
    GET_KEY_SETTING_INFO                                    = 0x5A0,    // 0xA0 + (0x05 << 8)
    GET_KEY_TRIGGER_POINT                                   = 0x6A0,    // 0xA0 + (0x06 << 8)
    GET_KEY_RAPID_TRIGGER_MAKE_POINT                        = 0x7A0,    // 0xA0 + (0x07 << 8)
    GET_KEY_RAPID_TRIGGER_BREAK_POINT                       = 0x8A0,    // 0xA0 + (0x08 << 8)
    GET_KEY_WITH_FN_KEY_SETTING_INFO                        = 0x9A0,    // 0xA0 + (0x09 << 8)
    GET_PALETTE_CUSTOM_COLOR_SETTING2                       = 0xAA0,    // 0xA0 + (0x0A << 8)
    /// <summary>
    /// Index 0x10 is the info block and 0x10 + n is macro key n, so key 10 is 0x1A.
    /// </summary>
    GET_MACRO_KEY_INFO                                      = 0x10A0,   // 0xA0 + (0x10 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_01                         = 0x11A0,   // 0xA0 + (0x11 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_02                         = 0x12A0,   // 0xA0 + (0x12 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_03                         = 0x13A0,   // 0xA0 + (0x13 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_04                         = 0x14A0,   // 0xA0 + (0x14 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_05                         = 0x15A0,   // 0xA0 + (0x15 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_06                         = 0x16A0,   // 0xA0 + (0x16 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_07                         = 0x17A0,   // 0xA0 + (0x17 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_08                         = 0x18A0,   // 0xA0 + (0x18 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_09                         = 0x19A0,   // 0xA0 + (0x19 << 8)
    GET_MACRO_KEY_DATA_MACRO_KEY_10                         = 0x1AA0,   // 0xA0 + (0x1A << 8)
    /// <summary>
    /// Default variants add 0x30 to the index of the current setting. For example, trigger point
    /// 0x06 becomes 0x36, up to 0x3A for palette 2.
    /// </summary>
    GET_DEFAULT_PROFILE_NAME                                = 0x31A0,   // 0xA0 + (0x31 << 8)
    GET_DEFAULT_LIGHTING_EFFECT_INFORMATION                 = 0x32A0,   // 0xA0 + (0x32 << 8)
    GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1               = 0x33A0,   // 0xA0 + (0x33 << 8)
    GET_DEFAULT_GAME_FUNCTION_ENABLE_DISABLE                = 0x34A0,   // 0xA0 + (0x34 << 8)
    GET_KEY_DEFAULT_SETTING_INFO                            = 0x35A0,   // 0xA0 + (0x35 << 8)
    GET_KEY_DEFAULT_TRIGGER_POINT                           = 0x36A0,   // 0xA0 + (0x36 << 8)
    GET_KEY_DEFAULT_RAPID_TRIGGER_MAKE_POINT                = 0x37A0,   // 0xA0 + (0x37 << 8)
    GET_KEY_DEFAULT_RAPID_TRIGGER_BREAK_POINT               = 0x38A0,   // 0xA0 + (0x38 << 8)
    GET_WITH_FN_KEY_DEFAULT_KEY_SETTING_INFO                = 0x39A0,   // 0xA0 + (0x39 << 8)
    GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2               = 0x3AA0,   // 0xA0 + (0x3A << 8)
    /// <summary>
    /// Breaks the 0x30 rule: the non-default counterpart sits at index 0x42, not 0x0B.
    /// </summary>
    GET_DEFAULT_All_LIGHTING_EFFECT_INFORMATION             = 0x3BA0,   // 0xA0 + (0x3B << 8)
    GET_ALL_LIGHTING_EFFECT_INFORMATION                     = 0x42A0,   // 0xA0 + (0x42 << 8)

    //  Set commands
    SET_CURRENT_PROFILE                                     = 0x20,     // 0x20 + (0x00 << 8)
    /// <summary>
    /// Index 0x00 differs by direction: the get reads device information while this set selects the
    /// profile. Pairing gets and sets by index only holds where the names match.
    /// </summary>
    SET_PROFILE_NAME                                        = 0x120,    // 0x20 + (0x01 << 8)
    SET_LIGHTING_EFFECT_INFORMATION                         = 0x220,    // 0x20 + (0x02 << 8)
    SET_PALETTE_CUSTOM_COLOR_SETTING1                       = 0x320,    // 0x20 + (0x03 << 8)
    SET_GAME_MODE_FUNCTION_ENABLE_DISABLE                   = 0x420,    // 0x20 + (0x04 << 8)
    SET_KEY_SETTING_INFO                                    = 0x520,    // 0x20 + (0x05 << 8)
    SET_KEY_TRIGGER_POINT                                   = 0x620,    // 0x20 + (0x06 << 8)
    SET_KEY_RAPID_TRIGGER_MAKE_POINT                        = 0x720,    // 0x20 + (0x07 << 8)
    SET_KEY_RAPID_TRIGGER_BREAK_POINT                       = 0x820,    // 0x20 + (0x08 << 8)
    SET_KEY_WITH_FN_KEY_SETTING_INFO                        = 0x920,    // 0x20 + (0x09 << 8)
    SET_PALETTE_CUSTOM_COLOR_SETTING2                       = 0xA20,    // 0x20 + (0x0A << 8)
    SET_MACRO_KEY_INFO                                      = 0x1020,   // 0x20 + (0x10 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_01                         = 0x1120,   // 0x20 + (0x11 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_02                         = 0x1220,   // 0x20 + (0x12 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_03                         = 0x1320,   // 0x20 + (0x13 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_04                         = 0x1420,   // 0x20 + (0x14 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_05                         = 0x1520,   // 0x20 + (0x15 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_06                         = 0x1620,   // 0x20 + (0x16 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_07                         = 0x1720,   // 0x20 + (0x17 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_08                         = 0x1820,   // 0x20 + (0x18 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_09                         = 0x1920,   // 0x20 + (0x19 << 8)
    SET_MACRO_KEY_DATA_MACRO_KEY_10                         = 0x1A20,   // 0x20 + (0x1A << 8)
    SET_FUNCTIONS_OF_PROFILE_TO_DEFAULT                     = 0x2020,   // 0x20 + (0x20 << 8)
    /// <summary>
    /// Calibration at 0x22 and 0x23 exists only as a set; no get uses these indices.
    /// </summary>
    KEY_CALIBRATION_0_MM_START_STOP                         = 0x2220,   // 0x20 + (0x22 << 8)
    KEY_CALIBRATION_3_4_MM_START_STOP                       = 0x2320,   // 0x20 + (0x23 << 8)
    /// <summary>
    /// No get uses index 0x30. Values stay distinct across groups anyway because the low byte
    /// differs.
    /// </summary>
    SET_SAVE_PROFILE_INFO                                   = 0x3020,   // 0x20 + (0x30 << 8)
    SET_ALL_LIGHTING_EFFECT_INFORMATION                     = 0x4220,   // 0x20 + (0x42 << 8)

    //  Information notification
    NOTIFY_CURRENT_PROFILE_NUMBER                           = 0x99,     // 0x99 + (0x00 << 8)
    /// <summary>
    /// Notification indices 0x00-0x05 have their own meanings. Index 0x01 here is the lighting
    /// effect, not the profile name.
    /// </summary>
    NOTIFY_CURRENT_LIGHTING_EFFECT                          = 0x199,    // 0x99 + (0x01 << 8)
    NOTIFY_VOLUME_KNOB_DIRECTION                            = 0x299,    // 0x99 + (0x02 << 8)
    NOTIFY_ILLUMINATION_MODE_SAVE                           = 0x399,    // 0x99 + (0x03 << 8)
    NOTIFY_ILLUMINATION_MODE_CANCEL                         = 0x499,    // 0x99 + (0x04 << 8)
    NOTIFY_PROFESSIONAL_MODE_CHANGED                        = 0x599,    // 0x99 + (0x05 << 8)
    NOTIFY_PROFILE_NAME                                     = 0x699,    // 0x99 + (0x06 << 8) (index not fixed by the code)
}
