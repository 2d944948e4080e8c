/*
 * Error kinds are numbered implicitly, from Unspecified 0 to MouseUpdateError 10, so inserting a
 * member renumbers every later one.
 */
namespace PCWidget.Model
{
    public enum ErrorCode
    {
        // for compatibility with TENGIN
        Unspecified,
        Exception,
        Win32Error,

        // for PC Widget
        OsIsNotSupported,
        DriverIsNotInstalled,
        HciCommunicationError,
        HrtfCommunicationError,
        FileAccessError,
        HeadsetUpdateError, 
        KeyboardUpdateError, 
        MouseUpdateError
    }
}
