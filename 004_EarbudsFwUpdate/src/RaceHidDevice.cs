/*
 * Talks to a HID device by splitting outgoing bytes into fixed-size output reports and polling
 * input reports on a receive thread. GetPortNames lists HID entities through WMI. It keeps those
 * whose capabilities pass IsSupportedDeviceImpl and whose device ID contains the given VID/PID
 * text. Write and GetReport share one lock with a 1 ms pause, so sends and polls on this instance
 * do not overlap. Received payload bytes go into the base class queue and are signalled through
 * OnReceived, and a not-connected error raises Disconnected.
 */
using FwUpdateSharedLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace EarbudsFwUpdate
{
    public class RaceHidDevice : HidDeviceBase
    {
        /// <summary>
        /// A device qualifies only with this usage page, 62-byte input and output reports, and
        /// report IDs 7 for input and 6 for output.
        /// </summary>
        private static readonly ushort USAGE_PAGE = 0xFF13;
        private static readonly byte IN_REPORT_ID = 0x07;
        private static readonly byte OUT_REPORT_ID = 0x06;
        private static readonly ushort REPORT_LENGTH = 62;
        private object usbOutLockObj = new object();

        /// <summary>
        /// Each report starts with three header bytes: report ID, payload length and target device.
        /// </summary>
        private const int HID_REPORT_MIN_SIZE = 3;

        /// <summary>
        /// Milliseconds slept before each report write or input poll; timeBeginPeriod(1) raises the
        /// Windows timer resolution so such a short sleep stays close to 1 ms.
        /// </summary>
        private const int USB_OUT_COMMAND_INTERVAL = 1;
        private const int TIME_BEGIN_PERIOD = 1;

        public event EventHandler<Win32Exception>? Disconnected;

        public RaceHidDevice() : base()
        {
        }

        public static new string[] GetPortNames(string vidPid)
        {
            var portList = new List<string>();
            if (StandIn != null) return StandIn.GetPortNames(vidPid);
            if (OperatingSystem.IsWindows())
            {
                // Selects Plug and Play entities whose device ID begins with HID\; each one is
                // opened to read its capabilities before the VID/PID text is matched.
                using (var searcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE PNPDeviceID LIKE \"HID\\\\%\""))
                using (var collection = searcher.Get())
                {
                    foreach (var it in collection)
                    {
                        using (it)
                        {
                            if (it["PNPDeviceID"] is string id)
                            {
                                using var file = HidDeviceBase.CreateFile(id);
                                // Devices that cannot be opened give an invalid handle and are
                                // skipped.
                                if (!file.IsInvalid)
                                {
                                    var caps = HidDeviceBase.GetCaps(file);
                                    if (IsSupportedDeviceImpl(id, caps))
                                    {
                                        if (id.Contains(vidPid, StringComparison.OrdinalIgnoreCase))
                                        {
                                            portList.Add(id);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return portList.ToArray();
        }


        /// <summary>
        /// Splits one buffer into output reports: the first byte names the target device and the
        /// rest is payload. With 62-byte reports, each carries at most 59 payload bytes, so a
        /// target byte plus 130 bytes goes out as reports of 59, 59 and 12.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);

            // A zero count is rejected because the target byte must be present.
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
            if (buffer.Length - offset < count)
            {
                throw new ArgumentException();
            }

            // The first byte at offset names the target device and is repeated in every report
            // instead of being sent as payload.
            byte targetDevice = buffer[offset];
            offset++;
            count--;

            try
            {
                lock (usbOutLockObj)
                {
                    // Timer resolution is raised inside the lock and restored in finally, even
                    // when a write throws.
                    Win32API.timeBeginPeriod(TIME_BEGIN_PERIOD);

                    while (count > 0)
                    {
                        Thread.Sleep(USB_OUT_COMMAND_INTERVAL);

                        var transferSize = Math.Min(count, caps.Caps.OutputReportByteLength - HID_REPORT_MIN_SIZE);

                        nativeOutputBuffer.Write(0, OUT_REPORT_ID);
                        nativeOutputBuffer.Write(1, Convert.ToByte(transferSize));
                        nativeOutputBuffer.Write(2, targetDevice);
                        nativeOutputBuffer.WriteArray(HID_REPORT_MIN_SIZE, buffer, offset, transferSize);
                        // zero padding
                        nativeOutputBuffer.ZeroMemory(HID_REPORT_MIN_SIZE + transferSize, caps.Caps.OutputReportByteLength - HID_REPORT_MIN_SIZE - transferSize);

                        WriteFile();

                        offset += transferSize;
                        count -= transferSize;
                    }
                }
            }
            finally
            {
                Win32API.timeEndPeriod(TIME_BEGIN_PERIOD);
            }
        }

        protected override void ReceiveThread()
        {
            // Polls until cancelEvent is set; each pass makes one GetReport call, paced by the
            // sleep inside the lock.
            while (!cancelEvent.WaitOne(0))
            {
                GetReport();
            }
        }

        private bool GetReport()
        {
            // Set the first byte of the report to the report ID
            // Input report length does not include the report ID
            nativeInputBuffer.Write(0, IN_REPORT_ID);
            // Only the header bytes are reset before the read; payload bytes left over from an
            // earlier report are read only up to the new length.
            nativeInputBuffer.Write(1, 0);
            nativeInputBuffer.Write(2, (byte)0);

            var result = false;
            // Execute Get Input Report
            lock (usbOutLockObj)
            {
                // Sharing the write lock means a poll waits until a multi-report write has
                // finished.
                Thread.Sleep(USB_OUT_COMMAND_INTERVAL);

                result = Win32API.HidD_GetInputReport(handle, nativeInputBuffer, (int)caps.Caps.InputReportByteLength);
            }
            return AnalizeGetReportData(result);
        }

        private bool AnalizeGetReportData(bool getReportResult)
        {
            // Check the results: Ignore if the result is false.
            if (getReportResult)
            {
                if (nativeInputBuffer.Read<byte>(0) == IN_REPORT_ID)
                {
                    byte length = nativeInputBuffer.Read<byte>(1);
                    // Reports with zero length carry no data and are dropped without calling
                    // OnReceived.
                    if (length > 0)
                    {
                        byte targetDevice = nativeInputBuffer.Read<byte>(2);
                        CallBackMessageLog.OutputLogExcute($"Recieved {length} bytes data from {(Enum.IsDefined(typeof(TARGET_DEVICE), targetDevice) ? (object)(TARGET_DEVICE)targetDevice : targetDevice)} target device.");
                        // The copy is clamped to the report size: with a 62-byte input report, a
                        // length of 200 still copies only bytes 3 to 61, which is 59 bytes.
                        var packetEnd = Math.Min(HID_REPORT_MIN_SIZE + length, (int)caps.Caps.InputReportByteLength);
                        for (int i = HID_REPORT_MIN_SIZE; i < packetEnd; i++)
                        {
                            var b = nativeInputBuffer.Read<byte>((ulong)i);
                            queue.Enqueue(b);
                        }
                        OnReceived();
                    }
                }
            }
            else
            {
                int err = Marshal.GetLastWin32Error();
                CallBackMessageLog.OutputLogExcute($"ReceiveThread() win32 error:0x{err:X} ({new Win32Exception(err).Message})");
                // Only the not-connected error raises Disconnected; other failures are logged and
                // polling continues.
                if (err == Win32API.ERR_DEVICE_NOT_CONNECTED)
                {
                    Disconnected?.Invoke(this, new Win32Exception(err));
                }
            }
            return getReportResult;
        }

        protected override bool IsSupportedDevice(string id, HidCaps caps)
        {
            return IsSupportedDeviceImpl(id, caps);
        }

        /// <summary>
        /// Static so that GetPortNames can filter before any instance exists; IsSupportedDevice
        /// delegates here.
        /// </summary>
        private static bool IsSupportedDeviceImpl(string id, HidCaps caps)
        {
            if (caps is not null)
            {
                if (caps.Caps.UsagePage == USAGE_PAGE)
                {
                    if (caps.Caps.InputReportByteLength == REPORT_LENGTH)
                    {
                        if (caps.Caps.OutputReportByteLength == REPORT_LENGTH)
                        {
                            // Both report IDs must appear among the value capabilities, in
                            // addition to the usage page and report sizes.
                            if (caps.InputValueCaps.Any(x => x.ReportID == IN_REPORT_ID) &&
                                caps.OutputValueCaps.Any(x => x.ReportID == OUT_REPORT_ID)
                                )
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
