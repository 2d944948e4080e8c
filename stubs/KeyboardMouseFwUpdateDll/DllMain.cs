// Stand-in for the keyboard/mouse firmware update library: sends an update package to the HID
// device of the chosen type in 64-byte output reports and reports the progress through a callback.
using HidSharp;
using System;
using System.IO;
using System.Linq;

namespace KeyboardMouseFwUpdateDll
{
    /// <summary>The device that is flashed.</summary>
    public enum HDXDeviceTypes
    {
        Mouse,
        Dongle,
        Keyboard,
    }

    /// <summary>What a progress callback reports.</summary>
    public enum CallbackParam
    {
        Progress,
        CompleteConfirm,
        UpdateError,
    }

    public class ProgressArgs
    {
        public CallbackParam Msg { get; set; }
        public int ErrorCode { get; set; }
        public int Progress { get; set; }
    }

    public class DllMainArgs
    {
        public string FileName { get; set; }
        public Action<ProgressArgs> Progress { get; set; }
        public HDXDeviceTypes TargetDevice { get; set; }
    }

    public class DllMain
    {
        public const int ERROR_NONE = 0;
        public const int ERROR_FILE = 1;
        public const int ERROR_DEVICE_NOT_FOUND = 2;
        public const int ERROR_TRANSFER = 3;

        private const int REPORT_SIZE = 64;

        /// <summary>Product IDs of each device type, the running firmware and its boot loader.</summary>
        private static readonly int[][] ProductIds =
        {
            new[] { 0x0FAE, 0x0FB1 },   // Mouse
            new[] { 0x0FAF, 0x0FB2 },   // Dongle
            new[] { 0x0FB0, 0x0FB3 },   // Keyboard
        };

        /// <summary>
        /// Flashes the package; returns 0 on success, otherwise an ERROR_ code (also sent as UpdateError).
        /// </summary>
        public int FwUpdate(DllMainArgs args)
        {
            byte[] package;
            try
            {
                package = File.ReadAllBytes(args.FileName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return Fail(args, ERROR_FILE, 0, e.Message);
            }
            if (package.Length == 0)
            {
                return Fail(args, ERROR_FILE, 0, "empty package");
            }

            var device = DeviceList.Local.GetHidDevices()
                .FirstOrDefault(d => ProductIds[(int)args.TargetDevice].Contains(d.ProductID) && d.GetMaxOutputReportLength() >= REPORT_SIZE);
            if (device == null)
            {
                return Fail(args, ERROR_DEVICE_NOT_FOUND, 0, "device not found");
            }

            int progress = 0;
            try
            {
                using (HidStream stream = device.Open())
                {
                    var report = new byte[device.GetMaxOutputReportLength()];
                    int payload = report.Length - 1;
                    for (int offset = 0; offset < package.Length; offset += payload)
                    {
                        Array.Clear(report, 0, report.Length);
                        Buffer.BlockCopy(package, offset, report, 1, Math.Min(payload, package.Length - offset));
                        stream.Write(report);
                        progress = (int)((long)Math.Min(offset + payload, package.Length) * 100 / package.Length);
                        args.Progress?.Invoke(new ProgressArgs { Msg = CallbackParam.Progress, Progress = progress });
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is TimeoutException || e is UnauthorizedAccessException)
            {
                return Fail(args, ERROR_TRANSFER, progress, e.Message);
            }

            FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute($"{args.TargetDevice}: {package.Length} bytes sent");
            args.Progress?.Invoke(new ProgressArgs { Msg = CallbackParam.CompleteConfirm, Progress = 100 });
            return ERROR_NONE;
        }

        private static int Fail(DllMainArgs args, int error, int progress, string message)
        {
            FwUpdateSharedLib.CallBackMessageLog.OutputLogExcute($"{args.TargetDevice}: {message}");
            args.Progress?.Invoke(new ProgressArgs { Msg = CallbackParam.UpdateError, ErrorCode = error, Progress = progress });
            return error;
        }
    }
}
