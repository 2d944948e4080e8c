/*
 * Checks battery level and connection state before starting a headset firmware update.
 * HeadsetUpdate reads headsetParam, inherited from HeadsetSettingsViewModelBase. It checks the
 * battery first and then the _2GHzConnectStatus entries, and only then logs and calls
 * FwUpdaterDownloader.Headset.RunUpdate.
 */
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using System.Linq;

namespace PCWidget.ViewModel
{
    public abstract class HeadsetUpdateClassBase : HeadsetSettingsViewModelBase
    {
        protected HeadsetUpdateClassBase(MainViewModel mainViewModel, HeadsetParam param, bool? isESA) : base(mainViewModel, param, isESA) { }

        /// <summary>
        /// Returns false only when some _2GHzConnectStatus entry for the current model is
        /// Unconnected, and shows nothing in that case. A low battery, which shows an error box,
        /// and a started update both return true. The battery passes if it is charging or at 50 or
        /// more, so 49 fails and 50 passes.
        /// </summary>
        protected bool HeadsetUpdate()
        {
            BATTERY_STATUS batteryStatus = (BATTERY_STATUS)headsetParam.part1.batteryInfo.batteryStatus;
            HeadsetParam.BatteryInfo batteryInfo = headsetParam.part1.batteryInfo;
            bool batteryAchieved;
            // GTW reports left and right batteries separately, and both must pass.
            if (headsetParam.part1.modelInfo.modelID == (byte)MODEL_ID.GTW)
            {
                bool leftBattery = batteryInfo.batteryStatus == (byte)BATTERY_STATUS.CHARGING || batteryInfo.remainingBattery >= 50;      // left
                bool rightBattery = batteryInfo.batteryStatusRight == (byte)BATTERY_STATUS.CHARGING || batteryInfo.remainingBatteryRight >= 50;     // right
                batteryAchieved = leftBattery && rightBattery;
            }
            else
            {
                batteryAchieved = batteryStatus == BATTERY_STATUS.CHARGING || batteryInfo.remainingBattery >= 50;
            }
            if (batteryAchieved == false)
            {
                ExecuteDummy(() =>
                {
                    MessageBox.Show(StringResources.STR_UPDATE_ERROR_BATTERY, StringResources.STR_APP_NAME, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                });
                return true;
            }
            if (headsetParam._2GHzConnectStatus.GetParam((MODEL_ID)headsetParam.part1.modelInfo.modelID).Any(c => c == (byte)CONNECTION_STATUS.Unconnected))
            {
                return false;
            }
            Logger.Current.MdrStatus(MdrStatusItem.fwUpdate, "execute");
            FwUpdaterDownloader.Headset.RunUpdate();
            return true;
        }

        /// <summary>
        /// An empty hook that derived view models may override; nothing in this class calls it.
        /// </summary>
        protected virtual void OnFwUpdateTWSDisconnectedCallback(bool? result, DialogCallbackParam callbackParam, object o) { }
    }
}
