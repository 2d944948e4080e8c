/*
 * Byte-backed action kinds numbered 1 to 4; no member has value zero.
 */
namespace PCWidget.Communication;

public enum ACTIONS : byte
{
    DEFAULT = 1,
    KEY_COMBO = 2,
    MEDIA_REMAP = 3,
    REMAP_BUTTON = 4,
}
