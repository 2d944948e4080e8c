/*
 * Carries monitor notifications in two forms. One is a bare status, such as the start or finish of
 * an enumeration pass. The other is a DeviceArrival record for one found monitor, holding its
 * handle, its index within that handle, the detected model and whether the model was recognized.
 * For an arrival, the static helpers turn the model into the icon key, display name and second
 * name passed to the base class. Unrecognized models take their name from ignoreName and get an
 * empty second name.
 */
using PCWidget.Properties;
using PCWidget.ViewModel;

#nullable enable

namespace PCWidget.Communication
{
    internal class MonitorDeviceChangedArgs : DeviceChangedEventArgsBase
    {
        public const string PXSecondName = "SDM-U27M90";
        public const string PYSecondName = "SDM-F27M30";
        public const string PXMk2SecondName = "SDM-27U9M2";
        public const string PZSecondName = "SDM-27Q10S";
        public const string PZLSecondName = "SDM-27Q10L";
        public const string PZPlusSecondName = "SDM-27Q102";
        #region property
        public MonitorDeviceChangedStatus Status { get; }
        public nint Handle { get; }
        public int Index { get; }
        public CAPABILITY_STRING_MODEL Model { get; }
        /// <summary>
        /// 取得した情報が INZONE モニターのものなら true
        /// </summary>
        public bool IsInzone { get; }
        public string? IgnoreName { get; }
        #endregion

        /// <summary>
        /// Every instance built here reports DeviceArrival. isInzone defaults to true, so a caller
        /// building an unrecognized-model record must pass false along with the parsed name.
        /// </summary>
        public MonitorDeviceChangedArgs(nint handle, int index, CAPABILITY_STRING_MODEL model, bool isInzone = true, string? ignoreName = null) :
            base(DeviceTabMenuType.Monitor, GetIconName(model), GetName(model, ignoreName), GetName2nd(model))
        {
            Status = MonitorDeviceChangedStatus.DeviceArrival;
            Handle = handle;
            Index = index;
            Model = model;
            IsInzone = isInzone;
            IgnoreName = ignoreName;
        }

        /// <summary>
        /// Status-only form used to bracket and signal enumeration passes. The base receives no
        /// icon or names, and Handle, Index and Model keep their default values.
        /// </summary>
        public MonitorDeviceChangedArgs(MonitorDeviceChangedStatus status) :
            base(DeviceTabMenuType.Monitor, null, null, null)
        {
            Status = status;
        }

        /// <summary>
        /// Models not listed, including IGNORE, fall through to ignoreName, so the name then comes
        /// from the capability-string text the caller parsed.
        /// </summary>
        public static string GetName(CAPABILITY_STRING_MODEL model, string? ignoreName = null)
        {
            return model switch
            {
                CAPABILITY_STRING_MODEL.SDM_U27M90 => "INZONE M9",
                CAPABILITY_STRING_MODEL.SDM_F27M30 => "INZONE M3",
                CAPABILITY_STRING_MODEL.SDM_27U9M2 => "INZONE M9 II",
                CAPABILITY_STRING_MODEL.SDM_27Q10S => "INZONE M10S",
                CAPABILITY_STRING_MODEL.SDM_27Q10L => "INZONE M10L",
                CAPABILITY_STRING_MODEL.SDM_27Q102 => "INZONE M10S II",

                _ => ignoreName!
            };
        }

        /// <summary>
        /// モデルの2個名を返します。
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string GetName2nd(CAPABILITY_STRING_MODEL model)
        {
            return model switch
            {
                CAPABILITY_STRING_MODEL.SDM_U27M90 => PXSecondName,
                CAPABILITY_STRING_MODEL.SDM_F27M30 => PYSecondName,
                CAPABILITY_STRING_MODEL.SDM_27U9M2 => PXMk2SecondName,
                CAPABILITY_STRING_MODEL.SDM_27Q10S => PZSecondName,
                CAPABILITY_STRING_MODEL.SDM_27Q10L => PZLSecondName,
                CAPABILITY_STRING_MODEL.SDM_27Q102 => PZPlusSecondName,

                _ => string.Empty
            };
        }

        /// <summary>
        /// Only the first two listed models get MENU_MONITOR; every other model, recognized or not,
        /// gets MENU_MONITOR_2.
        /// </summary>
        private static string GetIconName(CAPABILITY_STRING_MODEL model)
        {
            return model switch
            {
                CAPABILITY_STRING_MODEL.SDM_U27M90 or CAPABILITY_STRING_MODEL.SDM_F27M30 => "MENU_MONITOR",
                _ => "MENU_MONITOR_2"
            };
        }
    }
}
