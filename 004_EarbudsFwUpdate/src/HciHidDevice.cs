/*
 * Talks to the headset's HID interface through 64-byte reports with report ID 2. Write slices
 * outgoing bytes into reports laid out as report ID, payload length, payload and zero padding.
 * ReceiveThread loops on overlapped reads until cancelEvent is set or a read fails. It unpacks the
 * payload of each report with ID 2 into queue and then calls OnReceived. IsSupportedDevice limits
 * which HID devices the base class accepts.
 */
using FwUpdateSharedLib;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace EarbudsFwUpdate
{
    internal class HciHidDevice : HidDeviceBase
    {
        #region 定数
        /// <summary>
        /// Checked by IsSupportedDevice: the usage page, 64-byte input and output reports, and
        /// report ID 2 in both directions.
        /// </summary>
        private static readonly UInt16 USAGE_PAGE = 0xFF04;
        private static readonly UInt16 REPORT_LENGTH = 64;
        private static readonly Byte REPORT_ID = 0x02;
        #endregion

        #region publicメソッド
        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);

            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            if (buffer.Length - offset < count)
                throw new ArgumentException();

            while (count > 0)
            {
                // Two bytes of each report hold the ID and the length, so a 64-byte report carries
                // at most 62 payload bytes. Example: 130 bytes go out as 62, 62 and 6.
                int size = Math.Min(count, caps.Caps.OutputReportByteLength - 2);

                nativeOutputBuffer.Write<byte>(0UL, REPORT_ID);
                nativeOutputBuffer.Write<byte>(1UL, (Byte)size);
                nativeOutputBuffer.WriteArray<byte>(2UL, buffer, offset, size);
                // The native buffer is reused, so clearing the tail keeps bytes from a longer
                // earlier report from being sent again.
                nativeOutputBuffer.ZeroMemory(2 + size, caps.Caps.OutputReportByteLength - 2 - size);

                WriteFile();

                offset += size;
                count -= size;
            }
        }
        #endregion

        #region protectedメソッド
        protected override void ReceiveThread()
        {
            // WaitOne(0) polls without blocking. The loop also ends when ReadFile returns false,
            // including after a cancel.
            while (!cancelEvent.WaitOne(0))
            {
                if (!ReadFile())
                    break;

                // Reports with any other ID are skipped without calling OnReceived.
                if (nativeInputBuffer.Read<byte>(0UL) == REPORT_ID)
                {
                    // Byte 1 is the payload length, and adding 2 gives the end index, clamped to
                    // the report size. Example: a length of 70 gives min(72, 64) = 64, so indexes
                    // 2-63 (62 bytes) are queued.
                    var receiveLength = Math.Min(2UL + nativeInputBuffer.Read<byte>(1UL), (UInt64)caps.Caps.InputReportByteLength);

                    for (UInt64 i = 2UL; i < receiveLength; i++)
                    {
                        byte value = nativeInputBuffer.Read<byte>(i);
                        queue.Enqueue(value);
                    }

                    OnReceived();
                }
            }
        }

        /// <summary>
        /// データを受信するメソッドです
        /// </summary>
        /// <returns>データを受信できたかどうか</returns>
        private bool ReadFile()
        {
            uint bytesRead = 0;
            using (var evt = new AutoResetEvent(false))
            {
                var overlapped = new NativeOverlapped()
                {
                    EventHandle = evt.SafeWaitHandle.DangerousGetHandle()
                };

                // Starts an overlapped read of one input report; on ERROR_IO_PENDING, evt signals
                // when the read completes.
                var result = Win32API.ReadFile(handle, nativeInputBuffer, (uint)caps.Caps.InputReportByteLength, ref bytesRead, ref overlapped);

                if (!result && Marshal.GetLastWin32Error() == Win32API.ERROR_IO_PENDING)
                {
                    // Index 0 means the read finished; index 1 means cancelEvent was signalled.
                    var waitResult = WaitHandle.WaitAny(new WaitHandle[] { evt, cancelEvent });

                    if (waitResult == 0)
                    {
                        // Fetches the byte count and the read's final success value.
                        result = Win32API.GetOverlappedResult(handle, ref overlapped, ref bytesRead, true);
                    }
                    else
                    {
                        // result stays false on this path, so ReceiveThread leaves its loop.
                        Win32API.CancelIo(handle);
                        // Waits until the cancelled read has finished with the OVERLAPPED and event.
                        Win32API.GetOverlappedResult(handle, ref overlapped, ref bytesRead, true);
                    }
                }

                // True for a read that completed at once; false for any error other than
                // ERROR_IO_PENDING.
                return result;
            }
        }

        /// <summary>
        /// サポートしている機器かをチェックします
        /// </summary>
        /// <param name="deviceID">チェックするデバイスID</param>
        /// <param name="caps">チェックするデバイスの性能</param>
        /// <returns>サポートしている機器かどうか</returns>
        protected override bool IsSupportedDevice(string deviceID, HidDeviceBase.HidCaps caps)
        {
            if (caps == null)
                return false;

            // USAGE_PAGE,REPORT_LENGTHのチェック
            if (caps.Caps.UsagePage != USAGE_PAGE
                || caps.Caps.InputReportByteLength != REPORT_LENGTH
                || caps.Caps.OutputReportByteLength != REPORT_LENGTH)
            {
                return false;
            }

            // ReportID = 2のInput/Outputレポートの存在チェック
            if (!caps.InputValueCaps.Any(x => x.ReportID == REPORT_ID)
                || !caps.OutputValueCaps.Any(x => x.ReportID == REPORT_ID))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
