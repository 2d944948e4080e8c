/*
 * Action type identifiers with fixed numbers. Undefined is 0, and the rest run without gaps from
 * 23001 (DisplayedScreen) to 23021 (KeyboardStatus), so existing values stay the same when members
 * are added.
 */
namespace PCWidget.Model
{
    public enum ActionTypeID
    {
        Undefined = 0,

        // ChangeView ViewAction 23001 - 23099
        DisplayedScreen = 23001,
        DisplayedDialog = 23002,

        ApplicationSetting = 23003,
        MdrSetting = 23004,
        MonitorSetting = 23005,

        Launch = 23006,
        Termination = 23007,
        KeepAlive = 23008,

        DisplayInfo = 23009,
        SystemInfo = 23010,

        ConnectDevice = 23011,
        DisconnectDevice = 23012,

        Error = 23013,

        MdrStatus = 23014,
        MonitorStatus = 23015,
        ApplicationStatus = 23016,

        GpuInfo = 23017,
        MouseSetting = 23018,
        KeyboardSetting = 23019,
        MouseStatus = 23020,
        KeyboardStatus = 23021,
    }

}
