/*
 * Each member is its own power of two, from 1 to 524288, so sizes can be OR-combined and tested
 * bitwise; 256 and 512 belong to no member.
 */
namespace PCWidget.View
{
    public enum KEYSIZE
    {
        KEY36 = 1,
        KEY48 = 2,
        KEY56 = 4,
        KEY72 = 8,
        KEY76 = 16,
        KEY86 = 32,

        KEY270 = 64,

        RING = 128,

        KEY_E28 = 1024,
        KEY_E32 = 2048,
        KEY_E36 = 4096,
        KEY_E38 = 8192,
        KEY_E40 = 16384,
        KEY_E48 = 32768,
        KEY_E60 = 65536,

        KEY_E196 = 131072,
        LIST_LABEL = 262144,

        MOUSE = 524288
    };
}
