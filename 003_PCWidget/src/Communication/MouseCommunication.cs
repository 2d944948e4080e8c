/*
 * Handles the HID conversation with a mouse, connected either by cable or through a wireless
 * dongle, on top of KeyboardMouseCommunicationBase. The constructor ties each command index to the
 * MouseParam object that its payload is read into or written from. After connecting,
 * StartAllGetCommand sends the first request, and SendNextGetCommand picks the next one from each
 * answered packet. The chain ends in OnHidGetProfileCompleted or in an OnHidError that stops the
 * wait. Profile edits go the other way through SetSavingParam, which copies changed values into
 * MouseParam, logs them and sends the matching SET commands, while RF status and the OTA checks
 * gate the chain at several points.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    /// <summary>
    /// マウス通信クラス
    /// </summary>
    public class MouseCommunication : KeyboardMouseCommunicationBase<MouseProfile>
    {
        #region プロパティ

        /// <summary>
        /// マウスパラメータ
        /// </summary>
        [MemberNotNull(nameof(Params))]
        public MouseParam MouseParam => (MouseParam)Params;

        /// <summary>
        /// オープン対象Usagepage
        /// </summary>
        [MemberNotNull(nameof(eventTable))]
        protected override ushort UsagePage =>
            Protocol != COMMUNICATION_PROTOCOL.MOUSE_DONGLE ?
            UsbCommunication.USAGE_PAGE_MOUSE_WIRED_EVT :
            UsbCommunication.USAGE_PAGE_MOUSE_DONGLE_EVT;

        /// <summary>
        /// 送信待ち時間
        /// </summary>
        protected override int WriteTimeout => UsbCommunication.WRITE_TIMEOUT_MOUSE;

        /// <summary>
        /// 出力ログのヘッダ
        /// </summary>
        protected override string LogHeader => "Mouse";

        /// <summary>
        /// 送受信の間隔
        /// </summary>
        protected override int SendInterval => SendIntervalMouse;

        /// <summary>
        /// OTA状態検知 (EP定義バージョンのみ)
        /// OTA検知 (BootLoaderのみ)
        /// </summary>
        public bool IsOtaVersion => Protocol == COMMUNICATION_PROTOCOL.MOUSE_DONGLE &&
                   (MouseParam.deviceInformation.RFDongleFirmwareVersion.Equals(OTA_VERSION)
                   || MouseParam.wirelessMouseStatus.GetRfStatus == RF_STATUS.OTA_STATUS);

        /// <summary>
        /// OTA状態検知
        /// </summary>
        public bool IsOta => IsOtaVersion ||
                             Protocol is COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER or
                                         COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER;

        /// <summary>
        /// マウスF/Wバージョン
        /// </summary>
        public string MouseVersion
        {
            get
            {
                // Reads the firmware version last stored in deviceInformation; nothing is
                // requested from the device here.
                var ver = MouseParam.deviceInformation.MouseFirmwareVersion;
                return $"{ver.Major:X}.{ver.Minor:X}.{ver.Build:X}.{ver.Revision:X}";
            }
        }

        /// <summary>
        /// ドングルF/Wバージョン
        /// </summary>
        public string DongleVersion
        {
            get
            {
                // Only a dongle connection reports a dongle version; cabled and bootloader
                // protocols fall through to the dash pattern.
                if (Protocol == COMMUNICATION_PROTOCOL.MOUSE_DONGLE)
                {
                    var ver = MouseParam.deviceInformation.RFDongleFirmwareVersion;
                    return $"{ver.Major:X}.{ver.Minor:X}.{ver.Build:X}.{ver.Revision:X}";
                }
                else
                {
                    return "-.-.-.-";
                }
            }
        }

        /// <summary>
        /// 送受信インターバル(ミリ秒)
        /// </summary>
        public static int SendIntervalMouse { get; set; } = UsbCommunication.SEND_INTERVAL_MOUSE;
        #endregion

        #region クラス変数
        /// <summary>
        /// EP定義バージョン
        /// </summary>
        private static readonly Version OTA_VERSION = new(0, 0, 0, 0);
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MouseCommunication() : base(new MouseParam())
        {
            // Maps each command index to the MouseParam object that carries its payload, in some
            // entries with an expected length and low-byte check flags. Several commands share one
            // object: every profile-function SET uses profileFunction, and both button GETs and
            // SET_BUTTONS use buttonsKeyInfo, so these commands work on the same instance. Only
            // the two profile-name entries accept a small low-byte value and ignore a large one.
            eventTable = new()
            {
                // GET
                { (ushort)MOUSE_COMMAND.GET_DEVICE_INFOMATION,
                    new (MouseParam.deviceInformation, MouseParam.deviceInformation.GetLength) },
                { (ushort)MOUSE_COMMAND.GET_PROFILE_ENABLE,
                    new (MouseParam.profileEnable) },
                { (ushort)MOUSE_COMMAND.GET_PROFILE_NAME,
                    new (MouseParam.profileName, MouseParam.profileName.GetLength,
                        KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore) },
                { (ushort)MOUSE_COMMAND.GET_WIRELESS_MOUSE_STATUS,
                    new (MouseParam.wirelessMouseStatus, MouseParam.wirelessMouseStatus.GetLength) },
                { (ushort)MOUSE_COMMAND.GET_CURRENT_BATTERY_INFO,
                    new (MouseParam.batteryInfo) },
                { (ushort)MOUSE_COMMAND.GET_PROFILE_FUNCTION,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.GET_BUTTONS_RE_DEFINED_KEY_INFO,
                    new (MouseParam.buttonsKeyInfo) },
                { (ushort)MOUSE_COMMAND.GET_BUTTONS_TYPE_INFO,
                    new (MouseParam.buttonsKeyInfo) },
                { (ushort)MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO,
                    new (MouseParam.defaultButtonInfo) },
                { (ushort)MOUSE_COMMAND.GET_CHARGE_STATUS,
                    new (MouseParam.chargeStatus) },
                // SET
                { (ushort)MOUSE_COMMAND.SET_PROFILE_NUMBER,
                    new (MouseParam.deviceInformation) },
                { (ushort)MOUSE_COMMAND.SET_PROFILE_ENABLE,
                    new (MouseParam.profileEnable) },
                { (ushort)MOUSE_COMMAND.SET_PROFILE_NAME,
                    new (MouseParam.profileName, MouseParam.profileName.GetLength,
                        KeyboardMousePacketLowBitCheckProtocol.SmallValueOK | KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore) },
                { (ushort)MOUSE_COMMAND.SET_REPORT_RATE,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_LED_LIGHTING,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_DPI_LEVEL_VALUE,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_LOD_LEVEL,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_MOTION_SYNC,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_SENSOR_SNAP,
                    new (MouseParam.profileFunction) },
                { (ushort)MOUSE_COMMAND.SET_BUTTONS,
                    new (MouseParam.buttonsKeyInfo) },
                { (ushort)MOUSE_COMMAND.SAVE_TO_PROFILE,
                    new (MouseParam.saveToProfile) },
                { (ushort)MOUSE_COMMAND.RESET_TO_DEFAULT,
                    new (MouseParam.resetToDefault) },
                // NOTIFY
                { (ushort)MOUSE_COMMAND.NOTIFY_FOR_DEVICE_INFOMATION,
                    new (MouseParam.deviceInformation) },
                { (ushort)MOUSE_COMMAND.NOTIFY_FOR_WIRELESS_FIRMWARE_STATUS,
                    new (MouseParam.wirelessMouseStatus)},
                { (ushort)MOUSE_COMMAND.NOTIFY_FOR_CHARGE_STATUS,
                    new (MouseParam.chargeStatus) },
                { (ushort)MOUSE_COMMAND.NOTIFY_FOR_CURRENT_BATTERY,
                    new (MouseParam.batteryInfo) },
            };
        }
        #endregion

        #region メソッド
        /// <summary>
        /// デバイスオープン
        /// </summary>
        /// <param name="e">オープンデバイス情報</param>
        public override void OpenPort(UsbDeviceChangedEventArgs e)
        {
            MouseParam.deviceInformation.RFDongleFirmwareVersion = new(0, 0, 0, 1);
            // Resets the RF status that IsOtaVersion reads, so its status test starts from
            // DISCONNECT and not from what an earlier connection left behind.
            MouseParam.wirelessMouseStatus.GetRfStatus = RF_STATUS.DISCONNECT;

            // The base open runs only after both resets, so any reading of IsOtaVersion from then
            // on sees the reset values.
            base.OpenPort(e);
        }

        /// <summary>
        /// プロトコルからOTA中か判定
        /// </summary>
        /// <param name="args">情報</param>
        /// <returns>OTA判定</returns>
        public bool IsOTA(MouseDeviceChangedEventArgs args)
        {
            // Tests the protocol carried by the event arguments, not the Protocol property that
            // IsOta uses, so this part follows the device described by args even when it differs
            // from the connection this instance holds.
            bool isOta = args.CommunicationProtocol is COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER or
                                                                             COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER;

            // Falls back to IsOtaVersion, which still reads the current Protocol and the stored
            // MouseParam values.
            return isOta || IsOtaVersion;
        }

        /// <summary>
        /// Setプロファイル番号コマンドの判定
        /// </summary>
        /// <param name="data">コマンド情報</param>
        /// <returns>判定</returns>
        public override bool IsSetCurrentProfileNumberCommand(byte[] data)
        {
            // Needs at least four bytes, then reads the first two in the machine's byte order as
            // the command index. On a little-endian machine the bytes {lo, hi} give lo + hi × 256,
            // and that value must equal SET_PROFILE_NUMBER. Shorter arrays return false without
            // reading.
            return data.Length >= 4 && BitConverter.ToUInt16(data.AsSpan()) == (ushort)MOUSE_COMMAND.SET_PROFILE_NUMBER;
        }

        /// <summary>
        /// 全Getコマンド送信
        /// </summary>
        public override void StartAllGetCommand()
        {
            // Starts the read chain that SendNextGetCommand continues. A dongle begins with the RF
            // status so the wireless checks run first. Any other protocol first has RfStatus set
            // to CONNECT, which later lets OnHidGetProfileCompleted pass the finished read to the
            // base class.
            if (Protocol == COMMUNICATION_PROTOCOL.MOUSE_DONGLE)
            {
                // ワイヤレスの場合は無線状態から確認すること
                StartGetCommand(MOUSE_COMMAND.GET_WIRELESS_MOUSE_STATUS);
            }
            else
            {
                // in-EPVERかワイアード接続は無線状態を接続状態に
                MouseParam.wirelessMouseStatus.RfStatus = RF_STATUS.CONNECT;
                // 情報取得から確認すること
                StartGetCommand(MOUSE_COMMAND.GET_DEVICE_INFOMATION);
            }
        }

        /// <summary>
        /// 指定プロファイル読出し
        /// </summary>
        /// <param name="profile">プロファイル</param>
        /// <param name="isCurrentRead">カレント読み出し</param>
        public override void StartGetProfile(PROFILE profile, bool isCurrentRead = true)
        {
            // マウスはプロファイル切替時、情報クリアのため元に切り戻す
            base.StartGetProfile(profile, isCurrentRead);
            // After the base class starts its profile read, three button reads for the same
            // profile follow as a chain: RE_DEFINED, then TYPE, then DEFAULT, which ends in
            // OnHidGetProfileCompleted.
            StartGetCommand(MOUSE_COMMAND.GET_BUTTONS_RE_DEFINED_KEY_INFO, profile);
        }

        /// <summary>
        /// 指定したコマンドのデータ要求
        /// </summary>
        /// <param name="command">取得するコマンド</param>
        /// <param name="profile">対象プロファイル</param>
        private void StartGetCommand(MOUSE_COMMAND command, PROFILE profile = default)
        {
            // Always sends 0 as the packet low byte; when no profile is given it is
            // default(PROFILE), the value 0.
            StartGetCommand((ushort)command, profile, 0);
        }

        /// <summary>
        /// マウス通信 コマンド送信処理
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <param name="profile">対象プロファイル</param>
        /// <param name="packetLowByte">パケット下位バイト</param>
        /// <param name="location">ボタン種別</param>
        /// <param name="locationTable">ボタン値</param>
        /// <param name="isRetry">リトライかどうか</param>
        /// <returns>送信結果</returns>
        public RESULT Send(MOUSE_COMMAND command, PROFILE profile = default, byte packetLowByte = 0, BUTTONS location = default, IKeyboardMouseLocationTableElement? locationTable = null, bool isRetry = false)
        {
            // Narrows the enums to the wire types before forwarding to the base Send: the command
            // to ushort, and the profile and button location to one byte each.
            return Send((ushort)command, (byte)profile, packetLowByte, (byte)location, locationTable, isRetry);
        }
        #region KeyboardMouseCommunicationBaseのオーバーライド
        /// <summary>
        /// 次コマンド送信
        /// </summary>
        /// <param name="packet">直前パケット</param>
        protected override void SendNextGetCommand(KeyboardMousePacket packet)
        {
            // Chooses the next request from the command of the packet just answered. The full
            // order is WIRELESS_MOUSE_STATUS (dongle only), DEVICE_INFOMATION,
            // CURRENT_BATTERY_INFO, CHARGE_STATUS, PROFILE_ENABLE, then PROFILE_FUNCTION and
            // PROFILE_NAME for each profile, then the current profile's read and its button reads.
            switch ((MOUSE_COMMAND)packet.CommandIndex)
            {
                // Reached on the dongle path only, because StartAllGetCommand sends this request
                // first just for MOUSE_DONGLE.
                case MOUSE_COMMAND.GET_WIRELESS_MOUSE_STATUS:
                    // OTA状態は強制終了
                    if (IsOtaVersion)
                    {
                        // データ待ちを強制終了
                        OnHidError(RESULT.OTA_STATUS, packet.ToArray());
                        // The OTA error takes the place of the next request, so the rest of the
                        // chain is never sent.
                        break;
                    }

                    // Only CONNECT continues the chain and DISCONNECT reports an error; any other
                    // RF status leaves the chain stopped with no request and no error.
                    if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.CONNECT)
                    {
                        StartGetCommand(MOUSE_COMMAND.GET_DEVICE_INFOMATION);
                    }
                    else if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.DISCONNECT)
                    {
                        // データ待ちを強制終了
                        OnHidError(RESULT.RX_DEVICE_DISCONECTED, packet.ToArray());
                    }
                    break;
                // Checked again here because the dongle firmware version that IsOtaVersion
                // compares with OTA_VERSION arrives in this reply. For cabled protocols
                // IsOtaVersion is always false, since it requires MOUSE_DONGLE.
                case MOUSE_COMMAND.GET_DEVICE_INFOMATION:
                    // OTA状態は強制終了
                    if (IsOtaVersion)
                    {
                        // データ待ちを強制終了
                        OnHidError(RESULT.OTA_STATUS, packet.ToArray());
                        break;
                    }

                    // Battery level, charge state and profile enable follow in this fixed order,
                    // and each is requested only after the previous reply arrives.
                    StartGetCommand(MOUSE_COMMAND.GET_CURRENT_BATTERY_INFO);
                    break;
                case MOUSE_COMMAND.GET_CURRENT_BATTERY_INFO:
                    StartGetCommand(MOUSE_COMMAND.GET_CHARGE_STATUS);
                    break;
                case MOUSE_COMMAND.GET_CHARGE_STATUS:
                    StartGetCommand(MOUSE_COMMAND.GET_PROFILE_ENABLE);
                    break;
                case MOUSE_COMMAND.GET_PROFILE_ENABLE:
                    // Starts the per-profile loop at PROFILE.ONE, whichever profile is current.
                    StartGetCommand(MOUSE_COMMAND.GET_PROFILE_FUNCTION, PROFILE.ONE);
                    break;
                case MOUSE_COMMAND.GET_PROFILE_FUNCTION:
                    // Takes the profile from the high byte of the answered packet, so the name
                    // request targets the same profile as the function reply.
                    StartGetCommand(MOUSE_COMMAND.GET_PROFILE_NAME, (PROFILE)packet.Packet.HighByte);
                    break;
                case MOUSE_COMMAND.GET_PROFILE_NAME:
                    // The next profile is the high byte + 1, wrapped to a byte, compared with the
                    // largest PROFILE value. If that largest value were 4, then after profile 3's
                    // name, 4 ≤ 4 requests profile 4's function; after profile 4's name, 5 > 4
                    // ends the loop.
                    if ((byte)(packet.Packet.HighByte + 1) <= (byte)Enum.GetValues<PROFILE>().Last())
                    {
                        StartGetCommand(MOUSE_COMMAND.GET_PROFILE_FUNCTION, (PROFILE)(byte)(packet.Packet.HighByte + 1));
                    }
                    else
                    {
                        // Leaves the loop by reading the current profile again through the
                        // override above, which also starts the button chain.
                        StartGetProfile(CurrentProfile, true);
                    }
                    break;
                case MOUSE_COMMAND.GET_BUTTONS_RE_DEFINED_KEY_INFO:
                    // Keeps the same profile by reusing the high byte of the reply.
                    StartGetCommand(MOUSE_COMMAND.GET_BUTTONS_TYPE_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                case MOUSE_COMMAND.GET_BUTTONS_TYPE_INFO:
                    StartGetCommand(MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO, (PROFILE)packet.Packet.HighByte);
                    break;
                // Last step of the button chain; completion still has to pass the RF status check
                // in the override below.
                case MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO:
                    OnHidGetProfileCompleted(packet);
                    break;
                // Any other command, including SET replies and notifications, starts no further
                // request.
                default:
                    break;
            }
        }

        /// <summary>
        /// データ保存の確認
        /// </summary>
        /// <param name="packet">送受信パケット</param>
        /// <returns>判定</returns>
        protected override bool IsSaveCommand(KeyboardMousePacket packet)
        {
            // A packet counts as a save only when its command index is SAVE_TO_PROFILE.
            return packet.CommandIndex == (ushort)MOUSE_COMMAND.SAVE_TO_PROFILE;
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="packet">通信パケット</param>
        protected override void OutputLog(KeyboardMousePacket packet)
        {
            // Every case takes the packet's high byte as the profile, although only the function
            // and button cases pass it on.
            var profile = (PROFILE)packet.Packet.HighByte;
            switch ((MOUSE_COMMAND)packet.CommandIndex)
            {
                // Builds the connection record from the stored device information, then logs the
                // connection type, both firmware strings and the profile status; for cabled
                // connections the dongle string is "-.-.-.-".
                case MOUSE_COMMAND.GET_DEVICE_INFOMATION:
                    // Get:DeviceInformation
                    // WIRED：
                    // 　接続時
                    Logger.Current.MouseInfo = new ServiceInfo
                    {
                        // デバイス権限：Romと一致しているColorのデバイス種別
                        targetDeviceColor = ((byte)MouseParam.deviceInformation.MouseColorSku).ToString("X2"),
                        // ターゲットデバイス：機種
                        targetDeviceModelName = ProfileModelString,
                        // ターゲットデバイス：デバイスパラメータ．マウスF/Wバージョン／ドングルF/Wバージョン
                        targetDeviceSoftwareVersion = MouseVersion + "/" + DongleVersion
                    };
                    // INZONE Hub 接続情報
                    Logger.Current.ConnectDevice(Logger.Current.MouseInfo);

                    // Get:DeviceInformation
                    // ※WIRELESS、WIREDは同一ログ
                    // 　マウスアイコン変更時＋接続時
                    //   マウス接続形態：デバイス種別
                    Logger.Current.MouseStatus(
                        MouseStatusItem.mouseConnectionStatus, Protocol == COMMUNICATION_PROTOCOL.MOUSE_DONGLE ? "wireless" : "wired");
                    //   マウスソフトウェアバージョン：デバイスパラメータ．マウスF/Wバージョン
                    Logger.Current.MouseStatus(MouseStatusItem.softwareVersionMouse, MouseVersion);
                    //   ドングルソフトウェアバージョン：デバイスパラメータ．ドングルF/Wバージョン
                    Logger.Current.MouseStatus(MouseStatusItem.softwareVersionDongle, DongleVersion);
                    // Get:CurrentProfileNumber
                    // ※WIRELESS、WIREDは同一ログ
                    // 　接続時
                    // プロファイル：プロファイル番号の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.profileStatus, MouseParam);

                    break;

                case MOUSE_COMMAND.NOTIFY_FOR_CHARGE_STATUS:
                case MOUSE_COMMAND.NOTIFY_FOR_CURRENT_BATTERY:
                case MOUSE_COMMAND.GET_CHARGE_STATUS:
                    {
                        // Null means the charge status is neither known value, which turns the
                        // logged text into "unknown".
                        string? charge = MouseParam.chargeStatus.Status switch
                        {
                            CHARGE_STATUS.NON_CHARGING => string.Empty,
                            CHARGE_STATUS.CHARGING => "charge",
                            _ => null,
                        };
                        // Each battery level maps to a fixed percentage text; any other level
                        // gives null.
                        string? battery = MouseParam.batteryInfo.Battery switch
                        {
                            BATTERY.LOW => "20",
                            BATTERY.LOW_MID => "50",
                            BATTERY.HIGH_MID => "70",
                            BATTERY.HIGH => "100",
                            _ => null,
                        };

                        // Joins the charge text and the level, so CHARGING with HIGH_MID logs
                        // "charge70" and NON_CHARGING with LOW logs "20". If either part is null
                        // the text is "unknown". Both stored values are read whichever of the
                        // three commands arrived.
                        Logger.Current.MouseStatus(
                            MouseStatusItem.batteryStatus,
                            charge == null || battery == null ? "unknown" : charge + battery);

                        break;
                    }

                // Logs all four device-switch profile items, each taken from MouseParam.
                case MOUSE_COMMAND.GET_PROFILE_ENABLE:
                    // マウスは固定
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.profileUsedForDevSwith1, MouseParam);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.profileUsedForDevSwith2, MouseParam);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.profileUsedForDevSwith3, MouseParam);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.profileUsedForDevSwith4, MouseParam);
                    break;

                // Logs six settings for the profile in the packet's high byte; the loop in
                // SendNextGetCommand makes this run once per profile.
                case MOUSE_COMMAND.GET_PROFILE_FUNCTION:
                    // Get:ProfileFunction
                    // WIRED：
                    // 　WIREDで通電時
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.pollingRate, MouseParam, profile);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.angleSnap, MouseParam, profile);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.lod, MouseParam, profile);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.dpi, MouseParam, profile);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.motionSync, MouseParam, profile);
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.illuminationColorRGB, MouseParam, profile);
                    break;

                // Logged on the last of the three button reads, for the profile in the high byte.
                case MOUSE_COMMAND.GET_BUTTONS_DEFAULT_INFO:
                    // Get:ButtonKeyInfo
                    // WIRED：
                    // 　WIREDで通電時
                    // ボタンNo1：No1の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.lButtonAssign, MouseParam, profile);
                    // ボタンNo2：No2の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.rButtonAssign, MouseParam, profile);
                    // ボタンNo3：No3の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem.wheelButtonAssign, MouseParam, profile);
                    // ボタンNo64：No4の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem._4ButtonAssign, MouseParam, profile);
                    // ボタンNo32：No5の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_OBTAINED, MouseSettingItem._5ButtonAssign, MouseParam, profile);
                    break;

                // A profile switch reported by the device is logged with the received trigger
                // instead of the obtained one.
                case MOUSE_COMMAND.NOTIFY_CURRENT_PROFILE_NUMBER:
                    // Notify:CurrentProfileNumber
                    // ※WIRELESS、WIREDは同一ログ
                    // 　接続時
                    // プロファイル：プロファイル番号の値
                    Logger.Current.MouseSetting(Logger.TRIGGER_RECEIVED, MouseSettingItem.profileStatus, MouseParam);
                    break;
            }
        }

        /// <summary>
        /// Runs the base handling first, then reacts to wireless status notifications by ending the
        /// current wait: CONNECT reports START_ENUMERATION and DISCONNECT reports
        /// RX_DEVICE_DISCONECTED. Other statuses and other commands add nothing.
        /// </summary>
        protected override void OnHidDataReceived(KeyboardMousePacket packet)
        {
            base.OnHidDataReceived(packet);

            if (packet.CommandIndex == (ushort)MOUSE_COMMAND.NOTIFY_FOR_WIRELESS_FIRMWARE_STATUS)
            {
                //ワイヤレスステータス通知受信時にワイヤレス状態、無線状態を確認し接続状態が変化
                //していた場合はデータ待ちを強制終了して再接続を要求
                if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.CONNECT)
                {
                    OnHidError(RESULT.START_ENUMERATION, packet.ToArray());
                }
                else if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.DISCONNECT)
                {
                    // データ待ちを強制終了
                    OnHidError(RESULT.RX_DEVICE_DISCONECTED, packet.ToArray());
                }
            }
        }

        /// <summary>
        /// Forwards completion to the base only while RfStatus is CONNECT, and DISCONNECT ends the
        /// wait with RX_DEVICE_DISCONECTED. Any other status drops the completion with no error.
        /// Cabled reads reach the base because StartAllGetCommand set CONNECT.
        /// </summary>
        protected override void OnHidGetProfileCompleted(KeyboardMousePacket packet)
        {
            //無線状態を確認し切断されていた場合はデータ待ちを強制終了
            if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.CONNECT)
            {
                base.OnHidGetProfileCompleted(packet);
            }
            else if (MouseParam.wirelessMouseStatus.RfStatus == RF_STATUS.DISCONNECT)
            {
                // データ待ちを強制終了
                OnHidError(RESULT.RX_DEVICE_DISCONECTED, packet.ToArray());
            }
        }

        #region IIOWDataのオーバーライド
        /// <summary>
        /// プロファイルリセット
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="sourceProfile">変更後プロファイル</param>
        /// <param name="compareProfile">変更前プロファイル</param>
        /// <param name="targetProfileProperty">対象プロパティ名</param>
        /// <returns>設定結果</returns>
        protected override bool OnResettingProfile(object? sender, MouseProfile sourceProfile, MouseProfile? compareProfile, string? targetProfileProperty = null)
        {
            //初期値に戻すボタン
            Logger.Current.MouseSetting(
                Logger.TRIGGER_CHANGING,
                MouseSettingItem.discardChanges, "execute");
            // Only logs the discard action and always reports success.
            return true;
        }

        /// <summary>
        /// プロファイル保存
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="sourceProfile">保存するプロファイル</param>
        /// <param name="compareProfile">変更後プロファイル</param>
        /// <param name="targetProfileProperty">対象プロパティ名</param>
        /// <returns>設定結果</returns>
        protected override bool OnSavingProfile(object? sender, MouseProfile sourceProfile, MouseProfile? compareProfile, string? targetProfileProperty = null)
        {
            // 保存ボタン
            Logger.Current.MouseSetting(
                Logger.TRIGGER_CHANGING,
                MouseSettingItem.save, "execute");
            // Only logs the save action and always reports success.
            return true;
        }

        /// <summary>
        /// 保存指示コマンドの引数を設定
        /// </summary>
        /// <param name="sourceProperty">変更プロパティ情報</param>
        /// <param name="sourceProfile">対象プロファイル</param>
        /// <param name="compareProfile">比較対象プロファイル</param>
        /// <param name="obj">対象デバイス</param>
        /// <returns>設定の成否</returns>
        protected override bool SetSavingParam(PropertyInfo sourceProperty, MouseProfile sourceProfile, MouseProfile? compareProfile, object? obj)
        {
            // With no profile to compare against, every value is treated as changed and sent.
            bool isForceSet = compareProfile == null;
            // Starting return value, so a forced call returns true for the function and button
            // cases, and any unlisted property returns just this flag.
            bool isDataChanged = isForceSet;
            switch (sourceProperty.Name)
            {
                // Each of the three compared fields first updates the stored profileFunction entry
                // for this profile, then is logged and sent; eventTable binds each of these SET
                // commands to profileFunction.
                case nameof(sourceProfile.ProfileFunction):
                    // Validatedで検査し、Modelのデータをデバイスへ反映し、カレントプロファイルを更新する
                    if (isForceSet ||
                        sourceProfile.ProfileFunction.ReportRate != compareProfile.ProfileFunction.ReportRate)
                    {
                        isDataChanged = true;
                        MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).ReportRate = sourceProfile.ProfileFunction.ReportRate;
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.pollingRate, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_REPORT_RATE, sourceProfile.Profile);
                    }
                    if (isForceSet ||
                        sourceProfile.ProfileFunction.MotionSync != compareProfile.ProfileFunction.MotionSync)
                    {
                        isDataChanged = true;
                        MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).MotionSync = sourceProfile.ProfileFunction.MotionSync;
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.motionSync, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_MOTION_SYNC, sourceProfile.Profile);
                    }
                    if (isForceSet ||
                        sourceProfile.ProfileFunction.SensorSnap != compareProfile.ProfileFunction.SensorSnap)
                    {
                        isDataChanged = true;
                        MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).SensorSnap = sourceProfile.ProfileFunction.SensorSnap;
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.angleSnap, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_SENSOR_SNAP, sourceProfile.Profile);
                    }
                    // Dpi, Lod and Color1 are copied on every call, but their SET commands below
                    // go out only when forced. In an unforced call a change to them reaches the
                    // save data only through the Equals check further down.
                    MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).Dpi = sourceProfile.ProfileFunction.Dpi;
                    MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).Lod = sourceProfile.ProfileFunction.Lod;
                    MouseParam.profileFunction.GetValueOrNewValue(sourceProfile.Profile).Color1 = sourceProfile.ProfileFunction.Color1;
                    if (isForceSet)
                    {
                        isDataChanged = true;
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.dpi, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_DPI_LEVEL_VALUE, sourceProfile.Profile);
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.lod, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_LOD_LEVEL, sourceProfile.Profile);
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.illuminationColorRGB, MouseParam, sourceProfile.Profile);
                        Send(MOUSE_COMMAND.SET_LED_LIGHTING, sourceProfile.Profile);
                    }

                    // Compares the whole ProfileFunction, so a change limited to Dpi, Lod or
                    // Color1 still marks the data as changed.
                    if (isForceSet || !sourceProfile.ProfileFunction.Equals(compareProfile.ProfileFunction))
                    {
                        isDataChanged = true;
                    }

                    if (isDataChanged)
                    {
                        // The profile goes into the save data only when something differed, so an
                        // unchanged section returns false and adds nothing to the save.
                        MouseParam.saveToProfile.ProfileFunction.SetProfileParam(sourceProfile);
                    }
                    break;

                // Visits only assignments whose value differs from the entry with the same key in
                // compareProfile, or every assignment when forced; the lookup is skipped on forced
                // calls, when compareProfile is null.
                case nameof(sourceProfile.KeyAssignSettings):
                    // Validatedで検査し、Modelのデータをデバイスへ反映し、カレントプロファイルを更新する
                    foreach (var setting in sourceProfile.KeyAssignSettings.Where(
                        k => isForceSet || !compareProfile.KeyAssignSettings[k.Key].Equals(k.Value)))
                    {
                        isDataChanged = true;
                        var keyInformations = MouseParam.buttonsKeyInfo.GetValueOrNewValue(sourceProfile.Profile);
                        keyInformations.GetValueOrNewValue(setting.Key).SetParam(sourceProfile.KeyAssignSettings[setting.Key]);
                        // The log item is lButtonAssign offset by the button's numeric value, so a
                        // button with value 2 logs lButtonAssign + 2, and the MouseSettingItem
                        // members from lButtonAssign on must follow BUTTONS order.
                        Logger.Current.MouseSetting(
                            Logger.TRIGGER_CHANGING,
                            MouseSettingItem.lButtonAssign + (int)setting.Key, MouseParam, sourceProfile.Profile);
                        // Each changed button gets its own SET_BUTTONS packet, carrying that
                        // button as the location and the profile's key table.
                        Send(MOUSE_COMMAND.SET_BUTTONS, sourceProfile.Profile, 0, setting.Key, keyInformations);
                    }

                    if (isDataChanged)
                    {
                        MouseParam.saveToProfile.ButtonsKeyInfo.SetProfileParam(sourceProfile);
                    }
                    break;

                case nameof(sourceProfile.ProfileName):
                    // ※プロフィールの名称の保存形態のみ、ポジショニングOKが渡ってくるのを前提として
                    // 強制的に先頭位置で保存するように処理する
                    if (isForceSet || !sourceProfile.ProfileName.Equals(compareProfile.ProfileName))
                    {
                        // Name changes set the result to false, so they never add to the save
                        // data, even when forced. The name is sent at once instead.
                        isDataChanged = false;
                        var profileName = MouseParam.profileName.GetValueOrNewValue(sourceProfile.Profile);
                        profileName.SetParam(sourceProfile.ProfileName);
                        profileName.ResetPosition();
                        // Sent with isRetry set, like the save and profile-number commands.
                        Send(MOUSE_COMMAND.SET_PROFILE_NAME, sourceProfile.Profile, 0, 0, null, true);
                    }
                    break;
                default:
                    break;
            }
            // True tells the caller that this section changed and was stored for saving.
            return isDataChanged;
        }

        /// <summary>
        /// プロファイル保存コマンド送信
        /// </summary>
        /// <param name="profile">保存対象プロファイル</param>
        protected override void SaveProfileCommand(PROFILE profile)
        {
            // Sends the profile to save, with retry requested and a zero low byte and location.
            Send(MOUSE_COMMAND.SAVE_TO_PROFILE, profile, 0, 0, null, true);
        }

        /// <summary>
        /// プロファイル番号設定処理
        /// </summary>
        /// <param name="profile">プロファイル</param>
        protected override void SetCurrentProfileNumber(PROFILE profile)
        {
            // Sent with retry requested. The profile byte is default(PROFILE), not the argument,
            // and eventTable binds this command to deviceInformation.
            Send(MOUSE_COMMAND.SET_PROFILE_NUMBER, default, 0, 0, null, isRetry: true);
        }
        #endregion
        #region インポート・エクスポート関連
        /// <summary>
        /// エクスポートするデータのモデル名文字列
        /// </summary>
        /// <returns>モデル名文字列</returns>
        protected override string GetJsonModelNameSuffix()
        {
            return string.Empty;
        }

        /// <summary>
        /// エクスポートするデータモデル名の文字列の読み込み確認
        /// </summary>
        /// <param name="model1">比較対象のJSONファイルのモデル名文字列</param>
        /// <param name="model2">比較元のJSONファイルのモデル名文字列</param>
        /// <returns>読み込み結果(モデル不一致のみ)</returns>
        public override ImportExportResult CompareModel(string model1, string model2)
        {
            // Plain ordinal comparison, so any difference, letter case included, gives
            // DifferentModel; "Mouse" against "mouse" fails.
            if (model1 != model2)
            {
                return ImportExportResult.DifferentModel;
            }
            return ImportExportResult.Success;
        }
        #endregion
        #endregion
        #endregion
    }
}
