/*
 * Registers a window to receive Windows device-change notifications and inspects the broadcast
 * data those notifications carry. Each Register method fills a DEV_BROADCAST_DEVICEINTERFACE
 * filter, calls RegisterDeviceNotification, and keeps the returned handle in a static field. The
 * matching UnRegister method later passes that handle to UnregisterDeviceNotification. IsMonitor
 * takes the lParam of a received notification and reports whether its class GUID is the monitor
 * interface GUID.
 */
using System;
using System.Runtime.InteropServices;
using IntPtr = System.IntPtr;

namespace PCWidget.ViewModel
{
  //---------------winuser.h---------------
  //#define DBT_DEVTYP_HANDLE        (0x00000006)  // File system handle
  //----------------------------------------------
  internal enum DBT_DEVTYP : uint { DEVICE = 0x00000005, HANDLE = 0x00000006 };

  /// <summary>
  /// Because the handles are static fields, there is one monitor registration and one HID
  /// registration per process. A second Register call overwrites the stored handle, and UnRegister
  /// then releases only the latest one.
  /// </summary>
  internal static class DeviceNotification
  {
    //---------devguid.h--------
    private static readonly Guid GUID_DEVCLASS_MONITOR = new Guid(0x4d36e96e, 0xe325, 0x11ce, 0xbf, 0xc1, 0x08, 0x00, 0x2b, 0xe1, 0x03, 0x18);
    //---------ntddvdeo.h--------
    private static readonly Guid GUID_DEVINTERFACE_MONITOR = new Guid(0xe6f07b5f, 0xee97, 0x4a90, 0xb0, 0x76, 0x33, 0xf5, 0x7b, 0xf4, 0xea, 0xa7);
    // Device-class GUID for HID (Human Interface Device) class.
    private static readonly Guid GUID_DEVINTERFACE_HID = new Guid(0x4D1E55B2, 0xF16F, 0x11CF, 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30);

    // Handle to the device being notified.
    private static IntPtr _deviceNotificationHandle_Monitor = default(IntPtr);
    private static IntPtr _deviceNotificationHandle_HID = default(IntPtr);

    //-------------------Winuser.h-------------------
    //#define DEVICE_NOTIFY_WINDOW_HANDLE         0x00000000
    //#define DEVICE_NOTIFY_SERVICE_HANDLE        0x00000001
    //#define DEVICE_NOTIFY_ALL_INTERFACE_CLASSES 0x00000004
    //           http://msdn.microsoft.com/ja-jp/library/ff562822.aspx
    //-----------------------------------------------------
    private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
    /// <summary>
    /// Combined with DEVICE_NOTIFY_WINDOW_HANDLE, this flag makes the system ignore the filter's
    /// class GUID and deliver arrivals and removals for every device interface class. Received
    /// messages therefore still need checking, for example with IsMonitor.
    /// </summary>
    private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

    /// <summary>
    /// Declared with SetLastError, so after a zero return the Win32 error code can be read through
    /// Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("User32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern IntPtr RegisterDeviceNotification(
    IntPtr Handle,
      ref DEV_BROADCAST_DEVICEINTERFACE NotificationFilter,
      int Flags);

    [DllImport("User32.dll")]
    private static extern bool UnregisterDeviceNotification(
      IntPtr Handle
      );

    #region Monitor制御関数

    /// <summary>
    /// Returns false without calling the API when the window handle is zero, and false when
    /// registration fails. Only a non-zero handle from the API gives true.
    /// </summary>
    public static bool RegisterMonitorDeviceNotification(IntPtr windowHandle)
    {
      bool result;
      DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();

      //check the parameters.
      if (IntPtr.Zero == windowHandle)
      {
        result = false;
      }
      else
      {
        //Create the structure needed to register for the notification.
        devBroadcastDeviceInterface.Size = Marshal.SizeOf(devBroadcastDeviceInterface);
        // The filter uses the monitor device-class GUID, whereas IsMonitor compares against the
        // monitor interface GUID.
        devBroadcastDeviceInterface.ClassGuid = GUID_DEVCLASS_MONITOR;
        devBroadcastDeviceInterface.DeviceType = (int)DBT_DEVTYP.DEVICE;
        //Register for notification of the device events.
        _deviceNotificationHandle_Monitor = RegisterDeviceNotification(windowHandle,
                                                              ref devBroadcastDeviceInterface,
                                                              DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES
                                                              );
        //check the result of registering.
        if (IntPtr.Zero == _deviceNotificationHandle_Monitor)
        {
          result = false;
        }
        else
        {
          result = true;
        }
      }

      return result;
    }
    
    /// <summary>
    /// Passes the stored monitor handle to UnregisterDeviceNotification. The field itself keeps its
    /// value afterwards.
    /// </summary>
    public static void UnRegisterMonitorDeviceNotification()
    {
      UnregisterDeviceNotification(_deviceNotificationHandle_Monitor);
    }

    /// <summary>
    /// モニターのデータかどうか調べる
    /// </summary>
    /// <param name="lParam">(IN)モニターかどうか調べるデバイスブロードキャストデータのポインタ</param>
    /// <returns>
    /// true:モニターデバイスデータである
    /// false:モニターデバイスデータではない
    /// </returns>
    public static bool IsMonitor(IntPtr lParam)
    {
      // lParam must point to a broadcast structure laid out like DEV_BROADCAST_DEVICEINTERFACE;
      // its fields are copied into data before the GUID comparison. Any GUID other than the
      // monitor interface GUID gives false.
      bool result = false;
      var data = new DEV_BROADCAST_DEVICEINTERFACE();

      // lParamを構造体変数に変換
      Marshal.PtrToStructure(lParam, data);

      // デバイス種別の判定
      if (GUID_DEVINTERFACE_MONITOR == data.ClassGuid)
      {
          result = true;
      }

      return result;
    }
    #endregion


    #region HID制御関数

    /// <summary>
    /// HIDデバイス登録
    /// </summary>
    /// <param name="windowHandle"></param>
    /// <returns></returns>
    public static bool RegisterHidDeviceNotification(IntPtr windowHandle)
    {
      // Follows the same steps as the monitor registration, but uses the HID interface GUID as the
      // filter class and keeps the handle in the HID field.
      bool result;
      DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();

      //check the parameters.
      if (IntPtr.Zero == windowHandle)
      {
        result = false;
      }
      else
      {
        //Create the structure needed to register for the notification.
        devBroadcastDeviceInterface.Size = Marshal.SizeOf(devBroadcastDeviceInterface);
        devBroadcastDeviceInterface.ClassGuid = GUID_DEVINTERFACE_HID;
        devBroadcastDeviceInterface.DeviceType = (int)DBT_DEVTYP.DEVICE;
        //Register for notification of the device events.
        _deviceNotificationHandle_HID = RegisterDeviceNotification(windowHandle,
                                                              ref devBroadcastDeviceInterface,
                                                              DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES
                                                              );
        //check the result of registering.
        if (IntPtr.Zero == _deviceNotificationHandle_HID)
        {
          result = false;
        }
        else
        {
          result = true;
        }
      }

      return result;
    }

    /// <summary>
    /// Releases the handle stored by the last HID registration; the field itself is not reset.
    /// </summary>
    public static void UnRegisterHidDeviceNotification()
    {
      UnregisterDeviceNotification(_deviceNotificationHandle_HID);
    }

    #endregion
  }
}
