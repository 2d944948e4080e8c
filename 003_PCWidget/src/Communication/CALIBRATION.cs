/*
 * Byte calibration commands START, STOP and ABORT, JSON-converted via CustomEnumConverter.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<CALIBRATION>))]
public enum CALIBRATION : byte
{
    START = 0x55,
    STOP = 0xAA,
    ABORT = 0x5A,
}
