/*
 * Keeps the app-sync state in static members, so every screen works on the same data without
 * passing an instance around. Current is the single list of entries. AppSyncViewModel exposes this
 * very instance as SyncSetCollection, so entries added or removed here show in that view.
 * CurrentHeadSet and CurrentMonitors record the devices last reported.
 */
using LOG = PCWidget.Utility.LogWrapper;

using System.Collections.ObjectModel;
using PCWidget.Model;
using PCWidget.Communication;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows;
using PCWidget.Utility;
#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    //-------------------------------------------------------------------------
    // AppSyncのデータ管理クラス
    //-------------------------------------------------------------------------
    public static class AppSyncData
    {
        #region Field
        /// <summary>
        /// readonly fixes the reference, not the contents: callers may add and remove entries but
        /// cannot swap the list, which keeps every binding pointed at one instance.
        /// </summary>
        public static readonly ObservableCollection<AppSyncAppSetting> Current = new ObservableCollection<AppSyncAppSetting>();
        #endregion

        #region Property
        /// <summary>
        /// Plain static auto-properties with no change event, so a view bound to them does not see
        /// later assignments.
        /// </summary>
        public static string CurrentHeadSet { get; set; }
        public static MonitorCommunication.MonitorCollection CurrentMonitors { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Load(付加情報(apps.json)からデータと描画バッファをViewModelへ読み込み)
        /// </summary>
        #region public
        public static void Load()
        {
        }
        #endregion

        /// <summary>
        /// Save(ViewModelから描画バッファと付加情報(apps.json)へ保存)
        /// </summary>
        #region public 

        public static void Save()
        {
            
        }
        #endregion

        /// <summary>
        /// SetAppProfile
        /// </summary>
        /// <param name="appPath">アプリのパス</param>
        #region public
        public static void SetAppProfile(string appPath, bool isForegroundAppChanged = false)
        {

        }
        #endregion

        /// <summary>
        /// HeadsetDeviceChanged
        /// </summary>
        /// <param name="name">headset-name</param>
        #region public        
        public static void HeadsetDeviceChanged(string name)
        {
        }


        #endregion

        /// <summary>
        /// MonitorDeviceChanged
        /// </summary>
        /// <param name="monitors">modle-name</param>
        #region public
        public static void MonitorDeviceChanged(MonitorCommunication.MonitorCollection monitors)
        {

        }
        #endregion

        /// <summary>
        /// 描画リストのインデックスを割り込み前画質設定に変換する
        /// </summary>
        /// <param name="index">描画リストのインデックス</param>
        #region public
        public static PRESET_MODES IndexToPresetModes(int index)
        {
            return PRESET_MODES.FPS;
        }
        #endregion

        /// <summary>
        /// 割り込み前画質設定の値を描画リストのインデックスに変換する
        /// </summary>
        /// <param name="preset">割込前の画質設定</param>
        #region public
        public static int PresetModesToIndex(PRESET_MODES preset)
        {
            return 8;
        }
        #endregion

        #endregion
    }
}
