using System;

namespace PCWidget.Model
{
    /// <summary>
    /// IDs run contiguously from 23001 to 23016, grouped under the category headings. Undefined is
    /// 0, the default value.
    /// </summary>
    public enum ActionTypeID
    {
        Undefined = 0,

        // 表示系
        DisplayedScreen = 23001,
        DisplayedDialog = 23002,

        // 設定系
        ApplicationSetting = 23003,
        MdrSetting = 23004,
        MonitorSetting = 23005,

        // APP動作
        Launch = 23006,
        Termination = 23007,
        KeepAlive = 23008,

        // 情報取得
        DisplayInfo = 23009,
        SystemInfo = 23010,

        // デバイス操作
        ConnectDevice = 23011,
        DisconnectDevice = 23012,

        // エラー
        Error = 23013,

        //--- for FlushAdditionalData START ---
        //api01
        MdrStatus = 23014,
        //api02
        MonitorStatus = 23015,
        //api04
        ApplicationStatus = 23016
        //--- for FlushAdditionalData END ---
    }

    //--- for HCP/AdditionalData_ApplicationStatus START ---
    public enum ApplicationStatusItem
    {
        /// <summary>
        /// Indexes 0 to 4 counted from appSync. Inserting or reordering a member shifts every later
        /// value.
        /// </summary>
        appSync = 0b0000,
        pp = appSync + 1,
        eula = appSync + 2,
        license = appSync + 3,
        appupdate = appSync + 4,
    };
    //--- for HCP/AdditionalData_ApplicationStatus END ---

    //--- for Json_AppSetting START ---
    [Flags]
    public enum ApplicationSettingItem
    {
        appSync = 0b0000,
        appSyncNum = 0b0001,

        /// <summary>
        /// CategoryMask is 0x7FFF0000, which covers bits 16 to 30. The low 16 bits hold the item
        /// index.
        /// </summary>
        CategoryMask = 0b111_1111_1111_1111_0000_0000_0000_0000,
    };
    //--- for Json_AppSetting END ---

    //--- for Json_MdrSetting START ---
    [Flags]
    public enum MdrSettingItem
    {
        //--- for soundProfile START ---
        soundProfile = 0b0000,

        eqPreset = soundProfile + 1,
        surround = soundProfile + 2,
        drc = soundProfile + 3,
        hrtf = soundProfile + 4,
        //--- for soundProfile END ---

        //--- for noiseControl START ---
        noiseCanceling = 0b1_0000_0000_0000_0000,

        /// <summary>
        /// Categories are 0x10000 apart (noiseCanceling 0x10000, hardware 0x40000). Each item adds
        /// 1, 2 and so on to its category.
        /// </summary>
        outSideLevel = noiseCanceling + 1,
        voiceFocus = noiseCanceling + 2,
        togglebutton = noiseCanceling + 3,
        modeAtStartUp = noiseCanceling + 4,
        //--- for noiseControl END ---

        //--- for volumes START ---
        volumes = 0b10_0000_0000_0000_0000,

        hpVolume = volumes + 1,
        chatBalance = volumes + 2,
        //--- for volumes END ---

        //--- for microphones START ---
        microphones = 0b11_0000_0000_0000_0000,

        /// <summary>
        /// Example: micTest is 0x30003, and 0x30003 &amp; CategoryMask gives 0x30000, the
        /// microphones category.
        /// </summary>
        micVolume = microphones + 1,
        autoGainControl = microphones + 2,
        micTest = microphones + 3,
        sideTone = microphones + 4,
        //--- for microphones END ---

        //--- for hardware START ---
        hardware = 0b100_0000_0000_0000_0000,

        autoPowerOff = hardware + 1,
        ledAutoOff = hardware + 2,
        btSoundQuality = hardware + 3,
        powerOnBtMode = hardware + 4,
        //--- for hardware END ---

        CategoryMask = 0b111_1111_1111_1111_0000_0000_0000_0000,
    };
    //--- for Json_MdrSetting END ---
}
