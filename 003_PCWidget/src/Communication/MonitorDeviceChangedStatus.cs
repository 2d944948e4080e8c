/*
 * Internal stages of a monitor device change, seen only inside this assembly.
 */
namespace PCWidget.Communication;

internal enum MonitorDeviceChangedStatus
{
    RaiseEvent,
    StartMonitorOpen,
    DeviceArrival,
    FinishMonitorOpen,
}
