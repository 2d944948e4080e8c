/*
 * Byte bit flags that combine: TX | RX is 0x06.
 */
using System;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum ADDRESS : byte
    {
        PC = 0x01,
        TX = 0x02,
        RX = 0x04
    }
}
