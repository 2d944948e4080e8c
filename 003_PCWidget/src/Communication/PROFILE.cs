/*
 * Profile numbers 1 to 4 and their enable bits; profile n maps to bit 1 << (n - 1), so THREE maps
 * to 4.
 */
using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<PROFILE>))]
public enum PROFILE : byte
{
    ONE = 1,
    TWO,
    THREE,
    FOUR,
}

[Flags]
public enum PROFILE_ENABLE : byte
{
    PROFILE1 = 1 << 0,
    PROFILE2 = 1 << 1,
    PROFILE3 = 1 << 2,
    PROFILE4 = 1 << 3,
};
