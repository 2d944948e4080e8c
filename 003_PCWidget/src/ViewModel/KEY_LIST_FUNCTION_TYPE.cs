/*
 * Flags enum with one bit per member, so MK | INHERITANCE = 5.
 */
using System;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum KEY_LIST_FUNCTION_TYPE
    {
        MK = 1 << 0,
        STANDARD = 1 << 1,
        INHERITANCE = 1 << 2,
    }
}
