/*
 * Holds what is shown for one connected mouse: its connection type, battery level and charging
 * flag, each a property assigned through SetProperty. The constructor picks the connection text
 * and image from the protocol in the change event and registers three menu tabs.
 * RefleshStatusContents then takes a mixed list of battery and charge objects and updates the
 * battery images, percentage text and charging flag. SetNotifyIconBadge passes the firmware notice
 * flag to the base and copies it onto the system settings tab, which the constructor adds.
 */
using PCWidget.Properties;

using PCWidget.View;

using PCWidget.ViewModel;



using System;

using System.Collections;

using System.Collections.Generic;


using System.Linq;



using System.Windows;

using System.Windows.Controls;

using System.Windows.Media.Imaging;



namespace PCWidget.Communication

{
    /// <summary>

    /// 接続されているマウス製品について管理するクラス

    /// </summary>

    public class MouseDeviceTab : DeviceTabItemBase

    {

        /// <summary>

        /// デバイスステータスの内容

        /// </summary>

        public override UserControl DeviceStatusContents { get => new MouseStatusUserControl(); }



        /// <summary>
        /// Stays null until a battery info object reaches RefleshStatusContents; each level assigns
        /// a new two-image list instead of changing the old one.
        /// </summary>
        private IList<BitmapImage> remainingBatteries;

        /// <summary>

        /// 残量表示画像

        /// </summary>

        public IList<BitmapImage> RemainingBatteries

        {

            get => this.remainingBatteries;

            set => this.SetProperty(ref this.remainingBatteries, value);

        }



        /// <summary>
        /// False until a charge status object arrives; it becomes true only for CHARGING and false
        /// for any other status.
        /// </summary>
        private bool isCharging;

        /// <summary>

        /// 充電の状態

        /// </summary>

        public bool IsCharging

        {

            get => this.isCharging;

            set => this.SetProperty(ref this.isCharging, value);

        }



        private string remainingBatteryText;

        /// <summary>

        /// バッテリー残量（％）

        /// </summary>

        public string RemainingBatteryText

        {

            get => this.remainingBatteryText;

            set => this.SetProperty(ref this.remainingBatteryText, value);

        }



        private BitmapSource connectedDeviceImage;

        /// <summary>

        /// 接続状態画像

        /// </summary>

        public BitmapSource ConnectedDeviceImage

        {

            get => this.connectedDeviceImage;

            set => this.SetProperty(ref this.connectedDeviceImage, value);

        }



        private string connectedDeviceText;

        /// <summary>

        /// 接続状態テキスト

        /// </summary>

        public string ConnectedDeviceText

        {

            get => this.connectedDeviceText;

            set => this.SetProperty(ref this.connectedDeviceText, value);

        }



        /// <summary>
        /// The base constructor runs first with the same args, so MenuTabItems can be used by the
        /// Add calls below.
        /// </summary>
        public MouseDeviceTab(MouseDeviceChangedEventArgs args) : base(args)

        {

            // Only MOUSE_MOUSE counts as wired; every other protocol value gets the wireless text
            // and dongle image.
            if(args.CommunicationProtocol == COMMUNICATION_PROTOCOL.MOUSE_MOUSE)

            {

                this.ConnectedDeviceText = StringResources.STR_WIRED;

                this.ConnectedDeviceImage = new BitmapImage(new Uri("../../Resources/MOUSE_WIRED_S.png", UriKind.Relative));

            }

            else

            {

                this.ConnectedDeviceText = StringResources.STR_WIRELESS;

                this.ConnectedDeviceImage = new BitmapImage(new Uri("../../Resources/MOUSE_DONGLE_S.png", UriKind.Relative));

            }



            //マウスで使用可能なメニュー情報を追加

            this.MenuTabItems.Add(new MenuTab(StringResources.STR_BUTTON_ASSIGNMENT_SETTINGS, MENU_TAB_TYPES.MOUSE_KEYBIND_SETTING, this, false, false));

            this.MenuTabItems.Add(new MenuTab(StringResources.STR_MOUSE_PERFORMANCE_SETTINGS, MENU_TAB_TYPES.MOUSE_PERFORMANCE_SETTINGS, this, false, false));

            // System settings is added last and is the tab SetNotifyIconBadge finds by type; its
            // final argument is true where the other two tabs pass false.
            this.MenuTabItems.Add(new MenuTab(StringResources.STR_SYSTEM_SETTINGS, MENU_TAB_TYPES.MOUSE_SYSTEM_SETTINGS, this, false, true));



        }



        /// <summary>

        /// 新ファーム提供通知のバッジを表示・非表示を切り替える

        /// </summary>

        /// <param name="isNotify">true:表示、false:非表示</param>

        public override void SetNotifyIconBadge(bool isNotify)

        {

            base.SetNotifyIconBadge(isNotify);

            // With the null-conditional and FirstOrDefault, the tab badge is skipped when the list
            // is null or has no system settings tab, but the base call above has still run.
            var mouseSystemSettings = this.MenuTabItems?.FirstOrDefault(tabItem => tabItem.MenuTabType == MENU_TAB_TYPES.MOUSE_SYSTEM_SETTINGS);

            if (mouseSystemSettings != null)

                mouseSystemSettings.IsNotifyIconVisible = isNotify;

        }



        /// <summary>
        /// Arguments are matched by type, so battery and charge objects can come in any order or
        /// mix; others are ignored, and an empty call changes nothing.
        /// </summary>
        public override void RefleshStatusContents(params object[] args)

        {

            // If two objects of the same kind are passed, the later one wins, since each
            // overwrites the same properties.
            foreach (var arg in args)

            {

                if (arg is MouseParam.BatteryInfo batteryInfo)

                {

                    // A battery value other than these four leaves the previous images and text as
                    // they were.
                    switch (batteryInfo.Battery)

                    {

                        case BATTERY.LOW:

                            // Each level supplies two images, a base one and a _2 variant, e.g.
                            // LOW gives BATTERY_1_S then BATTERY_1_2_S.
                            this.RemainingBatteries = new List<BitmapImage>

                                {

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_1_S.png")),

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_1_2_S.png")),

                                };

                            // The text is a fixed label per level, not a measured value: LOW shows
                            // 20%, LOW_MID 50%, HIGH_MID 70%, HIGH 100%.
                            this.RemainingBatteryText = "20%";

                            break;

                        case BATTERY.LOW_MID:

                            this.RemainingBatteries = new List<BitmapImage>

                                {

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_2_S.png")),

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_2_2_S.png")),

                                };

                            this.RemainingBatteryText = "50%";

                            break;

                        case BATTERY.HIGH_MID:

                            this.RemainingBatteries = new List<BitmapImage>

                                {

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_3_S.png")),

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_3_2_S.png")),

                                };

                            this.RemainingBatteryText = "70%";

                            break;

                        case BATTERY.HIGH:

                            this.RemainingBatteries = new List<BitmapImage>

                                {

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_4_S.png")),

                                    new BitmapImage(new Uri("pack://application:,,,/Resources/BATTERY_4_2_S.png")),

                                };

                            this.RemainingBatteryText = "100%";

                            break;

                    }

                }

                else if (arg is MouseParam.ChargeStatus chargeStatus)

                {

                    // Set on its own, so a charge status alone updates this flag without touching
                    // the battery images or text.
                    this.IsCharging = chargeStatus.Status == CHARGE_STATUS.CHARGING;

                }

            }

        }

    }

}
