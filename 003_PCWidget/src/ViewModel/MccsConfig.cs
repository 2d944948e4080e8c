namespace PCWidget.ViewModel
{
    /// <summary>
    /// Names of the monitor settings handled by the monitor settings page. Only the member name is
    /// used (ToString() gives the VCP code key of MonitorDeviceConfig); unlike VCP_CODE, no two
    /// members share a value, so each name comes back unchanged.
    /// </summary>
    public enum MccsConfig
    {
        AUDIO_MUTE,
        VOLUME_SPEAKER,
        VOLUME_HEADPHONE,
        KVM_SWITCH1,
        KVM_SWITCH2,
        DDC_CI,
        POWER_SAVING,
        TEXT_MAGNIFICATION,
        SCREEN_READER,
        USB_CHARGE,
        FACTORY_RESET,
        AUTO_SELECT,
        AUTO_INPUT_SWITCH,
        INPUT_SOURCES,
        DP_VERSION_NUMBER,
        CONTROL_FOR_HDMI,
        SOFTWARE_VERSION,
        POWER_LED,
        REAR_LIGHTING,
        LANGUAGE,
        OSD_TIMEOUT,
        TRANSPARENCY,
        MT9052_VERSION,
        SCREEN_SAVER,
        PIXEL_SHIFT,
        PIXEL_REFRESH,
        PANEL_REFRESH,
        USB_SOFTWARE_UPDATE,
    }
}
