/*
 * Flag bits; NTFY_ACTIVE 0xA0 is NTFY 0x20 plus bit 0x80.
 */
using System;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum EVENT_TYPE : byte
    {
        GET = 0x01,
        SET = 0x02,
        RET = 0x10,
        NTFY = 0x20,
        NTFY_ACTIVE = 0xA0
    }
}
