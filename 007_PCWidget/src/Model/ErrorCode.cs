using System;

namespace PCWidget.Model
{
    /// <summary>
    /// Codes are sequential from 0x0001. Unspecified is 0, so a default ErrorCode names no cause.
    /// </summary>
    public enum ErrorCode
    {
        Unspecified = 0x0000,                               // Undefined.

        Exception = 0x0001,                                          // Exception.
        Win32Error = 0x0002,                                         // Win32 error.

        OsIsNotSupported = 0x0003,                                   // OS is not supported.
        DriverIsNotInstalled = 0x0004,                               // Driver is not installed.

        HciCommunicationError = 0x0005,                              // HCI Communication error.
        HrtfCommunicationError = 0x0006,                             // HRTF Communication error.

        FileAccessError = 0x0007                                     // File Access error.
    };
}
