/*
 * Drives the keyboard side of a USB HID protocol. A table ties each 16-bit command index to a
 * KeyboardParam element. Send wrappers pack a command, profile, low byte, location and optional
 * table for the base class, and hook overrides react to replies. A read begins with device
 * information, walks every profile name, then asks for the current profile's settings one reply at
 * a time, ending after the last macro key. Saving turns KeyboardProfile properties into set
 * commands or change flags. Two calibration flags, shared by OpenPort, the receive hook and
 * StartGetCommand, let a pending calibration be aborted before the next get.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using static System.Enum;
using static PCWidget.Communication.KeyboardParam;
using static PCWidget.Model.Logger;
using static PCWidget.Utility.Extensions;
using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// キーボードのパラメータ管理を行うクラスです。
    /// </summary>
    public class KeyboardCommunication : KeyboardMouseCommunicationBase<KeyboardProfile>
    {
        /// <summary>開通待機時間(ms)</summary>
        private const int OPEN_WAIT = 20;

        /// <summary>キーボードのパラメータ</summary>
        public KeyboardParam KeyboardParam => (KeyboardParam)Params;

        /// <inheritdoc/>
        protected override string LogHeader => "Keyboard";

        /// <inheritdoc/>
        protected override int WriteTimeout => UsbCommunication.WRITE_TIMEOUT_KEYBOARD;

        /// <inheritdoc/>
        protected override ushort UsagePage => UsbCommunication.USAGE_PAGE_KEYBOARD;

        /// <inheritdoc/>
        protected override int SendInterval => UsbCommunication.SEND_INTERVAL_KEYBOARD;

        /// <summary>ファームウェアバージョン</summary>
        public string Version
        {
            get
            {
                var version = KeyboardParam.deviceInformation.MCU1FwVer;
                // Each of the four components is printed in uppercase hex with no padding, so
                // components 1, 10, 0 and 255 give "1.A.0.FF".
                return $"{version.Major:X}.{version.Minor:X}.{version.Build:X}.{version.Revision:X}";
            }
        }

        /// <summary>キーキャリブレーション結果通知送信確認フラグのDictionary</summary>
        private ConcurrentDictionary<KEYBOARD_COMMAND, bool> isCalibrationResponseReceived { get; } = new(new Dictionary<KEYBOARD_COMMAND, bool>()
        {
            {KEYBOARD_COMMAND.KEY_CALIBRATION_0_MM_START_STOP, false },
            {KEYBOARD_COMMAND.KEY_CALIBRATION_3_4_MM_START_STOP, false},
        });

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public KeyboardCommunication() : base(new KeyboardParam())
        {
            // Lookup from command index to KeyboardMouseCommandInfo. Each entry holds a parameter
            // element, an optional length callback, the low-bit check flags and a false final
            // flag. Indexes fall into groups whose low byte is 0xA0, 0x20 or 0x99, and several
            // indexes share one element. For example, all eleven macro indexes in each of the
            // first two groups point at macroKeyInfo and pass its GetLength. Only the first macro
            // index of each group (0x10A0, 0x1020) adds LargeValueOK. The other 0xA0 macro entries
            // and both profile-name entries add LargeValueIgnore, while the 0x20 macro entries
            // keep SmallValueOK alone.
            eventTable = new Dictionary<ushort, KeyboardMouseCommandInfo>()
            {
                { 0x00A0, new KeyboardMouseCommandInfo(KeyboardParam.deviceInformation                    , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x01A0, new KeyboardMouseCommandInfo(KeyboardParam.profileName                          , KeyboardParam.profileName.GetLength    , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },// PROFILE_NAME
                { 0x02A0, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// LIGHTING_PRESET
                { 0x03A0, new KeyboardMouseCommandInfo(KeyboardParam.paletteCustomColorSetting            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// PALETTE_CUSTOM_COLOR
                { 0x04A0, new KeyboardMouseCommandInfo(KeyboardParam.gameModeFunctionEnableDisable        , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// GAME_MODE
                { 0x05A0, new KeyboardMouseCommandInfo(KeyboardParam.keySettingInfo                       , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x06A0, new KeyboardMouseCommandInfo(KeyboardParam.keyTriggerPoint                      , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// ACTUATION_POINT
                { 0x07A0, new KeyboardMouseCommandInfo(KeyboardParam.keyRapidTriggerMakePoint             , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// RESTART_POINT
                { 0x08A0, new KeyboardMouseCommandInfo(KeyboardParam.keyRapidTriggerBreakPoint            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// RESET_POINT
                { 0x09A0, new KeyboardMouseCommandInfo(KeyboardParam.keyWithFnKeySettingInfo              , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0AA0, new KeyboardMouseCommandInfo(KeyboardParam.paletteCustomColorSetting            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// PALETTE_CUSTOM_COLOR
                { 0x10A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueOK    , false) },
                { 0x11A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x12A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x13A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x14A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x15A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x16A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x17A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x18A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x19A0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x1AA0, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },
                { 0x32A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultAllLightingEffectInformation  , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_LIGHTING_PRESET
                { 0x33A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultPaletteCustomColorSetting     , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_PALETTE_CUSTOM_COLOR
                { 0x34A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultGameModeFunctionEnableDisable , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_GAME_MODE
                { 0x35A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultKeySettingInfo                , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x36A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultKeyTriggerPoint               , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_ACTUATION_POINT
                { 0x37A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultKeyRapidTriggerMakePoint      , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_RESTART_POINT
                { 0x38A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultKeyRapidTriggerBreakPoint     , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_RESET_POINT
                { 0x39A0, new KeyboardMouseCommandInfo(KeyboardParam.defaultKeyWithFnKeySettingInfo       , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_KEYBOARD_KEY_ASSIGN_WITH_FN_KEY
                { 0x3AA0, new KeyboardMouseCommandInfo(KeyboardParam.defaultPaletteCustomColorSetting     , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_PALETTE_CUSTOM_COLOR
                { 0x3BA0, new KeyboardMouseCommandInfo(KeyboardParam.defaultAllLightingEffectInformation  , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// DEFAULT_LIGHTING_PRESET
                { 0x42A0, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// ALL_LIGHTING_PRESET

                { 0x0020, new KeyboardMouseCommandInfo(KeyboardParam.deviceInformation                    , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0120, new KeyboardMouseCommandInfo(KeyboardParam.profileName                          , KeyboardParam.profileName.GetLength    , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore, false) },// PROFILE_NAME
                { 0x0220, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// LIGHTING_PRESET
                { 0x0320, new KeyboardMouseCommandInfo(KeyboardParam.paletteCustomColorSetting            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// PALETTE_CUSTOM_COLOR
                { 0x0420, new KeyboardMouseCommandInfo(KeyboardParam.gameModeFunctionEnableDisable        , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// GAME_MODE
                { 0x0520, new KeyboardMouseCommandInfo(KeyboardParam.keySettingInfo                       , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0620, new KeyboardMouseCommandInfo(KeyboardParam.keyTriggerPoint                      , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// ACTUATION_POINT
                { 0x0720, new KeyboardMouseCommandInfo(KeyboardParam.keyRapidTriggerMakePoint             , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// RESTART_POINT
                { 0x0820, new KeyboardMouseCommandInfo(KeyboardParam.keyRapidTriggerBreakPoint            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// RESET_POINT
                { 0x0920, new KeyboardMouseCommandInfo(KeyboardParam.keyWithFnKeySettingInfo              , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0A20, new KeyboardMouseCommandInfo(KeyboardParam.paletteCustomColorSetting            , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// PALETTE_CUSTOM_COLOR
                { 0x1020, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueOK    , false) },
                { 0x1120, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1220, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1320, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1420, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1520, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1620, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1720, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1820, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1920, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x1A20, new KeyboardMouseCommandInfo(KeyboardParam.macroKeyInfo                         , KeyboardParam.macroKeyInfo.GetLength   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x2020, new KeyboardMouseCommandInfo(KeyboardParam.functionsOfProfileToDefault          , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x2220, new KeyboardMouseCommandInfo(KeyboardParam.keyCalibration0mmStartStop           , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// CALIBRATION_0_MM_START_STOP
                { 0x2320, new KeyboardMouseCommandInfo(KeyboardParam.keyCalibration3_4mmStartStop         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// CALIBRATION_3_4_MM_START_STOP
                { 0x3020, new KeyboardMouseCommandInfo(KeyboardParam.profileInfo                          , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// SAVE_PROFILE
                { 0x4220, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },

                { 0x0099, new KeyboardMouseCommandInfo(KeyboardParam.deviceInformation                    , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0199, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// NOTIFY_CURRENT_LIGHTING_EFFECT
                { 0x0299, new KeyboardMouseCommandInfo(KeyboardParam.volumeKnobDirection                  , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },// INVERT_VOLUME_CONTROL_STATUS
                { 0x0399, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0499, new KeyboardMouseCommandInfo(KeyboardParam.allLightingEffectInformation         , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
                { 0x0599, new KeyboardMouseCommandInfo(KeyboardParam.gameModeFunctionEnableDisable        , null                                   , KeyboardMousePacketLowBitCheckProtocol.SmallValueOK                                                          , false) },
            };
        }

        /// <inheritdoc/>
        public override void OpenPort(UsbDeviceChangedEventArgs e)
        {
            // Both calibration flags are cleared before the base opens the port, so a flag raised
            // on an earlier connection does not make the next StartGetCommand send a calibration
            // abort.
            isCalibrationResponseReceived[KEYBOARD_COMMAND.KEY_CALIBRATION_0_MM_START_STOP] = false;
            isCalibrationResponseReceived[KEYBOARD_COMMAND.KEY_CALIBRATION_3_4_MM_START_STOP] = false;
            base.OpenPort(e);
            // Blocks the calling thread for OPEN_WAIT (20 ms) after the base open, so whatever the
            // caller sends next goes out at least that long after the port was opened.
            Thread.Sleep(OPEN_WAIT);
        }

        #region コマンド送信
        /// <summary>
        /// キーボードにUSBパケットを送信します。
        /// </summary>
        /// <param name="command">送信するコマンドIndex</param>
        /// <param name="profile">送信するプロファイル</param>
        /// <param name="isRetry">リトライ要求かどうかを表すフラグ</param>
        public RESULT Send(KEYBOARD_COMMAND command, PROFILE profile = 0, bool isRetry = false) => Send((ushort)command, (byte)profile, 0, 0, null, isRetry);

        /// <summary>
        /// キーごとの設定コマンドをキーボードにUSBパケットを送信します。
        /// </summary>
        /// <param name="command">送信するコマンドIndex</param>
        /// <param name="profile">送信するプロファイル</param>
        /// <param name="packetLowByte">送信するパケットの下位バイト値</param>
        /// <param name="location">送信する対象キー</param>
        /// <param name="locationTable">送信するデータ</param>
        /// <param name="isRetry">リトライ要求かどうかを表すフラグ</param>
        public RESULT SendKeyLocationTable(KEYBOARD_COMMAND command, PROFILE profile = 0, byte packetLowByte = 0, USB_KEY_LOCATION_TABLE location = USB_KEY_LOCATION_TABLE.ESC, IKeyboardMouseLocationTableElement locationTable = null, bool isRetry = false) => Send((ushort)command, (byte)profile, packetLowByte, (byte)location, locationTable, isRetry);

        /// <summary>
        /// 発光パターンの設定コマンドをキーボードにUSBパケットを送信します。
        /// </summary>
        /// <param name="command">送信するコマンドIndex</param>
        /// <param name="profile">送信するプロファイル</param>
        /// <param name="packetLowByte">送信するパケットの下位バイト値</param>
        /// <param name="location">送信する対象の発光パターン</param>
        /// <param name="locationTable">送信するデータ</param>
        /// <param name="isRetry">リトライ要求かどうかを表すフラグ</param>
        public RESULT SendLightEfect(KEYBOARD_COMMAND command, PROFILE profile = 0, byte packetLowByte = 0, LIGHT_EFFECT location = LIGHT_EFFECT.NO_LIGHT_EFFECT, IKeyboardMouseLocationTableElement locationTable = null, bool isRetry = false) => Send((ushort)command, (byte)profile, packetLowByte, (byte)location, locationTable, isRetry);

        /// <summary>
        /// マクロの設定コマンドをキーボードにUSBパケットを送信します。
        /// </summary>
        /// <param name="command">送信するコマンドIndex</param>
        /// <param name="profile">送信するプロファイル</param>
        /// <param name="macroKey">送信対象のマクロキー</param>
        /// <param name="isRetry">リトライ要求かどうかを表すフラグ</param>
        public RESULT SendMacroInfo(KEYBOARD_COMMAND command, PROFILE profile, MACRO_KEY macroKey, bool isRetry = false) => Send((ushort)command, (byte)profile, (byte)macroKey, 0, null, isRetry);
        #endregion コマンド送信

        #region コマンド取得
        /// <inheritdoc/>
        public override bool IsSetCurrentProfileNumberCommand(byte[] data) => data.Length >= 4 ? BitConverter.ToUInt16(data.AsSpan()) == 0x0020 : false;

        /// <inheritdoc/>
        public override void StartAllGetCommand() => StartGetCommand(KEYBOARD_COMMAND.GET_DEVICE_INFORMATION);

        /// <inheritdoc/>
        public override void StartGetProfile(PROFILE profile, bool isCurrentRead = true)
        {
            // The base handles the profile-level part of the request, receiving isCurrentRead;
            // this override then adds the first keyboard-specific get.
            base.StartGetProfile(profile, isCurrentRead);
            // Starts the per-profile chain: SendNextGetCommand answers each reply with the next
            // get for the same profile byte, from lighting effect information through to the macro
            // keys.
            StartGetCommand(KEYBOARD_COMMAND.GET_LIGHTING_EFFECT_INFORMATION, profile);
        }

        /// <summary>
        /// 処理を開始します。
        /// </summary>
        /// <param name="command">送信するコマンド</param>
        /// <param name="profile">プロファイル</param>
        private void StartGetCommand(KEYBOARD_COMMAND command, PROFILE profile = 0, MACRO_KEY macro = MACRO_KEY.MACRO_KEY1)
        {
            // Picks a calibration command whose flag is true. With none set, FirstOrDefault yields
            // a default pair whose Value is false, so the abort step is skipped. With both set,
            // only the first entry the dictionary enumerates is re-sent here.
            var calibration = isCalibrationResponseReceived.FirstOrDefault(i => i.Value);
            if (calibration.Value)
            {
                // Both calibration parameters are set to ABORT before sending, so the command sent
                // below carries ABORT whichever of the two it is.
                KeyboardParam.keyCalibration0mmStartStop.Calibration = CALIBRATION.ABORT;
                KeyboardParam.keyCalibration3_4mmStartStop.Calibration = CALIBRATION.ABORT;
                // Started with profile and low byte 0, before the requested get is started on the
                // next line.
                base.StartGetCommand((ushort)calibration.Key, 0, 0);
            }
            // MACRO_KEY1 is the default low byte; only the GET_MACRO_KEY_INFO step in
            // SendNextGetCommand passes a different macro key.
            base.StartGetCommand((ushort)command, profile, (byte)macro);
        }

        /// <inheritdoc/>
        protected override void OutputLog(KeyboardMousePacket packet)
        {
            // Replies carry the profile in the packet's high byte; the notify cases below log
            // against CurrentProfile instead.
            var profile = (PROFILE)packet.Packet.HighByte;
            // Logging only: each branch passes KeyboardParam to the logger with the setting items
            // that command covers, and commands not listed produce no log here.
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                    // Rebuilt on every device-information reply. Colour code and language are
                    // formatted as two-digit uppercase hex, so a colour code of 5 becomes "05".
                    // Version supplies the firmware string.
                    Logger.Current.KeyboardInfo = new ServiceInfo()
                    {
                        targetDeviceColor = ((byte)KeyboardParam.deviceInformation.ColorCode).ToString("X2"),
                        targetDeviceModelName = ProfileModelString,
                        targetDeviceSoftwareVersion = Version,
                        targetDeviceMultiLanguage = ((byte)KeyboardParam.deviceInformation.MultiLanguage).ToString("X2"),
                    };
                    // Registers the connection with the info just built, then logs the version
                    // status and the profile-status setting for profile 0.
                    Logger.Current.ConnectDevice(Logger.Current.KeyboardInfo);
                    Logger.Current.KeyboardStatus(KeyboardStatusItem.softwareVersion, Version);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.profileStatus, KeyboardParam, 0, false);
                    break;
                case KEYBOARD_COMMAND.GET_LIGHTING_EFFECT_INFORMATION:
                    {
                        // The first data byte is read as the LIGHT_EFFECT, so an empty payload
                        // skips the log instead of indexing past the end.
                        if (packet.Data.Length > 0)
                        {
                            Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.illuminationPreset, KeyboardParam, profile, (LIGHT_EFFECT)packet.Data[0]);
                        }
                    }
                    break;
                // One reply covers colour, brightness and speed, so it produces three log entries
                // for the same profile.
                case KEYBOARD_COMMAND.GET_ALL_LIGHTING_EFFECT_INFORMATION:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.illuminationColorRGB, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.illuminationBrightness, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.illuminationSpeed, KeyboardParam, profile);
                    break;
                // The game-function reply logs five separate items for the same profile.
                case KEYBOARD_COMMAND.GET_GAME_FUNCTION_ENABLE_DISABLE:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.disableSpecificKey, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.disableAltTab, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.disableAltF4, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.disableWindowsKey, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.ultraLowLatencyMode, KeyboardParam, profile);
                    break;
                // The key-setting reply is logged only as the volume dial setting.
                case KEYBOARD_COMMAND.GET_KEY_SETTING_INFO:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.volumeDialSettings, KeyboardParam, profile);
                    break;
                // The default key-setting reply is logged as keyAssignment; the with-Fn default
                // case below passes true as the extra argument.
                case KEYBOARD_COMMAND.GET_KEY_DEFAULT_SETTING_INFO:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.keyAssignment, KeyboardParam, profile);
                    break;
                case KEYBOARD_COMMAND.GET_WITH_FN_KEY_DEFAULT_KEY_SETTING_INFO:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.keyAssignment, KeyboardParam, profile, true);
                    break;
                // Each of the three point replies logs its own item; the break-point reply below
                // also logs rapidTrigger and rpReLink.
                case KEYBOARD_COMMAND.GET_KEY_TRIGGER_POINT:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.actuationPoint, KeyboardParam, profile);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_MAKE_POINT:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.restartPoint, KeyboardParam, profile);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_BREAK_POINT:
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.resetPoint, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.rapidTrigger, KeyboardParam, profile);
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardSettingItem.rpReLink, KeyboardParam, profile);
                    break;
                case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                    // The macro key comes from the packet low byte, the same byte
                    // SendNextGetCommand increments when walking the macros.
                    Logger.Current.KeyboardSetting(TRIGGER_OBTAINED, KeyboardParam, profile, (MACRO_KEY)packet.Packet.LowByte);
                    break;
                //--- Notify command
                case KEYBOARD_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                    // Notifications use TRIGGER_RECEIVED rather than TRIGGER_OBTAINED and, as with
                    // device information, log profile status with profile 0.
                    Logger.Current.KeyboardSetting(TRIGGER_RECEIVED, KeyboardSettingItem.profileStatus, KeyboardParam, 0, false);
                    break;
                case KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT:
                    {
                        if (packet.Data.Length > 0)
                        {
                            // Logged against CurrentProfile instead of the packet's high byte; the
                            // first data byte is cast to LIGHT_EFFECT only when the payload is
                            // non-empty.
                            Logger.Current.KeyboardSetting(TRIGGER_RECEIVED, KeyboardSettingItem.illuminationBrightness, KeyboardParam, CurrentProfile, (LIGHT_EFFECT)packet.Data[0]);
                        }
                    }
                    break;
                case KEYBOARD_COMMAND.NOTIFY_PROFESSIONAL_MODE_CHANGED:
                    // Logged as ultraLowLatencyMode for CurrentProfile.
                    Logger.Current.KeyboardSetting(TRIGGER_RECEIVED, KeyboardSettingItem.ultraLowLatencyMode, KeyboardParam, CurrentProfile);
                    break;
            }
        }

        /// <inheritdoc/>
        protected override void OnHidDataReceived(KeyboardMousePacket packet)
        {
            // Keyboard-specific checks run first, so the language error and the calibration flags
            // are handled before the base handler at the end sees the same packet.
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                    // キーボードの言語が未設定
                    if (!IsDefined(KeyboardParam.deviceInformation.MultiLanguage))
                    {
                        // A MultiLanguage value that is not a defined member of its enum raises
                        // UNDEFINED_KEYBOARD_LANGUAGE with the raw packet bytes; the base handler
                        // still runs afterwards.
                        OnHidError(RESULT.UNDEFINED_KEYBOARD_LANGUAGE, packet.ToArray(), true);
                    }
                    break;
                // Calibration flag rules: a set response with OK status clears the flag. Any other
                // packet for the command raises the flag if it is not already raised. A set
                // response with another status leaves the flag unchanged.
                case KEYBOARD_COMMAND.KEY_CALIBRATION_0_MM_START_STOP:
                case KEYBOARD_COMMAND.KEY_CALIBRATION_3_4_MM_START_STOP:
                    // Only KeyboardMouseSetResponsePacket replies carry a Status to check.
                    if (packet is KeyboardMouseSetResponsePacket setResponse)
                    {
                        if (setResponse.Status == RECEIVE_STATUS.OK)
                        {
                            isCalibrationResponseReceived[(KEYBOARD_COMMAND)packet.CommandIndex] = false;
                        }
                    }
                    else if (!isCalibrationResponseReceived[(KEYBOARD_COMMAND)packet.CommandIndex])
                    {
                        // Once raised, the flag stays true until an OK set response arrives or
                        // OpenPort clears it, and meanwhile every StartGetCommand sends an abort
                        // first.
                        isCalibrationResponseReceived[(KEYBOARD_COMMAND)packet.CommandIndex] = true;
                    }
                    break;
            }
            base.OnHidDataReceived(packet);
        }

        /// <inheritdoc/>
        protected override void SendNextGetCommand(KeyboardMousePacket packet)
        {
            // Chains the read: each handled reply starts exactly one next get, or, for the last
            // macro key, completes the profile. Commands not listed start nothing.
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                // 接続時の初回プロファイル情報取得開始
                case KEYBOARD_COMMAND.GET_DEVICE_INFORMATION:
                    // プロファイル名取得し直し
                    StartGetCommand(KEYBOARD_COMMAND.GET_PROFILE_NAME, PROFILE.ONE);
                    break;
                // プロファイル取得開始
                case KEYBOARD_COMMAND.GET_PROFILE_NAME:
                    // 次のプロファイル情報取得
                    if ((byte)(packet.Packet.HighByte + 1) <= (byte)GetValues<PROFILE>().Last())
                    {
                        // The byte cast keeps the sum in byte range, and GetValues returns members
                        // sorted by value, so Last is the largest profile. If the largest PROFILE
                        // value were 3, a reply for profile 2 would request 3, and the reply for 3
                        // would go on to read the current profile.
                        StartGetCommand(KEYBOARD_COMMAND.GET_PROFILE_NAME, (PROFILE)(byte)(packet.Packet.HighByte + 1));
                    }
                    // プロファイル取得完了
                    else
                    {
                        // After the last name, the full settings read runs for CurrentProfile
                        // only, not for every profile.
                        StartGetProfile(CurrentProfile, true);
                    }
                    break;
                case KEYBOARD_COMMAND.GET_LIGHTING_EFFECT_INFORMATION:
                    // From here on every step reuses the reply's high byte as the profile, so the
                    // whole chain stays on the profile StartGetProfile asked for.
                    StartGetCommand(KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING1, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING1:
                    StartGetCommand(KEYBOARD_COMMAND.GET_GAME_FUNCTION_ENABLE_DISABLE, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_GAME_FUNCTION_ENABLE_DISABLE:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_SETTING_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_SETTING_INFO:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_TRIGGER_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_TRIGGER_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_MAKE_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_MAKE_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_BREAK_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_RAPID_TRIGGER_BREAK_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_WITH_FN_KEY_SETTING_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_WITH_FN_KEY_SETTING_INFO:
                    // The current settings end with the second palette get; the same sequence is
                    // then repeated for the default values.
                    StartGetCommand(KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING2, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_PALETTE_CUSTOM_COLOR_SETTING2:
                    StartGetCommand(KEYBOARD_COMMAND.GET_DEFAULT_LIGHTING_EFFECT_INFORMATION, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_DEFAULT_LIGHTING_EFFECT_INFORMATION:
                    StartGetCommand(KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING1:
                    StartGetCommand(KEYBOARD_COMMAND.GET_DEFAULT_GAME_FUNCTION_ENABLE_DISABLE, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_DEFAULT_GAME_FUNCTION_ENABLE_DISABLE:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_DEFAULT_SETTING_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_DEFAULT_SETTING_INFO:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_DEFAULT_TRIGGER_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_DEFAULT_TRIGGER_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_MAKE_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_MAKE_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_BREAK_POINT, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_KEY_DEFAULT_RAPID_TRIGGER_BREAK_POINT:
                    StartGetCommand(KEYBOARD_COMMAND.GET_WITH_FN_KEY_DEFAULT_KEY_SETTING_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_WITH_FN_KEY_DEFAULT_KEY_SETTING_INFO:
                    StartGetCommand(KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_DEFAULT_PALETTE_CUSTOM_COLOR_SETTING2:
                    // After the default palette, all-lighting information and its default
                    // counterpart are read before the macros.
                    StartGetCommand(KEYBOARD_COMMAND.GET_ALL_LIGHTING_EFFECT_INFORMATION, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_ALL_LIGHTING_EFFECT_INFORMATION:
                    StartGetCommand(KEYBOARD_COMMAND.GET_DEFAULT_All_LIGHTING_EFFECT_INFORMATION, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_DEFAULT_All_LIGHTING_EFFECT_INFORMATION:
                    // Macro reads start from the MACRO_KEY1 default of StartGetCommand.
                    StartGetCommand(KEYBOARD_COMMAND.GET_MACRO_KEY_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                    // The low byte is the macro key just read. Below 9 the next key is requested,
                    // so a reply with 8 asks for 9, and the reply with 9 or higher ends the
                    // profile read.
                    if (packet.Packet.LowByte < 9)
                    {
                        StartGetCommand(KEYBOARD_COMMAND.GET_MACRO_KEY_INFO, (PROFILE)packet.Packet.HighByte, (MACRO_KEY)(byte)(packet.Packet.LowByte + 1));
                    }
                    // プロファイル取得完了
                    else
                    {
                        // This is the only branch here that completes a profile read.
                        OnHidGetProfileCompleted(packet);
                    }
                    break;
            }
        }

        /// <inheritdoc/>
        protected override void OnHidGetProfileCompleted(KeyboardMousePacket packet)
        {
            // Adds nothing to the base behaviour; SendNextGetCommand calls it for the final macro
            // reply.
            base.OnHidGetProfileCompleted(packet);
        }
        #endregion コマンド取得

        #region コマンド設定
        /// <inheritdoc/>
        protected override bool IsSaveCommand(KeyboardMousePacket packet) => packet.CommandIndex == 0x3020;

        /// <inheritdoc/>
        protected override bool IsSameTransactionCommand(ushort commandIndex, KeyboardMousePacketValue packet1, KeyboardMousePacketValue packet2)
        {
            // Macro set and get packets are matched on their packet values; all other commands use
            // the base rule.
            switch ((KEYBOARD_COMMAND)commandIndex)
            {
                case KEYBOARD_COMMAND.SET_MACRO_KEY_INFO:
                case KEYBOARD_COMMAND.GET_MACRO_KEY_INFO:
                    // A null packet1 gives false even when packet2 is also null, because ?.
                    // short-circuits to null and ?? supplies false.
                    return packet1?.Equals(packet2) ?? false;
                default:
                    return base.IsSameTransactionCommand(commandIndex, packet1, packet2);
            }
        }

        /// <inheritdoc/>
        protected override bool OnResettingProfile(object sender, KeyboardProfile sourceProfile, KeyboardProfile compareProfile, string? targetProfileProperty = null)
        {
            // Only logs the discard and returns true, so resetting is never blocked by this
            // override.
            Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardSettingItem.discardChanges, "execute");
            return true;
        }

        /// <inheritdoc/>
        protected override bool OnSavingProfile(object sender, KeyboardProfile sourceProfile, KeyboardProfile compareProfile, string? targetProfileProperty = null)
        {
            // Logs the save request; the method then returns true, so saving is never vetoed by
            // this override.
            Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardSettingItem.save, "execute");
            // Resets the profileInfo entry for the source profile. SetSavingParam records modified
            // properties into this same profileInfo through SetProfileParam.
            KeyboardParam.profileInfo.ResetParam(sourceProfile.Profile);
            return true;
        }

        /// <inheritdoc/>
        protected override void OnImportingProfile(PROFILE profile)
        {
            // The base import runs first, then profileInfo for the imported profile is reset, as
            // it is when saving.
            base.OnImportingProfile(profile);
            KeyboardParam.profileInfo.ResetParam(profile);
        }

        /// <inheritdoc/>
        protected override bool SetSavingParam(PropertyInfo sourceProperty, KeyboardProfile sourceProfile, KeyboardProfile? compareProfile, object? obj)
        {
            // A null compareProfile selects force mode, where values are copied into KeyboardParam
            // and sent. Otherwise most cases only compare. The exceptions are key assignments, Fn
            // key assignments and macros, which are written and sent for each yielded or differing
            // entry in either mode.
            var isForceSet = compareProfile is null;
            // Force mode returns true even for a property name not handled below, so such a
            // property is still recorded in profileInfo at the end.
            var isModified = isForceSet;
            // Each case handles one KeyboardProfile property, matched by its nameof string.
            switch (sourceProperty.Name)
            {
                // 各キーの反応位置
                case nameof(KeyboardProfile.ActuationPoints):
                    {
                        // 比較対象の全てのキー情報の反応位置をセットする
                        foreach (var point in sourceProfile.ActuationPoints)
                        {
                            // 比較しない場合はUSBコマンドを送信
                            if (isForceSet)
                            {
                                // GetValueOrNewValue supplies the per-profile table, then the
                                // per-key element inside it.
                                var table = KeyboardParam.keyTriggerPoint.GetValueOrNewValue(sourceProfile.Profile);
                                table.GetValueOrNewValue(point.Key).SetParam(point.Value);
                                // One set command per key: the whole table is passed, with the key
                                // as the location byte.
                                SendKeyLocationTable(KEYBOARD_COMMAND.SET_KEY_TRIGGER_POINT, sourceProfile.Profile, 0, point.Key, table, false);
                            }
                            // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                            else if (!point.Value.Equals(compareProfile.ActuationPoints[point.Key]))
                            {
                                isModified = true;
                            }
                        }
                        break;
                    }
                // 現在の発光パターン
                case nameof(KeyboardProfile.CurrentPreset):
                    {
                        // 比較しない場合はUSBコマンドを送信
                        if (isForceSet)
                        {
                            // 現在使っている発光パターンの設定を通知する
                            var light = KeyboardParam.allLightingEffectInformation.GetValueOrNewValue(sourceProfile.Profile);
                            // The lighting information for the whole preset set is copied, but the
                            // packet's location byte is the current preset.
                            light.SetParam(sourceProfile.PresetLightingEffectInfo);
                            SendLightEfect(KEYBOARD_COMMAND.SET_LIGHTING_EFFECT_INFORMATION, sourceProfile.Profile, 0, sourceProfile.CurrentPreset, light);
                        }
                        // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                        else if (sourceProfile.CurrentPreset != compareProfile.CurrentPreset)
                        {
                            isModified = true;
                        }
                        break;
                    }
                // パレット発光パターンのカスタム色
                case nameof(KeyboardProfile.CustomColorSettings):
                    {
                        // 比較対象の各発光パターンをセットする
                        foreach (var colors in sourceProfile.CustomColorSettings)
                        {
                            // 比較しない場合はUSBコマンドを送信
                            if (isForceSet)
                            {
                                // The palette list holds one entry per light effect, and each
                                // effect gets its own set command.
                                var list = KeyboardParam.paletteCustomColorSetting.GetValueOrNewValue(sourceProfile.Profile);
                                list.GetValueOrNewValue(colors.Key).SetParam(sourceProfile.CustomColorSettings[colors.Key]);
                                // The command index is derived from the light effect, so each
                                // effect maps to its own palette set command; only the profile is
                                // passed, with no location or table.
                                Send(PaletteCustomColorSettingElement.GetCommandIndexFromLightEffect(colors.Key, COMMAND.SET), sourceProfile.Profile);
                            }
                            // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                            else
                            {
                                var src = colors.Value;
                                // Entries are matched by key, and their colour sequences are
                                // compared element by element in order; any difference flags the
                                // property.
                                var comp = compareProfile.CustomColorSettings.FirstOrDefault(c => c.Key == colors.Key);
                                // 各キーの設定情報を比較
                                if (!src.SequenceEqual(comp.Value))
                                {
                                    isModified = true;
                                }
                            }
                        }
                        break;
                    }
                // 全プリセットの発光パターンの情報を設定
                case nameof(KeyboardProfile.PresetLightingEffectInfo):
                    {
                        // 比較しない場合はUSBコマンドを送信
                        if (isForceSet)
                        {
                            // 全プリセットの発光パターン情報をセットする
                            var element = KeyboardParam.allLightingEffectInformation.GetValueOrNewValue(sourceProfile.Profile);
                            // Sends one command for all presets of the profile, unlike
                            // CurrentPreset, which sends with the current preset as location.
                            element.SetParam(sourceProfile.PresetLightingEffectInfo);
                            Send(KEYBOARD_COMMAND.SET_ALL_LIGHTING_EFFECT_INFORMATION, sourceProfile.Profile);
                        }
                        // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                        else if (!sourceProfile.PresetLightingEffectInfo.SequenceEqual(compareProfile.PresetLightingEffectInfo))
                        {
                            isModified = true;
                        }
                        break;
                    }
                // キー割り当て
                case nameof(KeyboardProfile.KeyAssignSettings):
                    {
                        // 比較対象の全てのキー情報の割り当て設定をセットする
                        foreach (var assign in GetKeyAssignSavingParam(sourceProfile.KeyAssignSettings, compareProfile?.KeyAssignSettings, obj))
                        {
                            // Every entry the iterator yields is treated as changed and sent at
                            // once in both modes; with a compareProfile, only differing keys are
                            // yielded.
                            isModified = true;
                            // The same per-profile table is filled whether or not a compareProfile
                            // was given, since only yielded keys reach this point.
                            var table = KeyboardParam.keySettingInfo.GetValueOrNewValue(sourceProfile.Profile);
                            table.GetValueOrNewValue(assign.Key).SetParam(assign.Value);
                            // ボリュームアイコンの方式変更
                            if (assign.Key == USB_KEY_LOCATION_TABLE.VOLUME_DOWN)
                            {
                                // The volume-down key logs the volume dial setting, volume-up logs
                                // nothing, and every other key logs a keyAssignment entry for that
                                // key.
                                Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardSettingItem.volumeDialSettings, KeyboardParam, sourceProfile.Profile);
                            }
                            // 表示アイコンの変更
                            else if (assign.Key != USB_KEY_LOCATION_TABLE.VOLUME_UP)
                            {
                                Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardSettingItem.keyAssignment, KeyboardParam, sourceProfile.Profile, assign.Key);
                            }
                            SendKeyLocationTable(KEYBOARD_COMMAND.SET_KEY_SETTING_INFO, sourceProfile.Profile, 0, assign.Key, KeyboardParam.keySettingInfo[sourceProfile.Profile]);
                        }
                        break;
                    }
                case nameof(KeyboardProfile.Macro):
                    {
                        // 比較対象の全てのプロファイルのマクロ情報をセットする
                        foreach (var macro in sourceProfile.Macro.Where(m => isForceSet || !m.Value.Equals(compareProfile.Macro[m.Key])))
                        {
                            // The Where filter keeps every macro in force mode and only differing
                            // macros otherwise; each kept macro is written and sent in both modes.
                            isModified = true;
                            var table = KeyboardParam.macroKeyInfo.GetValueOrNewValue(sourceProfile.Profile);
                            table.GetValueOrNewValue(macro.Key).SetParam(macro.Value);
                            // Logs the macro change for this profile and key before the commands
                            // go out.
                            Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardParam, sourceProfile.Profile, macro.Key);
                            // Two commands per macro: SET_MACRO_KEY_INFO with the macro key as the
                            // low byte, then the data command that
                            // ConvertMacroKeyDataCommandFromMacroKey derives from the same key.
                            SendMacroInfo(KEYBOARD_COMMAND.SET_MACRO_KEY_INFO, sourceProfile.Profile, macro.Key);
                            Send(MacroKeyInfo.ConvertMacroKeyDataCommandFromMacroKey(macro.Key, COMMAND.SET), sourceProfile.Profile);
                            // Records the change per macro key, in addition to the property-level
                            // record made at the end of the method.
                            KeyboardParam.profileInfo.SetProfileParam(sourceProfile.Profile, nameof(sourceProfile.Macro), macro.Key);
                        }
                        break;
                    }
                // 各キーのクイックアクチュエーションポイント
                case nameof(KeyboardProfile.RapidTriggerMakePoints):
                    {
                        // 比較対象の全てのプロファイルの反応位置情報を比較する
                        foreach (var point in sourceProfile.RapidTriggerMakePoints)
                        {
                            // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                            if (!isForceSet && !point.Value.Equals(compareProfile.RapidTriggerMakePoints[point.Key]))
                            {
                                // This case only compares and never sends; in force mode the make
                                // points are sent from the RapidTriggerBreakPoints case instead.
                                isModified = true;
                            }
                        }
                        break;
                    }
                // 各キーのクイックブレイクポイント
                case nameof(KeyboardProfile.RapidTriggerBreakPoints):
                    {
                        // 比較対象の全てのプロファイルの反応位置情報をセットする
                        foreach (var point in sourceProfile.RapidTriggerBreakPoints)
                        {
                            // 比較しない場合はUSBコマンドを送信
                            if (isForceSet)
                            {
                                // Same per-key pattern as ActuationPoints, on the break-point
                                // table.
                                var table = KeyboardParam.keyRapidTriggerBreakPoint.GetValueOrNewValue(sourceProfile.Profile);
                                table.GetValueOrNewValue(point.Key).SetParam(point.Value);
                                SendKeyLocationTable(KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_BREAK_POINT, sourceProfile.Profile, 0, point.Key, table);
                            }
                            // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                            else if (!point.Value.Equals(compareProfile.RapidTriggerBreakPoints[point.Key]))
                            {
                                isModified = true;
                            }
                        }

                        // Runs once after the break-point loop, so in force mode all break points
                        // for the profile are sent before any make point.
                        if (isForceSet)
                        {
                            foreach (var point in sourceProfile.RapidTriggerMakePoints)
                            {
                                // クイックブレイクポイントの比較でTrueを受け取るとは限らないため、クイックアクチュエーションポイントをflashromに反映できるように、ここで通信を行う
                                var table = KeyboardParam.keyRapidTriggerMakePoint.GetValueOrNewValue(sourceProfile.Profile);
                                // Make points go into their own per-profile table and are sent one
                                // command per key, like the break points above.
                                table.GetValueOrNewValue(point.Key).SetParam(point.Value);
                                SendKeyLocationTable(KEYBOARD_COMMAND.SET_KEY_RAPID_TRIGGER_MAKE_POINT, sourceProfile.Profile, 0, point.Key, table);
                            }
                        }
                        break;
                    }
                // Fnキーと一緒に押下された際に発動する機能のキー割り当て
                case nameof(KeyboardProfile.WithFnKeyAssignSettings):
                    {
                        // 比較対象の全てのキー情報の割り当て設定をセットする
                        foreach (var assign in GetKeyAssignSavingParam(sourceProfile.WithFnKeyAssignSettings, compareProfile?.WithFnKeyAssignSettings, obj))
                        {
                            // Same pattern as KeyAssignSettings, but on keyWithFnKeySettingInfo;
                            // every yielded key is logged with the Fn flag, and there is no volume
                            // special case.
                            isModified = true;
                            var table = KeyboardParam.keyWithFnKeySettingInfo.GetValueOrNewValue(sourceProfile.Profile);
                            table.GetValueOrNewValue(assign.Key).SetParam(assign.Value);
                            // 表示アイコンの変更
                            Logger.Current.KeyboardSetting(TRIGGER_CHANGING, KeyboardSettingItem.keyAssignment, KeyboardParam, sourceProfile.Profile, assign.Key, true);
                            SendKeyLocationTable(KEYBOARD_COMMAND.SET_KEY_WITH_FN_KEY_SETTING_INFO, sourceProfile.Profile, 0, assign.Key, table);
                        }
                        break;
                    }
                // プロファイル名
                case nameof(KeyboardProfile.ProfileName):
                    {
                        // 比較しない場合はUSBコマンドを送信
                        if (isForceSet)
                        {
                            // The name is stored, its position reset, and then SET_PROFILE_NAME is
                            // sent with only the profile byte.
                            var name = KeyboardParam.profileName.GetValueOrNewValue(sourceProfile.Profile);
                            name.SetParam(sourceProfile.ProfileName);
                            name.ResetPosition();
                            Send(KEYBOARD_COMMAND.SET_PROFILE_NAME, sourceProfile.Profile);
                        }
                        // 比較する場合は制御パラメータ側の値と比較し、更新が必要であればフラグを立てる
                        else if (sourceProfile.ProfileName?.Equals(compareProfile.ProfileName) != true)
                        {
                            // A null source name always counts as modified: null?.Equals yields
                            // null, and null != true is true, even when both names are null.
                            isModified = true;
                        }
                        break;
                    }
            }
            // One property-level record is made whenever this call reports a change; in force mode
            // that is always.
            if (isModified)
            {
                // Passes null as the last argument, unlike the per-macro record, which passes the
                // macro key.
                KeyboardParam.profileInfo.SetProfileParam(sourceProfile.Profile, sourceProperty.Name, null);
            }
            // Reports whether the property differed or was forced.
            return isModified;
        }

        /// <inheritdoc/>
        protected override void SaveProfileCommand(PROFILE profile)
        {
            // 全ての設定をキーボードの不揮発領域に保存する
            Send(KEYBOARD_COMMAND.SET_SAVE_PROFILE_INFO, profile);
        }

        /// <inheritdoc/>
        protected override void SetCurrentProfileNumber(PROFILE profile) => Send(KEYBOARD_COMMAND.SET_CURRENT_PROFILE);


        /// <inheritdoc/>
        protected override string GetJsonModelNameSuffix() => $"({KeyboardParam.deviceInformation.MultiLanguage})";

        /// <inheritdoc/>
        public override ImportExportResult CompareModel(string model1, string model2)
        {
            // Identical strings succeed at once, including two names with no suffix.
            if (model1 == model2)
            {
                return ImportExportResult.Success;
            }

            // The suffix runs from the last '(' to the end, the same "(language)" form that
            // GetJsonModelNameSuffix produces.
            int m1 = model1.LastIndexOf('(');
            int m2 = model2.LastIndexOf('(');
            string l1 = string.Empty;
            string l2 = string.Empty;
            bool isModelEqual = false;

            // Three shapes are handled: both names suffixed, only the first, or only the second.
            // With no suffix on either, isModelEqual stays false, because equal strings were
            // already handled.
            if (m1 >= 0)
            {
                l1 = model1[m1..];
                if (m2 >= 0)
                {
                    l2 = model2[m2..];
                    // Both suffixed: only the parts before the suffixes are compared, so
                    // "Model(A)" and "Model(B)" compare equal here, with l1 "(A)" and l2 "(B)".
                    isModelEqual = (model1[..m1]) == (model2[..m2]);
                }
                else
                {
                    // Replace removes every occurrence of the suffix from the whole string, not
                    // only the tail, before comparing with the unsuffixed name.
                    isModelEqual = (model1.Replace(l1, string.Empty) == model2);
                }
            }
            else if (m2 >= 0)
            {
                l2 = model2[m2..];
                // Mirror of the branch above, with model2 as the suffixed name.
                isModelEqual = (model2.Replace(l2, string.Empty) == model1);
            }

            // Equal base names succeed only when one side carries the 无 suffix and the other has
            // none, so "Model(无)" against "Model" gives Success.
            if (isModelEqual && (((l1 == $"({MULTI_LANGUAGE.无})") && (string.IsNullOrEmpty(l2))) ||
                                 ((l2 == $"({MULTI_LANGUAGE.无})") && (string.IsNullOrEmpty(l1)))
                                ))
            {
                return ImportExportResult.Success;
            }
            else if(isModelEqual)
            {
                // Equal base names with any other suffix pair give DifferentLanguage, for example
                // "Model(A)" against "Model(B)" or "Model(A)" against "Model".
                return ImportExportResult.DifferentLanguage;

            }
            // Reached for differing base names, or for two unsuffixed names that are not
            // identical.
            return ImportExportResult.DifferentModel;
        }

        /// <summary>
        /// キー割り当ての比較
        /// </summary>
        /// <param name="src">読み込んだプロファイル</param>
        /// <param name="comp">更新基準のプロファイル</param>
        /// <param name="obj">Data(comp == null && obj is bool && (bool)) : マクロキーを除く</param>
        private static IEnumerable<KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue>> GetKeyAssignSavingParam(KeyboardParam.KeySettingInfoElement src, KeyboardParam.KeySettingInfoElement? comp, object? obj)
        {
            // Lazy iterator: nothing is compared until SetSavingParam enumerates it, and each
            // entry is checked only when it is reached.
            foreach (KeyValuePair<USB_KEY_LOCATION_TABLE, KeyboardParam.KeySettingInfoElementValue> s in src)
            {
                // Without comp, every entry is yielded unless obj is the boolean true and the
                // entry's KeyType is MACRO_KEY, so an obj of null or false yields all keys. With
                // comp, an entry is yielded when comp's value for that key does not Equal it.
                var isModified = comp is null ?
                    obj is not bool isAssaignEx || (isAssaignEx == false) || (s.Value.KeyType != USER_KEY_TYPE.MACRO_KEY) :
                    !comp[s.Key].Equals(s.Value);

                if (isModified)
                {
                    yield return s;
                }
            }
        }
        #endregion コマンド設定
    }
}
