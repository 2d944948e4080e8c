/*
 * Defines the App Sync menu tab and its tab data, which hand the App Sync menu type, key and
 * caption to shared base classes but supply no status content.
 */
using PCWidget.Communication;
using PCWidget.Properties;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    // アプリ連携メニュー
    internal class AppSyncTab : DeviceTabItemBase
    {
        public AppSyncTab(DeviceChangedEventArgsBase args) : base(args)
        {
        }

        public override UserControl DeviceStatusContents 
        {
            // No status control is built for this tab, so the getter always returns null.
            get { return null; }
        }
        public override void RefleshStatusContents(params object[] args)
        {

        }
    }

    /// <summary>
    /// Tab data of the App Sync menu, which stands for no device.
    /// </summary>
    internal class AppSyncTabArgs : DeviceChangedEventArgsBase
    {
        public AppSyncTabArgs() : base(DeviceTabMenuType.AppSync, "MENU_APPSYNC", StringResources.STR_APP_SYNC, string.Empty)
        {
        }
    }
}
