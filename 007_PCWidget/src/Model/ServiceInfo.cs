/*
 * Holds the target device's color, model name and software version for connectDevice logs.
 */
namespace PCWidget.Model
{
    public class ServiceInfo
    {
        public string targetDeviceColor { get; set; }
        public string targetDeviceModelName { get; set; }
        public string targetDeviceSoftwareVersion { get; set; }
    }
}
