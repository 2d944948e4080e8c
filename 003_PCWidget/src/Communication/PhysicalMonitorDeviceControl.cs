/*
 * Talks to monitors through the Windows monitor configuration and display configuration APIs.
 * Physical monitor handles are obtained from an HMONITOR, used to read or write VCP features or
 * fetch the capabilities string, and then released with DestroyPhysicalMonitors. The display
 * configuration queries report the current multi-monitor topology and, for each active path,
 * whether HDR (advanced color) is supported and enabled. Native failures end as false, null, a
 * sentinel value or nothing yielded rather than as exceptions, and several are logged with the
 * last Win32 error. Send throws for VCP codes that the device model does not support.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using PCWidget.ViewModel;
using static PCWidget.ViewModel.Win32API;
using PCWidget.Model;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Collections.Generic;
using YamlDotNet.Core.Tokens;
using static PCWidget.Communication.MccsCommand;

namespace PCWidget.Communication
{
    // http://msdn.microsoft.com/en-us/library/windows/desktop/dd692954(v=vs.85).aspx

    internal static class PhysicalMonitorDeviceControl
    {
        /// <summary>
        /// Checks first that the target model supports the VCP code and throws
        /// NotSupportedException otherwise, so an unsupported code never reaches the monitor.
        /// TargetDevice.Index selects the handle in physicalMonitorArray and must be within its
        /// bounds.
        /// </summary>
        public static bool Send(MccsCommand command, PHYSICAL_MONITOR[] physicalMonitorArray)
        {
            if (!MonitorDeviceConfig.IsSupportedVcpCode(command.VcpCodeEnumString, command.TargetDevice.Model))
            {
                throw new NotSupportedException(command.VcpCodeEnumString);
            }

            bool ret;
            uint current, maximum;

            switch (command.CommandType)
            {
                case MccsCommandType.GET:
                    // The code type and maximum are discarded; only the current value is kept.
                    // Convert.ToByte and Convert.ToUInt16 throw OverflowException for a VCP code
                    // above 255 or a current value above 65535.
                    ret = GetVCPFeatureAndVCPFeatureReply(
                        physicalMonitorArray[command.TargetDevice.Index].hPhysicalMonitor,
                        Convert.ToByte(command.VcpCode),
                        out _,
                        out current,
                        out maximum);
                    if (ret)
                    {
                        // The value is stored before AnalizeMCCSCommand runs, so the analysis sees
                        // the value just read: a reply of 50 becomes a union holding 50. On
                        // failure the command is left unchanged and is not analyzed.
                        command.Value = new MonitorValueUnion(Convert.ToUInt16(current));
                        MonitorDeviceConfig.AnalizeMCCSCommand(command);
                    }
                    break;

                case MccsCommandType.SET:
                    // The value to send is captured before AnalizeMCCSCommand, so the monitor
                    // receives the value the caller set, whatever the analysis does to the
                    // command.
                    current = Convert.ToUInt32(command.Value.Field);
                    MonitorDeviceConfig.AnalizeMCCSCommand(command);
                    ret = SetVCPFeature(
                        physicalMonitorArray[command.TargetDevice.Index].hPhysicalMonitor,
                        Convert.ToByte(command.VcpCode),
                        current);
                    break;

                default:
                    // Other command types never touch the monitor; they are only analyzed and
                    // reported as successful.
                    MonitorDeviceConfig.AnalizeMCCSCommand(command);
                    ret = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Sizes the array from the reported count and returns it only if both native calls
        /// succeed, otherwise null. A non-null result holds open handles that should later be
        /// passed to DestroyPhysicalMonitors.
        /// </summary>
        public static PHYSICAL_MONITOR[]? GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor)
        {
            PHYSICAL_MONITOR[]? physicalMonitorArray = null;
            if (GetNumberOfPhysicalMonitorsFromHMONITOR(hMonitor, out uint num))
            {
                PHYSICAL_MONITOR[] tmpArray = new PHYSICAL_MONITOR[num];
                if (PCWidget.ViewModel.Win32API.GetPhysicalMonitorsFromHMONITOR(hMonitor, num, tmpArray))
                {
                    physicalMonitorArray = tmpArray;
                }
            }

            return physicalMonitorArray;
        }

        public static bool DestroyPhysicalMonitors(PHYSICAL_MONITOR[]? physicalMonitorArray)
        {
            bool ret = true;
            // A null array counts as success, so a null result from
            // GetPhysicalMonitorsFromHMONITOR can be passed here directly.
            if (physicalMonitorArray != null)
            {
                ret = PCWidget.ViewModel.Win32API.DestroyPhysicalMonitors((uint)physicalMonitorArray.Length, physicalMonitorArray);
                if (!ret)
                {
                    Logger.Current.Win32Error("DestroyPhysicalMonitors failed.", Marshal.GetLastWin32Error());
                }
            }

            return ret;
        }

        /// <summary>
        /// hMonitor and index only identify the monitor in log messages. monitorInfo is assigned
        /// only when the native request succeeds, and an empty reply also yields false.
        /// </summary>
        public static bool CapabilitiesRequestAndCapabilitiesReply(IntPtr hPhysicalMonitor, ref string monitorInfo, IntPtr hMonitor, int index)
        {
            if (!GetCapabilitiesStringLength(hPhysicalMonitor, out uint capablityStringLength))
            {
                Logger.Current.Win32Error($"GetCapabilitiesStringLength failed. (monitor: [0x{hMonitor:X}] [{index}])", Marshal.GetLastWin32Error());
                return false;
            }

            // The reported length counts the terminating null, so the builder's capacity is one
            // less.
            StringBuilder monitorInfoStr = new((int)capablityStringLength - 1);
            if (!PCWidget.ViewModel.Win32API.CapabilitiesRequestAndCapabilitiesReply(hPhysicalMonitor, monitorInfoStr, capablityStringLength))
            {
                Logger.Current.Win32Error($"CapabilitiesRequestAndCapabilitiesReply failed. (monitor: [0x{hMonitor:X}] [{index}])", Marshal.GetLastWin32Error());
                return false;
            }

            monitorInfo = monitorInfoStr.ToString();
            return !string.IsNullOrEmpty(monitorInfo);
        }

        public static DISPLAYCONFIG_TOPOLOGY_ID GetMultiMonitorMode()
        {
            // QDC_DATABASE_CURRENT is the query mode in which QueryDisplayConfig reports the
            // current topology id.
            uint nFlags = QDC_DATABASE_CURRENT;
            int numPathArrayElements = 0;
            int numModeInfoArrayElements = 0;
            // DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32 is also what is returned when either query
            // fails, so callers should treat it as unknown.
            DISPLAYCONFIG_TOPOLOGY_ID nCurrentTopologyId = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;
            // Buffer sizes are fetched first so the path and mode arrays given to
            // QueryDisplayConfig are large enough to hold the current configuration.
            if (GetDisplayConfigBufferSizes(nFlags, ref numPathArrayElements, ref numModeInfoArrayElements) == ERROR_SUCCESS)
            {
                DISPLAYCONFIG_PATH_INFO[] pathArray = new DISPLAYCONFIG_PATH_INFO[numPathArrayElements];
                DISPLAYCONFIG_MODE_INFO[] modeInfoArray = new DISPLAYCONFIG_MODE_INFO[numModeInfoArrayElements];
                if (QueryDisplayConfig(nFlags, ref numPathArrayElements, pathArray, ref numModeInfoArrayElements, modeInfoArray, ref nCurrentTopologyId) != ERROR_SUCCESS)
                {
                    Logger.Current.Win32Error("QueryDisplayConfig failed. ", Marshal.GetLastWin32Error());
                    nCurrentTopologyId = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;
                }
            }
            else
            {
                Logger.Current.Win32Error("GetDisplayConfigBufferSizes failed. ", Marshal.GetLastWin32Error());
            }
            return nCurrentTopologyId;
        }

        /// <summary>
        /// An iterator: nothing is queried until the result is enumerated, and each enumeration
        /// queries again. It yields one pair per active path: the target's device path, and true
        /// only when advanced color is both supported and enabled. A failed per-path query yields
        /// false for that path, while a failed size or configuration query yields nothing.
        /// </summary>
        public static IEnumerable<(string DeviceName, bool IsHDR)> EnumerateHDRStatus()
        {
            uint nFlags = QDC_DATABASE_CURRENT;
            int numPathArrayElements = 0;
            int numModeInfoArrayElements = 0;
            DISPLAYCONFIG_TOPOLOGY_ID nCurrentTopologyId = DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32;
            if (GetDisplayConfigBufferSizes(nFlags, ref numPathArrayElements, ref numModeInfoArrayElements) == ERROR_SUCCESS)
            {
                DISPLAYCONFIG_PATH_INFO[] pathArray = new DISPLAYCONFIG_PATH_INFO[numPathArrayElements];
                DISPLAYCONFIG_MODE_INFO[] modeInfoArray = new DISPLAYCONFIG_MODE_INFO[numModeInfoArrayElements];
                if (QueryDisplayConfig(nFlags, ref numPathArrayElements, pathArray, ref numModeInfoArrayElements, modeInfoArray, ref nCurrentTopologyId) == ERROR_SUCCESS)
                {
                    foreach (var pathInfo in pathArray)
                    {
                        var sourceName = pathInfo;
                        var deviceName = new DISPLAYCONFIG_TARGET_DEVICE_NAME();
                        deviceName.header.type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
                        // Each request header carries the size of its own structure plus the
                        // target's adapter id and id, which tell DisplayConfigGetDeviceInfo which
                        // data to fill and for which target.
                        deviceName.header.size = Marshal.SizeOf(deviceName);
                        deviceName.header.adapterId = sourceName.targetInfo.adapterId;
                        deviceName.header.id = sourceName.targetInfo.id;
                        if (DisplayConfigGetDeviceInfo(ref deviceName) == ERROR_SUCCESS)
                        {
                            var colorInfo = new DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO();
                            colorInfo.header.type = DISPLAYCONFIG_DEVICE_INFO_TYPE.DISPLAYCONFIG_DEVICE_INFO_GET_ADVANCED_COLOR_INFO;
                            colorInfo.header.size = Marshal.SizeOf(colorInfo);
                            colorInfo.header.adapterId = sourceName.targetInfo.adapterId;
                            colorInfo.header.id = sourceName.targetInfo.id;
                            if (DisplayConfigGetDeviceInfo(ref colorInfo) == ERROR_SUCCESS)
                            {
                                yield return (deviceName.monitorDevicePath, colorInfo.advancedColorSupported && colorInfo.advancedColorEnabled);
                            }
                            else
                            {
                                Logger.Current.Win32Error("DisplayConfigGetDeviceInfo error", Marshal.GetLastWin32Error());
                                yield return (deviceName.monitorDevicePath, false);
                            }
                        }
                        else
                        {
                            Logger.Current.Win32Error("DisplayConfigGetDeviceInfo error", Marshal.GetLastWin32Error());
                            yield return (deviceName.monitorDevicePath, false);
                        }
                    }
                }
                else
                {
                    Logger.Current.Win32Error("QueryDisplayConfig error", Marshal.GetLastWin32Error());
                }
            }
            else
            {
                Logger.Current.Win32Error("GetDisplayConfigBufferSizes error", Marshal.GetLastWin32Error());
            }
        }
    }
}
