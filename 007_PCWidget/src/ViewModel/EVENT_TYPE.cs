/*
 * Flag bits for event kinds; NTFY_ACTIVE (0xA0) contains the NTFY bit 0x20, so HasFlag(NTFY) is
 * also true for it.
 */
using System;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum EVENT_TYPE : byte
    {
        GET         = 0x01,     // 0b 0000 0001
        SET         = 0x02,     // 0b 0000 0010
        RET         = 0x10,     // 0b 0001 0000
        NTFY        = 0x20,     // 0b 0010 0000
        NTFY_ACTIVE = 0xA0      // 0b 1010 0000 
    };
}
