/*
 * Describes the request for a realtime keyboard report: an explicitly laid-out input whose
 * parameter selector starts at byte offset 0 and whose 63 reserved bytes start at offset 1,
 * together with the selector values.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace PCWidget.Communication
{
    /// <summary>
    /// Contains only nested types and a static method, and keeps no state.
    /// </summary>
    public class KeyboardRealtimeReportApi
    {
        // Command Get 41
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi)]
        public unsafe struct KeyboardRealtimeReportProtocolInputValue
        {
            /// <summary>
            /// パラメータ
            /// </summary>
            [FieldOffset(0x00)] public PARAMETER Parameter;

            /// <summary>
            /// Reserved
            /// </summary>
            [FieldOffset(0x01)] public fixed byte Reserved[63];
        }

        // Event Notification 41
        public static unsafe void KeyboardRealtimeReportProtocol()
        {
        }

        // パラメータ値
        public enum PARAMETER
        {
            // Hardware Key Value
            PARAMETER_HARDWAE_KEY_VALUE = 0x00,

            // Firmware command future(not workging)
            PARAMETER_FIRMWARE_COMMAND_FUTURE = 0x01,
        }
    }
}
