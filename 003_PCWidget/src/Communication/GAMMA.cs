/*
 * Byte gamma choices via CustomEnumConverter: curves 1.8 to 2.6 in 0.2 steps as values 0 to 4,
 * then S_CURVE at 5.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<GAMMA>))]
public enum GAMMA : byte
{
    ONE_POINT_EIGHT = 0x00,
    TWO_POINT_ZERO = 0x01,
    TWO_POINT_TWO = 0x02,
    TWO_POINT_FOUR = 0x03,
    TWO_POINT_SIX = 0x04,
    S_CURVE = 0x05,
}
