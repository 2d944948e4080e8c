/*
 * Gathers Win32 message and device-notification constants, marshalled structure layouts, and
 * P/Invoke declarations for user32 and dxva2. The user32 imports post window messages, enumerate
 * monitors and register or unregister device-change notifications. The dxva2 imports get physical
 * monitor handles from an HMONITOR and read or set monitor VCP features and capability strings.
 * Nothing here keeps state; callers own any handles returned and release them with the matching
 * Destroy or Unregister call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FwUpdate_HeadSet
{
    internal static class Win32API
    {
        /// <summary>
        /// Application-defined messages start at WM_APP (0x8000), so these two are WM_APP and
        /// WM_APP + 1 and cannot collide with system messages.
        /// </summary>
        public const Int32 WM_APP_DEVICEARRIVED = 0x8000;
        public const Int32 WM_APP_DEVICEREMOVED = 0x8001;

        // マジックナンバー
        public const int DBT_DEVTYP_PORT = 3;
        /// <summary>
        /// Flags for MonitorFromWindow when the window is on no monitor: 0 returns a null handle, 1
        /// the primary monitor, 2 the nearest one.
        /// </summary>
        public const uint MONITOR_DEFAULTTONULL = 0;
        public const uint MONITOR_DEFAULTTOPRIMARY = 1;
        public const uint MONITOR_DEFAULTTONEAREST = 2;


        #region デバイスの変更イベント
        /// <summary>
        /// デバイスが接続された
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        /// <summary>
        /// デバイスが取り除かれた
        /// </summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        #endregion


        #region デバイスの変更を通知するWindowsメッセージ
        /// <summary>
        /// ハードウェアの構成の変更、またはデバイスのドッキングもしくは取り外しが行われました。
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;
        #endregion



        #region デバイスの種類

        /// <summary>
        /// デバイスインターフェース
        /// </summary>
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        #endregion

        #region 構造体
        /// <summary>
        /// Declared as a class, so it marshals by reference as a pointer, which lets null be passed
        /// as lprcClip to EnumDisplayMonitors.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class RECT
        {
            public Int32 left;
            public Int32 top;
            public Int32 right;
            public Int32 bottom;
        }

        /// <summary>
        /// The description is held inline as 128 UTF-16 characters, so the managed layout matches
        /// the native array element.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PHYSICAL_MONITOR
        {
            public IntPtr hPhysicalMonitor;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public String szPhysicalMonitorDescription;
        }

        public enum MC_VCP_CODE_TYPE : uint
        {
            MC_MOMENTARY = 0,
            MC_SET_PARAMETER = 1
        }
        #endregion

        #region デリゲート
        /// <summary>
        /// Callback for EnumDisplayMonitors; returning false stops the enumeration.
        /// </summary>
        public delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdc, RECT lprcMonitor, IntPtr dwData);
        #endregion

        #region DLLのインポート

        /// <summary>
        /// SetLastError lets a failure be read back with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumDisplayMonitors(IntPtr hdc, RECT lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);
        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);
        /// <summary>
        /// The count returned here sizes the PHYSICAL_MONITOR array passed to
        /// GetPhysicalMonitorsFromHMONITOR and later to DestroyPhysicalMonitors.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool GetNumberOfPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, out uint pdwNumberOfPhysicalMonitors);
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool GetPhysicalMonitorsFromHMONITOR(IntPtr hMonitor, uint dwPhysicalMonitorArraySize,
            [Out] PHYSICAL_MONITOR[] pPhysicalMonitorArray);
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool DestroyPhysicalMonitor(IntPtr hPhysicalMonitor);
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool DestroyPhysicalMonitors(uint dwPhysicalMonitorArraySize,
            PHYSICAL_MONITOR[] pPhysicalMonitorArray);
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool GetVCPFeatureAndVCPFeatureReply(
            IntPtr hPhysicalMonitor,
            byte bVCPCode, out MC_VCP_CODE_TYPE pvct,
            out uint pdwCurrentValue,
            out uint pdwMaximumValue);
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool SetVCPFeature(IntPtr hPhysicalMonitor, byte bVCPCode, uint dwNewValue);
        /// <summary>
        /// The returned length sizes the StringBuilder for CapabilitiesRequestAndCapabilitiesReply,
        /// which fills it with an ANSI string.
        /// </summary>
        [DllImport("dxva2.dll", SetLastError = true)]
        public static extern bool GetCapabilitiesStringLength(
            IntPtr hPhysicalMonitor,
            out uint pdwCapabilitiesStringLengthInCharacters);
        [DllImport("dxva2.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool CapabilitiesRequestAndCapabilitiesReply(
            IntPtr hPhysicalMonitor,
            StringBuilder pszASCIICapabilitiesString,
            uint dwCapabilitiesStringLengthInCharacters);
        #endregion
        #region デバイスの変更を通知する呼び出し
        /// <summary>
        /// notificationFilter is passed by reference, and its size field must hold the marshalled
        /// size of the structure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter, int flags);
        [DllImport("user32.dll")]
        public static extern bool UnregisterDeviceNotification(IntPtr handle);
        #endregion
        #region 構造体
        /// <summary>
        /// DEV_BROADCAST_DEVICEINTERFACE 構造体
        /// Windows のヘッダーファイル
        /// C:\Program Files\Microsoft SDKs\Windows\v6.0\Include\dbt.h
        /// から作成したもの
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            /// <summary>
            /// Expected to be set to the marshalled size before registration.
            /// </summary>
            internal int size;
            internal int deviceType;
            internal int reserved;
            internal Guid classGuid;
            /// <summary>
            /// The 255-character inline name buffer counts toward the structure's marshalled size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            internal string name;
        }



        /// <summary>
        /// Common leading fields of device broadcast structures; deviceType tells which full
        /// structure follows, such as DBT_DEVTYP_PORT for DEV_BROADCAST_PORT. No StructLayout is
        /// given, but C# structs default to sequential layout.
        /// </summary>
        public struct DEV_BROADCAST_HDR
        {
            internal uint size;
            internal uint deviceType;
            internal uint reserved;
        }


        /// <summary>
        /// DEV_BROADCAST_PORT 構造体
        /// </summary>

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]

        public struct DEV_BROADCAST_PORT
        {
            /// <summary>
            /// The port name is read inline, as up to 255 UTF-16 characters after the header
            /// fields.
            /// </summary>
            internal int size;
            internal int deviceType;
            internal int reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            internal string name;
        }
        #endregion
    }
}
