/*
 * Holds the per-monitor tab state built from one arrival notification. This covers identity
 * (handle, index, model), a dictionary of VCP parameter values keyed by code name, update status,
 * and the display and system settings menu tabs. Recognized models start with their supported
 * codes and others with every code in VcpCodes, all zeroed until read. Equality and hashing use
 * handle, index and model, while ordering uses handle then index.
 */
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;
using PCWidget.ViewModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System;
using System.Windows.Controls;
using System.IO.Packaging;
using static PCWidget.Communication.MonitorDeviceConfig;
using System.Windows;

namespace PCWidget.Communication
{
    #region class MonitorPresetModeAttribute
    /// <summary>
    /// DisplayPort用PRESET_MODESの属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class MonitorPresetModeAttribute : Attribute
    {
        /// <summary>
        /// Dynamic range tied to the preset mode field the attribute is applied to.
        /// </summary>
        public MonitorDynamicRange DynamicRange;
        public MonitorPresetModeAttribute() { }
    }
    #endregion

    public class MonitorDeviceTab : DeviceTabItemBase, IEquatable<MonitorDeviceTab>, IComparable<MonitorDeviceTab>
    {
        #region property
        public bool ReadPagePictureModeSettings;
        public bool ReadPageMonitorSettings;
        public bool ReadPictureAdjustmentSettings;

        public nint Handle { get; }
        public int Index { get; }
        public CAPABILITY_STRING_MODEL Model { get; }
        public Dictionary<string, MonitorValueUnion> Params { get; }

        /// <summary>
        /// Reads the preset mode from the low byte of PRESET_MODES. Params must hold that key, or
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public bool IsHDR
        {
            get
            {
                if (Enum.ToObject(typeof(PRESET_MODES), Params["PRESET_MODES"].LowByte) is PRESET_MODES presetMode)
                {
                    return presetMode.IsHdr();
                }
                return false;
            }
        }

        public bool IsINZONEMonitor { get; }
        public string IgnoreName { get; }

        public string MonitorInputSource
        {
            get
            {
                // The low byte of INPUT_SOURCES picks the label, with HDMI inputs numbered through
                // the format string; any other source gives an empty string. The same
                // KeyNotFoundException applies if the key is absent.
                switch ((INPUT_SOURCES)Enum.ToObject(typeof(INPUT_SOURCES), Params["INPUT_SOURCES"].LowByte))
                {
                    case INPUT_SOURCES.HDMI1:
                        return string.Format(CultureInfo.InvariantCulture, StringResources.STR_M_HDMI, 1);

                    case INPUT_SOURCES.HDMI2:
                        return string.Format(CultureInfo.InvariantCulture, StringResources.STR_M_HDMI, 2);

                    case INPUT_SOURCES.DP:
                        return StringResources.STR_M_DP;

                    case INPUT_SOURCES.USB_C:
                        return StringResources.STR_M_USB_C_DP_ALT_MODE;
                    default:
                        break;
                }
                return string.Empty;
            }
        }
        public ServiceInfo ServiceInfo { get; } = new ServiceInfo();

        public bool IsConnected { get; set; } = true;

        /// <summary>
        /// Both update entries start as NOT_AVAILABLE until something sets them.
        /// </summary>
        public Dictionary<string, UpdateAvailableStatus> UpdateAvailableStatus { get; } = new Dictionary<string, UpdateAvailableStatus>()
        {
            { "SOFTWARE_VERSION", PCWidget.Communication.UpdateAvailableStatus.NOT_AVAILABLE },
            { "MT9052_VERSION", PCWidget.Communication.UpdateAvailableStatus.NOT_AVAILABLE },
        };

        public override UserControl DeviceStatusContents { get; } = new MonitorStatusUserControl();

        #endregion

        #region constructor
        internal MonitorDeviceTab(MonitorDeviceChangedArgs args) : base(args)
        {
            NameForQuestionaire = args.ModelName2nd;
            Handle = args.Handle;
            Index = args.Index;
            Model = args.Model;
            IsINZONEMonitor = args.IsInzone;
            // Unrecognized monitors with no parsed model name get a fixed placeholder.
            IgnoreName = args.IgnoreName ?? "No Model Name";
            if (args.IsInzone)
            {
                // Distinct is needed because ToDictionary throws on a duplicate key; every value
                // starts at zero until the monitor is read.
                Params = GetSupportedVcpCodes(Model).Distinct().ToDictionary(k => k, v => new MonitorValueUnion((ushort)0));
            }
            else
            {
                Params = VcpCodes.ToDictionary(k => k.Key, v => new MonitorValueUnion((ushort)0));
            }
            MenuTabItems.Add(new MenuTab(StringResources.STR_DISPLAY_SETTINGS, MENU_TAB_TYPES.MONITOR_DISPLAY_SETTINGS, this, true, false));
            MenuTabItems.Add(new MenuTab(StringResources.STR_SYSTEM_SETTINGS, MENU_TAB_TYPES.MONITOR_SYSTEM_SETTINGS, this, true, true));
        }
        #endregion

        #region method
        /// <summary>
        /// Two tabs are the same monitor when handle, index and model all match. GetHashCode
        /// combines the same three, so dictionary and set lookups stay consistent with Equals.
        /// </summary>
        public bool Equals(MonitorDeviceTab? other)
        {
            return other != null
                && Handle.Equals(other.Handle)
                && Index.Equals(other.Index)
                && Model.Equals(other.Model);
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as MonitorDeviceTab);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Handle, Index, Model);
        }

        /// <summary>
        /// Only the input source label is refreshed; the arguments are not used.
        /// </summary>
        public override void RefleshStatusContents(params object[] args)
        {
            RaisePropertyChanged(nameof(MonitorInputSource));
        }

        /// <summary>
        /// Mirrors the tab's badge visibility onto the system settings menu tab after the base
        /// class has updated it.
        /// </summary>
        public override void SetNotifyIconBadge(bool isNotify)
        {
            base.SetNotifyIconBadge(isNotify);
            var systemSettingsTab = MenuTabItems.FirstOrDefault(tabItem => tabItem.MenuTabType == MENU_TAB_TYPES.MONITOR_SYSTEM_SETTINGS);
            if (systemSettingsTab != null)
            {
                systemSettingsTab.IsNotifyIconVisible = IsNotifyIconVisible;
            }
        }

        /// <summary>
        /// Orders by handle, then index. Model is not compared, so two tabs can compare equal here
        /// yet differ under Equals.
        /// </summary>
        public int CompareTo(MonitorDeviceTab? other)
        {
            int result = Handle.CompareTo(other?.Handle);
            if (result == 0)
            {
                return Index.CompareTo(other?.Index);
            }
            return result;
        }

        /// <summary>
        /// Monitor tabs compare among themselves; any other tab type falls back to the base
        /// ordering.
        /// </summary>
        public override int CompareTo(DeviceTabItemBase other)
        {
            if (other is MonitorDeviceTab monitorTab)
            {
                return CompareTo(monitorTab);
            }
            return base.CompareTo(other);
        }
        #endregion
    }
}
