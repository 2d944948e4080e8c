/*
 * Declares the kernel32, hid.dll and winmm.dll entry points and the structures needed to open a
 * HID device, read its report capabilities and exchange reports with overlapped I/O. With these
 * APIs the handle comes from CreateFile, and report sizes come from HidD_GetPreparsedData and
 * HidP_GetCaps; the preparsed data is then released with HidD_FreePreparsedData. A ReadFile or
 * WriteFile that fails with ERROR_IO_PENDING is finished through GetOverlappedResult or abandoned
 * with CancelIo. The struct layouts must match hidpi.h byte for byte, because the marshaller
 * copies them field by field.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace FwUpdateSharedLib
{
    /// <summary>
    /// Win32 file and HID functions used to talk to HID devices.
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// GetLastError value after an overlapped ReadFile or WriteFile has started but not
        /// finished. It is not a failure; GetOverlappedResult then waits for the result.
        /// </summary>
        public const int ERROR_IO_PENDING = 997;
        /// <summary>
        /// Win32 error code reported when the device is not connected, for example when it is
        /// unplugged during I/O.
        /// </summary>
        public const int ERR_DEVICE_NOT_CONNECTED = 1167;

        /// <summary>
        /// The device interface class GUID that Windows defines for HID devices.
        /// </summary>
        public static readonly Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

        /// <summary>
        /// The values equal the Win32 constants, so they can be OR-ed together and passed straight
        /// to CreateFile.
        /// </summary>
        [Flags]
        public enum DesiredAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
        }

        [Flags]
        public enum ShareMode : uint
        {
            FILE_SHARE_READ = 0x00000001,
            FILE_SHARE_WRITE = 0x00000002,
        }

        public enum CreationDisposition : uint
        {
            OPEN_EXISTING = 3,
        }

        [Flags]
        public enum FlagsAndAttributes : uint
        {
            /// <summary>
            /// Opens the handle for overlapped I/O, so each ReadFile or WriteFile on it takes a
            /// NativeOverlapped and may finish later.
            /// </summary>
            FILE_FLAG_OVERLAPPED = 0x40000000,
        }

        public enum NTSTATUS : int
        {
            /// <summary>
            /// HidP_ functions report success with this NTSTATUS value rather than with a bool.
            /// </summary>
            HIDP_STATUS_SUCCESS = 0x00110000,
        }

        public enum HIDP_REPORT_TYPE
        {
            HidP_Input = 0,
            HidP_Output = 1,
            HidP_Feature = 2,
        }

        /// <summary>
        /// hidpi.h HIDP_CAPS (64 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class HIDP_CAPS
        {
            public ushort Usage;
            public ushort UsagePage;
            public ushort InputReportByteLength;
            public ushort OutputReportByteLength;
            public ushort FeatureReportByteLength;
            /// <summary>
            /// The 17 reserved ushorts keep the later fields at their hidpi.h offsets: 5 + 17 + 10
            /// ushorts give 64 bytes. The type is a class so that HidP_GetCaps can fill it through
            /// [Out].
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public ushort[] Reserved = new ushort[17];
            public ushort NumberLinkCollectionNodes;
            public ushort NumberInputButtonCaps;
            public ushort NumberInputValueCaps;
            public ushort NumberInputDataIndices;
            public ushort NumberOutputButtonCaps;
            public ushort NumberOutputValueCaps;
            public ushort NumberOutputDataIndices;
            public ushort NumberFeatureButtonCaps;
            public ushort NumberFeatureValueCaps;
            public ushort NumberFeatureDataIndices;
        }

        /// <summary>
        /// hidpi.h HIDP_VALUE_CAPS (72 bytes).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HIDP_VALUE_CAPS
        {
            public ushort UsagePage;
            public byte ReportID;
            /// <summary>
            /// U1 marshals each BOOLEAN as one byte; the default four-byte bool would shift every
            /// later field.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool IsAlias;
            public ushort BitField;
            public ushort LinkCollection;
            public ushort LinkUsage;
            public ushort LinkUsagePage;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsRange;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsStringRange;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDesignatorRange;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsAbsolute;
            [MarshalAs(UnmanagedType.U1)]
            public bool HasNull;
            public byte Reserved;
            public ushort BitSize;
            public ushort ReportCount;
            /// <summary>
            /// Five separate ushorts take the place of the reserved C array of five.
            /// </summary>
            public ushort Reserved2_0;
            public ushort Reserved2_1;
            public ushort Reserved2_2;
            public ushort Reserved2_3;
            public ushort Reserved2_4;
            public uint UnitsExp;
            public uint Units;
            public int LogicalMin;
            public int LogicalMax;
            public int PhysicalMin;
            public int PhysicalMax;
            public ushort UsageMin;
            public ushort UsageMax;
            public ushort StringMin;
            public ushort StringMax;
            public ushort DesignatorMin;
            public ushort DesignatorMax;
            public ushort DataIndexMin;
            public ushort DataIndexMax;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string lpFileName, DesiredAccess dwDesiredAccess, ShareMode dwShareMode, IntPtr lpSecurityAttributes, CreationDisposition dwCreationDisposition, FlagsAndAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        /// <summary>
        /// SafeBuffer points at unmanaged memory, which the garbage collector does not move while
        /// an overlapped write still uses it.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool WriteFile(SafeFileHandle hFile, SafeBuffer lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, ref NativeOverlapped lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReadFile(SafeFileHandle hFile, SafeBuffer lpBuffer, uint nNumberOfBytesToRead, ref uint lpNumberOfBytesRead, ref NativeOverlapped lpOverlapped);

        /// <summary>
        /// With bWait true, this blocks until the pending operation finishes and then returns the
        /// transferred byte count.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetOverlappedResult(SafeFileHandle hFile, ref NativeOverlapped lpOverlapped, out uint lpNumberOfBytesTransferred, bool bWait);

        /// <summary>
        /// The same function for callers that pass the byte count by ref.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetOverlappedResult(SafeHandle hFile, ref NativeOverlapped lpOverlapped, ref uint lpNumberOfBytesTransferred, bool bWait);

        /// <summary>
        /// Cancels pending I/O on the handle that the calling thread issued.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CancelIo(SafeFileHandle hFile);

        /// <summary>
        /// Allocates preparsed data, which must be released with HidD_FreePreparsedData once the
        /// capabilities have been read.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetPreparsedData(SafeFileHandle HidDeviceObject, out IntPtr PreparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_FreePreparsedData(IntPtr PreparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern NTSTATUS HidP_GetCaps(IntPtr PreparsedData, [Out] HIDP_CAPS Capabilities);

        /// <summary>
        /// ValueCaps points at a caller-allocated array of HIDP_VALUE_CAPS. ValueCapsLength goes in
        /// as its element count and comes back as the number of entries filled.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern NTSTATUS HidP_GetValueCaps(HIDP_REPORT_TYPE ReportType, IntPtr ValueCaps, ref ushort ValueCapsLength, IntPtr PreparsedData);

        /// <summary>
        /// Reads an input report through a control request rather than the interrupt pipe; the
        /// first byte of the buffer is the report ID.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetInputReport(SafeFileHandle HidDeviceObject, SafeBuffer lpReportBuffer, int ReportBufferLength);

        /// <summary>
        /// Sets the system timer resolution to uPeriod ms; each call needs a matching timeEndPeriod
        /// with the same value.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern uint timeBeginPeriod(uint uPeriod);

        [DllImport("winmm.dll")]
        public static extern uint timeEndPeriod(uint uPeriod);
    }
}
