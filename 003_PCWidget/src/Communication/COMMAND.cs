namespace PCWidget.Communication;

/// <summary>
/// These bytes form the low byte of KEYBOARD_COMMAND values. GET (0xA0) differs from SET (0x20)
/// only in bit 0x80.
/// </summary>
public enum COMMAND : byte
{
    /// <summary>
    /// Result flag of a SET: a SET's result comes back with the SET byte unchanged.
    /// </summary>
    OPTION_RESULT = 0x00,
    GET = 0xA0,
    SET = 0x20,
    NOTIFY = 0x99,
}
