/*
 * Input mode bits: input kinds are 1, 2 and 4, and format options run from 0x0400 upward.
 * HexColorCode is 4 here but 1 in TextBoxInputFormat.
 */
using System;

namespace PCWidget.View
{
    [Flags]
    public enum TextBoxInputFormat
    {
        None = 0,
        HexColorCode
    }

    [Flags]
    public enum TextBoxInputMode
    {
        None = 0,

        DecimalInput,
        DigitInput,
        HexColorCode = 0x0004,

        // format
        Length = 0x0400,
        MinValue = 0x0800,
        MaxValue = 0x1000,
        BlankValue = 0x2000,
        ToHalfWidth = 0x4000,
    }

}
