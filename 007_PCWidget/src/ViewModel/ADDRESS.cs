/*
 * Bit flags naming PC, TX and RX; they combine, so PC | RX is 0x05.
 */
using System;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum ADDRESS : byte
    {
        PC = 0x01,  // 0b 0001
        TX = 0x02,  // 0b 0010
        RX = 0x04
    };
}
