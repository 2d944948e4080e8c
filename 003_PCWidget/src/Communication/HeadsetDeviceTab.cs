/*
 * Holds the bindable state of a headset's device tab: the battery icon lists, charging flags,
 * visibility switches, the mic-mute image and the Bluetooth image and text. Callers push updates
 * through RefleshStatusContents with a mix of BatteryStatus, BtStatus, MicDeviceStatus and
 * ModelInfo objects. Each one is matched by type and sent to a helper that maps raw bytes and
 * enums to image resources, and each property is set through the base SetProperty. The constructor
 * adds the sound and system settings menu tabs, and SetNotifyIconBadge later finds the system tab
 * by its tab type. The nested BatteryStatus and MicDeviceStatus classes bundle the values that a
 * caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PCWidget.Model;
using PCWidget.View;
using PCWidget.ViewModel;
using PCWidget.Properties;

namespace PCWidget.Communication
{
    public class HeadsetDeviceTab : DeviceTabItemBase
    {
        /// <summary>
        /// Each battery list holds one image, or two when the level branch of GetBatteryIcon adds a
        /// second image for a blinking charge.
        /// </summary>
        private IList<BitmapImage> remaingBatterySourceLeft;
        private IList<BitmapImage> remaingBatterySourceRight;
        private IList<BitmapImage> remaingBatterySourceCase;
        private bool isLeftCharging;
        private bool isRightCharging;
        private bool isCaseCharging;

        private bool isRemaingBatterySourceLeftVisible;
        private bool isRemaingBatterySourceRightVisible;
        private bool isRemaingBatterySourceCaseVisible;
        private bool isRemaingBatterySourceLeftIconVisible;
        private bool isMicIconAlignmentLeft;
        private BitmapSource micMuteSource;
        private BitmapSource bluetoothStatusSource;
        private string bluetoothStatusText;

        /// <summary>
        /// ﾊﾞｯﾃﾘｰｱｲｺﾝ(左)ﾘｽﾄ
        /// </summary>
        public IList<BitmapImage> RemaingBatterySourceLeft
        {
            get { return remaingBatterySourceLeft; }
            set { SetProperty(ref remaingBatterySourceLeft, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰｱｲｺﾝ(右)ﾘｽﾄ
        /// </summary>
        public IList<BitmapImage> RemaingBatterySourceRight
        {
            get { return remaingBatterySourceRight; }
            set { SetProperty(ref remaingBatterySourceRight, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰｱｲｺﾝ(ｹｰｽ)ﾘｽﾄ
        /// </summary>
        public IList<BitmapImage> RemaingBatterySourceCase
        {
            get { return remaingBatterySourceCase; }
            set { SetProperty(ref remaingBatterySourceCase, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ充電中(左)
        /// </summary>
        public bool IsLeftCharging
        {
            get { return isLeftCharging; }
            set { SetProperty(ref isLeftCharging, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ充電中(右)
        /// </summary>
        public bool IsRightCharging
        {
            get { return isRightCharging; }
            set { SetProperty(ref isRightCharging, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ充電中(ｹｰｽ)
        /// </summary>
        public bool IsCaseCharging
        {
            get { return isCaseCharging; }
            set { SetProperty(ref isCaseCharging, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ残量表示(左)
        /// </summary>
        public bool IsRemaingBatterySourceLeftVisible
        {
            get { return isRemaingBatterySourceLeftVisible; }
            set { SetProperty(ref isRemaingBatterySourceLeftVisible, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ残量表示(右)
        /// </summary>
        public bool IsRemaingBatterySourceRightVisible
        {
            get { return isRemaingBatterySourceRightVisible; }
            set { SetProperty(ref isRemaingBatterySourceRightVisible, value); }
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘｰ残量表示(ｹｰｽ)
        /// </summary>
        public bool IsRemaingBatterySourceCaseVisible
        {
            get { return isRemaingBatterySourceCaseVisible; }
            set { SetProperty(ref isRemaingBatterySourceCaseVisible, value); }
        }
        /// <summary>
        /// バッテリー残量表示ガジェットの表示可否
        /// </summary>
        public bool IsRemaingBatterySourceLeftIconVisible
        {
            get { return isRemaingBatterySourceLeftIconVisible; }
            set { SetProperty(ref isRemaingBatterySourceLeftIconVisible, value); }
        }
        /// <summary>
        /// ミュートガジェットの配置（左基準）
        /// </summary>
        public bool IsMicIconAlignmentLeft
        {
            get { return isMicIconAlignmentLeft; }
            set { SetProperty(ref isMicIconAlignmentLeft, value); }
        }
        /// <summary>
        /// ﾏｲｸﾐｭｰﾄﾝｸﾞ種別
        /// </summary>
        public BitmapSource MicMuteSource
        {
            get { return micMuteSource; }
            set { SetProperty(ref micMuteSource, value); }
        }


        /// <summary>
        /// Bluetooth状態画像
        /// </summary>
        public BitmapSource BluetoothStatusSource
        {
            get { return bluetoothStatusSource; }
            set { SetProperty(ref bluetoothStatusSource, value); }
        }
        /// <summary>
        /// Bluetooth状態文言
        /// </summary>
        public string BluetoothStatusText
        {
            get { return bluetoothStatusText; }
            set { SetProperty(ref bluetoothStatusText, value); }
        }

        /// <summary>
        /// The initializer builds the control before the constructor body runs, so for H3 a control
        /// is still created and then dropped.
        /// </summary>
        public override UserControl DeviceStatusContents { get; } = new HeadsetStatusUserControl();

        public HeadsetDeviceTab(HciDeviceChangedEventArgs args) : base(args)
        {
            // A getter-only auto-property can be assigned in the constructor, which lets H3
            // devices clear the status contents set by the initializer.
            if (args.CommunicationProtocol == COMMUNICATION_PROTOCOL.H3)
            {
                // H3は、共通ステータス画面を表示しない
                DeviceStatusContents = null;
            }

            // The order of these two tabs decides the tab order. SetNotifyIconBadge finds the
            // system tab by its MENU_TAB_TYPES value, not by its position.
            MenuTabItems.Add(new MenuTab(StringResources.STR_SOUND_SETTINGS, MENU_TAB_TYPES.HEADSET_SOUND_SETTINGS, this));
            MenuTabItems.Add(new MenuTab(StringResources.STR_SYSTEM_SETTINGS, MENU_TAB_TYPES.HEADSET_SYSTEM_SETTINGS, this));
        }

        /// <summary>
        /// The arguments may come in any order and mix of types. Each one is tested against the
        /// known types in turn, and anything else is ignored. If the same type appears twice, the
        /// later one wins, because every branch overwrites the same properties.
        /// </summary>
        public override void RefleshStatusContents(params object[] args)
        {
            foreach (var arg in args)
            {
                if (arg is BatteryStatus connectStatus)
                {
                    var bat = connectStatus.ConnectStatus;
                    var batInfo = connectStatus.BatteryInfo;
                    var batteryModelInfo = connectStatus.ModelInfo;
                    // The model flags come only from comparing modelID with 4 and 5, so at most
                    // one of them can be true for a given status.
                    bool isC036 = batteryModelInfo.modelID == 4;
                    bool isC037 = batteryModelInfo.modelID == 5;
                    // バッテリー
                    RemaingBatterySourceLeft = GetBatteryIcon(MdrStatusItem.batteryStatusLeft, batInfo.remainingBattery, isC037, (BATTERY_STATUS)batInfo.batteryStatus, (CONNECTION_STATUS)bat.connectionStatus);
                    RemaingBatterySourceRight = GetBatteryIcon(MdrStatusItem.batteryStatusRight, batInfo.remainingBatteryRight, isC037, (BATTERY_STATUS)batInfo.batteryStatusRight, (CONNECTION_STATUS)bat.connectionStatusRight);
                    // The case icon is always asked for with DISCHARGING and Connected, so it
                    // skips the disconnected and charging-only images and never gets a second
                    // image. Its charging state is shown only through IsCaseCharging below.
                    RemaingBatterySourceCase = GetBatteryIcon(MdrStatusItem.batteryStatusCase, batInfo.remainingBatteryCase, isC037 && isC036, BATTERY_STATUS.DISCHARGING, CONNECTION_STATUS.Connected);
                    // バッテリー充電状態
                    IsLeftCharging = batInfo.batteryStatus == 1;
                    IsRightCharging = batInfo.batteryStatusRight == 1;
                    IsCaseCharging = batInfo.batteryStatusCase == 1;
                    // バッテリー残量表示
                    IsRemaingBatterySourceLeftVisible = RemaingBatterySourceLeft != null;
                    IsRemaingBatterySourceRightVisible = RemaingBatterySourceRight != null && isC036;
                    IsRemaingBatterySourceCaseVisible = RemaingBatterySourceCase != null && isC036;
                    IsRemaingBatterySourceLeftIconVisible = IsRemaingBatterySourceLeftVisible && isC036;
                    // When isC036 is false, the right and case icons are hidden and the mic icon
                    // is aligned to the left.
                    IsMicIconAlignmentLeft = !isC036;

                    // The continue skips the remaining type tests once an argument has been
                    // handled. The ModelInfo branch is last, so it needs none.
                    continue;
                }
                if (arg is PCWidget.ViewModel.HeadsetParam.BtStatus bluetoothStatus)
                {
                    // BluetoothStatus
                    SetTextValueBtStatus(bluetoothStatus);
                    continue;
                }
                if (arg is MicDeviceStatus micDeviceStatus)
                {
                    // MicDeviceStatus
                    MicMuteSource = GetMicMuteSource(
                        micDeviceStatus.Enabled.GetValueOrDefault(), micDeviceStatus.Mute, micDeviceStatus.Attached);
                    continue;
                }
                if (arg is PCWidget.ViewModel.HeadsetParam.ModelInfo modelInfo)
                {
                    // FCのみ表示切替
                    if (modelInfo.modelColorIdLeft == 12)
                    {
                        ModelImage = new BitmapImage(new Uri("pack://application:,,,/Resources/LOGO_VELVENO_O.png"));
                    }
                    else
                    {
                        ModelImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// バッテリーアイコン情報を取得する
        /// </summary>
        /// <param name="remainingBattery">バッテリー残量</param>
        /// <param name="isBlink">点滅するか</param>
        /// <param name="batteryStatus">充電状態</param>
        /// <param name="connectionStatus">接続状態</param>
        /// <returns>バッテリー画像</returns>
        private IList<BitmapImage> GetBatteryIcon(MdrStatusItem mdrStatusItem, byte remainingBattery, bool isBlink, BATTERY_STATUS batteryStatus = BATTERY_STATUS.DISCHARGING, CONNECTION_STATUS connectionStatus = CONNECTION_STATUS.Connected)
        {
            // 接続せずの状態
            List<BitmapImage> result = new List<BitmapImage>();
            // The checks run in a fixed order: disconnected first, then a plain charging image
            // when not blinking, and only after that the level thresholds.
            if (connectionStatus != CONNECTION_STATUS.Connected)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_DISCONNECT_S.png")));
                return result;
            }

            // A charging battery with isBlink true skips this branch on purpose. It falls through
            // to the level branches, which return the level image followed by its second image.
            if (batteryStatus == BATTERY_STATUS.CHARGING && !isBlink)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_CHARGING_S.png")));
                return result;
            }
            // The lowest level step ends at 30 for the case and at 20 for the left and right
            // units. For example, a case at 25 gets BATTERY_1_S, while an earbud at 25 gets
            // BATTERY_2_S.
            int BATT_SLOT = mdrStatusItem == MdrStatusItem.batteryStatusCase ? 30 : 20;
            // The thresholds are inclusive upper bounds tried in rising order. For example, 45
            // with isBlink true and CHARGING fails the check against 20, passes the check against
            // 50, and returns BATTERY_2_S followed by BATTERY_2_2_S.
            if (remainingBattery <= BATT_SLOT)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_1_S.png")));

                if (isBlink && (batteryStatus == BATTERY_STATUS.CHARGING))
                {
                    result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_1_2_S.png")));
                }

            }
            else if (remainingBattery <= 50)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_2_S.png")));
                if (isBlink && (batteryStatus == BATTERY_STATUS.CHARGING))
                {
                    result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_2_2_S.png"))); 
                }
                
            }
            else if (remainingBattery <= 70)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_3_S.png"))); 
                if (isBlink && (batteryStatus == BATTERY_STATUS.CHARGING))
                {
                    result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_3_2_S.png"))); 
                }
             
            }
            else if (remainingBattery <= 100)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_4_S.png"))); 
                if (isBlink && (batteryStatus == BATTERY_STATUS.CHARGING))
                {
                    result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_4_2_S.png"))); 

                }
            }
            
            // The list is still empty only when the remaining value is above 100, because the byte
            // cannot be negative. In that case the disconnected image is shown instead of an empty
            // list.
            if (result.Count <= 0)
            {
                result.Add(new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_DISCONNECT_S.png"))); 
            }
            return result;
        }

        /// <summary>
        /// Bluetooth状態文言
        /// </summary>
        /// <param name="bt">Bluetooth</param>
        private void SetTextValueBtStatus(HeadsetParam.BtStatus bt)
        {
            // The raw bytes are cast straight to the enums. A value outside the listed cases
            // reaches no branch and leaves both locals null.
            BT_STATUS bt_status = (BT_STATUS)bt.btStatus;
            BT_CONNECTION_STATUS bt_connection_status = (BT_CONNECTION_STATUS)bt.btConnectionStatus;
            // Bluetooth状態
            BitmapImage btSource = null;
            string btString = null;
            // Each matched state is logged with its name before the image and text are picked. For
            // On, only Unconnected, Connected and Pairing set values.
            switch (bt_status)
            {
                case BT_STATUS.On:
                    // ON
                    switch (bt_connection_status)
                    {
                        case BT_CONNECTION_STATUS.Unconnected:
                            Logger.Current.MdrStatus(MdrStatusItem.BtStatus, "Unconnected");
                            btSource = new BitmapImage(new Uri("../../Resources/BLUETOOTH_ON_S.png", UriKind.Relative));
                            btString = StringResources.STR_BLUETOOTH_UNCONNECTED;
                            break;
                        case BT_CONNECTION_STATUS.Connected:
                            Logger.Current.MdrStatus(MdrStatusItem.BtStatus, "Connected");
                            btSource = new BitmapImage(new Uri("../../Resources/BLUETOOTH_CONNECTED_S.png", UriKind.Relative));
                            btString = StringResources.STR_BLUETOOTH_CONNECTED;
                            break;
                        case BT_CONNECTION_STATUS.Pairing:
                            Logger.Current.MdrStatus(MdrStatusItem.BtStatus, "Pairing");
                            btSource = new BitmapImage(new Uri("../../Resources/BLUETOOTH_PAIRING_S.png", UriKind.Relative));
                            btString = StringResources.STR_BLUETOOTH_PAIRING;
                            break;
                    }
                    break;
                case BT_STATUS.Off:
                    // OFF
                    Logger.Current.MdrStatus(MdrStatusItem.BtStatus, "Off");
                    btSource = new BitmapImage(new Uri("../../Resources/BLUETOOTH_OFF_S.png", UriKind.Relative));
                    btString = StringResources.STR_BLUETOOTH_OFF;
                    break;
            }
            // Both properties are always assigned, even when null, so an unmatched state clears
            // the image and text from an earlier update.
            BluetoothStatusSource = btSource;
            BluetoothStatusText = btString;
        }

        /// <summary>
        /// マイクミュート種別を取得する
        /// </summary>
        /// <param name="micDeviceEnabled">ﾏｲｸ有効無効(ヘッドセットステータス)</param>
        /// <param name="mute">ﾏｲｸﾐｭｰﾄﾝｸﾞ状態(アプリ設定値)</param>
        /// <param name="attached">ｲﾔｰﾊﾟｯﾄﾞ装着さているか</param>
        /// <returns>ﾐｭｰﾄﾝｸﾞ画像</returns>
        private BitmapImage GetMicMuteSource(bool micDeviceEnabled, byte mute, bool attached)
        {
            //マイク無効の時は無効アイコンを表示
            return (micDeviceEnabled & attached) switch
            {
                true => mute switch
                {
                    0 => new BitmapImage(new Uri("../../Resources/MIC_ON_MINI_S.png", UriKind.Relative)),
                    1 => new BitmapImage(new Uri("../../Resources/MIC_MUTE_MINI_S.png", UriKind.Relative)),
                    _ => null
                },
                false => new BitmapImage(new Uri("../../Resources/MIC_MUTE_MINI_DISABLE_S.png", UriKind.Relative))
            };
        }

        public override void SetNotifyIconBadge(bool isNotify)
        {
            // The base class handles its own badge first. The same flag is then copied to the
            // system settings tab only, and the sound tab is left unchanged.
            base.SetNotifyIconBadge(isNotify);
            // The null-conditional operator and FirstOrDefault mean that a missing tab list or a
            // missing system tab just skips the badge update.
            MenuTab tab = MenuTabItems?.FirstOrDefault(tabItem => tabItem.MenuTabType == MENU_TAB_TYPES.HEADSET_SYSTEM_SETTINGS);
            if (tab != null) 
            {
                tab.IsNotifyIconVisible = isNotify;
            }
        }

        /// <summary>
        /// Groups the connection, model and battery parts of one HeadsetParam.
        /// RefleshStatusContents then reads all three together to compute the icons and visibility
        /// in one pass.
        /// </summary>
        internal class BatteryStatus
        {
            public HeadsetParam.__2GHzConnectStatus ConnectStatus { get; }
            public HeadsetParam.ModelInfo ModelInfo { get;  }
            public HeadsetParam.BatteryInfo BatteryInfo { get; }

            public BatteryStatus(HeadsetParam headsetParam)
            {
                // The connection status is read from the top-level HeadsetParam, while the model
                // and battery info are read from its part1 member.
                ConnectStatus = headsetParam._2GHzConnectStatus;
                ModelInfo = headsetParam.part1.modelInfo;
                BatteryInfo = headsetParam.part1.batteryInfo;
            }
        }

        /// <summary>
        /// Carries the mic state to RefleshStatusContents. Enabled is nullable, and
        /// GetMicMuteSource's caller treats null as disabled.
        /// </summary>
        internal class MicDeviceStatus
        {
            public bool? Enabled { get; }
            public byte Mute { get; }
            public bool Attached { get; }

            public MicDeviceStatus(bool? enabled, byte mute, bool attached)
            {
                Enabled = enabled;
                Mute = mute;
                Attached = attached;
            }
        }
    }
}
