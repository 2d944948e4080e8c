/*
 * Registers a window to receive Windows device-change notifications for two device interface
 * classes, monitors and HID devices, and reads the class GUID from a message's lParam. Each class
 * keeps its own static handle. Registration is skipped while a handle is set, and unregistration
 * clears it, so repeating either call does nothing extra. IsMonitor expects the lParam of a
 * device-change message delivered to the registered window.
 */
using System;

namespace PCWidget.ViewModel
{
    internal static class DeviceNotification
    {
        static IntPtr monitorNotificationHandle = IntPtr.Zero;
        static IntPtr hidNotificationHandle = IntPtr.Zero;

        /// <summary>
        /// Fills a device-interface filter for the given class GUID and registers it against the
        /// window handle. On failure it logs the last Win32 error and leaves the handle zero, so a
        /// later call tries again.
        /// </summary>
        static bool RegisterDeviceNotification(ref IntPtr notificationHandle, IntPtr windowHandle, Guid classGuid)
        {
            if (notificationHandle == IntPtr.Zero)
            {
                var info = new Win32API.DEV_BROADCAST_DEVICEINTERFACE()
                {
                    size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32API.DEV_BROADCAST_DEVICEINTERFACE)),
                    deviceType = Win32API.DBT_DEVTYP_DEVICEINTERFACE,
                    reserved = 0,
                    classGuid = classGuid,
                    name = null,
                };

                notificationHandle = Win32API.RegisterDeviceNotification(windowHandle, ref info, Win32API.DEVICE_NOTIFY_WINDOW_HANDLE);
                if (notificationHandle == IntPtr.Zero)
                {
                    Model.Logger.Current.Win32Error("RegisterDeviceNotification failed.", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    return false;
                }
            }
            return true;
        }

        static void UnRegisterDeviceNotification(ref IntPtr notificationHandle)
        {
            if (notificationHandle != IntPtr.Zero)
            {
                Win32API.UnregisterDeviceNotification(notificationHandle);
                // Zeroing the handle lets a later Register call register again.
                notificationHandle = IntPtr.Zero;
            }
        }

        static Guid? GetGuid(IntPtr lParam)
        {
            // lParam points to a broadcast header; only a device-interface header is followed by
            // the larger structure that holds a class GUID, so other device types return null.
            var header = System.Runtime.InteropServices.Marshal.PtrToStructure<Win32API.DEV_BROADCAST_HDR>(lParam);
            if (header.deviceType == Win32API.DBT_DEVTYP_DEVICEINTERFACE)
            {
                var deviceInterface = System.Runtime.InteropServices.Marshal.PtrToStructure<Win32API.DEV_BROADCAST_DEVICEINTERFACE>(lParam);
                return deviceInterface.classGuid;
            }

            return null;
        }

        public static bool RegisterMonitorDeviceNotification(IntPtr windowHandle)
        {
            return RegisterDeviceNotification(ref monitorNotificationHandle, windowHandle, Win32API.GUID_DEVINTERFACE_MONITOR);
        }

        public static void UnRegisterMonitorDeviceNotification()
        {
            UnRegisterDeviceNotification(ref monitorNotificationHandle);
        }

        public static bool IsMonitor(IntPtr lParam)
        {
            // A null GUID compares unequal, so messages that are not for a device interface give
            // false.
            return GetGuid(lParam) == Win32API.GUID_DEVINTERFACE_MONITOR;
        }

        public static bool RegisterHidDeviceNotification(IntPtr windowHandle)
        {
            return RegisterDeviceNotification(ref hidNotificationHandle, windowHandle, Win32API.GUID_DEVINTERFACE_HID);
        }

        public static void UnRegisterHidDeviceNotification()
        {
            if(hidNotificationHandle != IntPtr.Zero)
            {
                UnRegisterDeviceNotification(ref hidNotificationHandle);
            }
        }
    }
}
