/*
 * DEVICE_TYPE gives each device one bit, so HeadsetRX | HeadsetTX is 0x03. All sets all eight
 * bits, including 0x40 and 0x80, which no member names.
 */
using System;

namespace PCWidget.ViewModel
{  
    [Flags]
    public enum DEVICE_TYPE : byte
    {
        None = 0x00,
        HeadsetRX = 0x01,
        HeadsetTX = 0x02,
        MonitorMain = 0x04,
        MonitorSub = 0x08,
        Keyboard = 0x10,
        Mouse = 0x20,
        All = 0xFF,
    }

    public enum DeviceTabMenuType
    {
        Mouse,
        Keyboard,
        Headset,
        Monitor,

        AppSync,
    }
}
