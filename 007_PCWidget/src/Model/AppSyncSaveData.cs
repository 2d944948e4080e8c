/*
 * Stores an AppSync executable path, a headset profile GUID and an ordered list of monitor preset
 * modes, and defines value equality over all three.
 */
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace PCWidget.Model
{
    /// <summary>
    /// AppSyncのセーブデータを管理します。
    /// </summary>
    public class AppSyncSaveData : IEquatable<AppSyncSaveData>
    {
        /// <summary>
        /// AppSyncの実行ファイルパスを取得または設定します。
        /// </summary>
        public string AppPath { get; set; }

        /// <summary>
        /// Headsetプロファイルの GUID を取得または設定します。
        /// </summary>
        public string HeadsetProfileGUID { get; set; }

        public List<PRESET_MODES> MonitorPresetModes { get; set; }

        /// <summary>
        /// An argument that is not an AppSyncSaveData becomes null through "as", so the typed
        /// overload returns false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as AppSyncSaveData);
        }

        public bool Equals(AppSyncSaveData other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.AppPath != other.AppPath)
            {
                return false;
            }

            if (this.HeadsetProfileGUID != other.HeadsetProfileGUID)
            {
                return false;
            }

            // Counts are compared first so that the loop below can index both lists with the same
            // i.
            if (this.MonitorPresetModes.Count != other.MonitorPresetModes.Count)
            {
                // 違う
                return false;
            }

            // 個別の項目が違っていないかチェック
            for (int i = 0; i < this.MonitorPresetModes.Count; i++)
            {
                // Order matters here: the same modes in a different order make the two objects
                // unequal.
                if (this.MonitorPresetModes[i] != other.MonitorPresetModes[i])
                {
                    return false;
                }
            }

            // ここに到達したら同一だと見做して良い
            return true;
        }

        /// <summary>
        /// Every instance hashes to 0, which stays consistent with Equals because equal objects
        /// always get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
