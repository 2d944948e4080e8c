/*
 * Single-member byte enum: ENTER_PAIRING is 1; no member has value zero.
 */
using System.Text.Json.Serialization;

namespace PCWidget.Communication;

public enum DONGLE_PAIRING : byte
{
    ENTER_PAIRING = 0x01,
}
