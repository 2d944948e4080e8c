/*
 * Holds one application's sync settings: its path and executable path, monitor preset modes (a
 * flat list plus SDR and HDR maps keyed by capability model), mouse and keyboard profile numbers
 * and a headset profile GUID. A record's identity is its AppPath alone, so equality and hashing
 * ignore every other setting.
 */
using PCWidget.Communication;

namespace PCWidget.Model
{
    public class AppSyncSaveData : IEquatable<AppSyncSaveData>
    {
        public string AppPath { get; set; }
        public string AppExePath { get; set; }
        public List<PRESET_MODES> MonitorPresetModes { get; set; } = new List<PRESET_MODES>();
        public Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?> SdrMonitorPresetModes { get; set; } = new Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?>();
        public Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?> HdrMonitorPresetModes { get; set; } = new Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?>();
        public PROFILE MouseProfileNumber { get; set; }
        public PROFILE KeyboardProfileNumber { get; set; }
        public string HeadsetProfileGUID { get; set; }

        /// <summary>
        /// Fills both maps with a null entry for every capability model except IGNORE, so lookups
        /// on those keys find an entry before any mode is chosen.
        /// </summary>
        public AppSyncSaveData()
        {
            foreach (var item in Enum.GetValues<CAPABILITY_STRING_MODEL>())
            {
                if (item != CAPABILITY_STRING_MODEL.IGNORE)
                {
                    SdrMonitorPresetModes.Add(item, null);
                    HdrMonitorPresetModes.Add(item, null);
                }
            }
        }

        /// <summary>
        /// The list and both maps get new containers, so adding or removing entries in the copy
        /// leaves the source untouched; a null argument throws.
        /// </summary>
        public AppSyncSaveData(AppSyncSaveData appSyncSetting)
        {
            AppPath = new string(appSyncSetting.AppPath);
            AppExePath = new string(appSyncSetting.AppExePath);
            MonitorPresetModes = new List<PRESET_MODES>(appSyncSetting.MonitorPresetModes);
            SdrMonitorPresetModes = new Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?>(appSyncSetting.SdrMonitorPresetModes);
            HdrMonitorPresetModes = new Dictionary<CAPABILITY_STRING_MODEL, PRESET_MODES?>(appSyncSetting.HdrMonitorPresetModes);
            MouseProfileNumber = appSyncSetting.MouseProfileNumber;
            KeyboardProfileNumber = appSyncSetting.KeyboardProfileNumber;
            HeadsetProfileGUID = appSyncSetting.HeadsetProfileGUID;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as AppSyncSaveData);
        }

        public bool Equals(AppSyncSaveData? other)
        {
            // Two records with the same AppPath are equal even when their presets differ.
            return other != null && AppPath == other.AppPath;
        }

        public override int GetHashCode()
        {
            // A null path hashes to 0, which matches Equals treating two null paths as equal.
            return AppPath == null ? 0 : AppPath.GetHashCode();
        }
    }
}
