/*
 * Bit flags: Keyboard | Mouse is 3, and neither is 0.
 */
using System;

namespace PCWidget.View
{
    [Flags]
    public enum KeybindDeviceType
    {
        Keyboard = 1,
        Mouse = 2
    }
}
