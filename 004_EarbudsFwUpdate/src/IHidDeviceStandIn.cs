namespace EarbudsFwUpdate
{
    /// <summary>
    /// Stand-in for the HID devices (see HidDeviceBase.StandIn).
    /// </summary>
    public interface IHidDeviceStandIn
    {
        /// <summary>
        /// Ports of the RACE devices whose ID contains vidPid.
        /// </summary>
        string[] GetPortNames(string vidPid);

        /// <summary>
        /// The device to open in place of device (a RaceHidDevice or an HciHidDevice).
        /// </summary>
        HidDeviceBase CreateDevice(HidDeviceBase device);
    }
}
