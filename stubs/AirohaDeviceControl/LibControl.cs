// Stand-in for the headset chip vendor's SDK: the control API (LibControl) over a simulated
// device from AirohaSAPI.DeviceList. Callbacks arrive from worker threads, as from the SDK.
using AirohaSAPI;
using AirohaSAPI.Structures;
using FirmwareUpdateLib;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace AirohaDeviceControl
{
    public static class LibControl
    {
        public delegate void SDK_ResultCallback(int statusCode, int msgID, string msg);
        public delegate void SDK_ApiResultCallback(Result result);
        public delegate void SDK_LogCallback(string tag, string msg);

        public struct Result
        {
            public int msgID;
            public int statusCode;
            public int extra1;
            public int extra2;
            public char[] extra3;
        }

        public struct FotaPackageInformation
        {
            public byte[] fw_name;
            public byte[] version;
            public byte[] ic_name;
        }

        private static readonly object sync = new object();
        private static SDK_ResultCallback resultCallback;
        private static SDK_ApiResultCallback apiResultCallback;
        private static SDK_LogCallback logCallback;

        private static FotaDevice device;
        private static byte target;
        private static string agentFilePath = string.Empty;
        private static string partnerFilePath = string.Empty;
        private static Thread transferThread;
        private static volatile bool stopTransfer;

        public static void registerSetLogEnqueueCallback(SDK_LogCallback callback)
        {
            logCallback = callback;
        }

        public static void registerUpdateApiResultCallback(SDK_ApiResultCallback callback)
        {
            apiResultCallback = callback;
        }

        public static void registerUpdateResultCallback(SDK_ResultCallback callback)
        {
            resultCallback = callback;
        }

        /// <summary>
        /// Connects to the device with this VID/PID. 1 on success; the chip settings then arrive
        /// through the API result callback.
        /// </summary>
        public static int initializeAirohaSDK(ushort vid, ushort pid)
        {
            FotaDevice found = DeviceList.Find(vid, pid);
            Log("initializeAirohaSDK", $"{vid:X4}/{pid:X4} {(found != null ? "found" : "not found")}");
            if (found == null)
            {
                return 0;
            }
            lock (sync)
            {
                device = found;
            }
            Task.Run(() => PostApiResult(MessageID.CHIP_SETTING, StatusCode.STATUS_SUCCESS, found.ProductCategory.ToString()));
            return 1;
        }

        public static void closeAirohaSDK()
        {
            StopTransferThread();
            lock (sync)
            {
                device = null;
            }
            Log("closeAirohaSDK", "closed");
        }

        public static void setTargetDevice(byte targetDevice)
        {
            target = targetDevice;
        }

        /// <summary>
        /// Reports the target's version through the result callback.
        /// </summary>
        public static void requestDFUInfo()
        {
            FotaChip chip = CurrentChip();
            byte t = target;
            Task.Run(() =>
            {
                if (chip == null)
                {
                    PostResult(StatusCode.STATUS_FAIL, MessageID.GET_LOCAL_DFU_INFO, $"no target {t}");
                }
                else
                {
                    PostInfo(t, chip.Version);
                }
            });
        }

        public static void setDfuMode(int mode)
        {
            Log("setDfuMode", $"{mode}");
        }

        public static void setBatteryLevel(int level)
        {
            Log("setBatteryLevel", $"{level}");
        }

        public static int getProductCategory()
        {
            lock (sync)
            {
                return (int)(device?.ProductCategory ?? AirohaProductCategory.UNKNOWN);
            }
        }

        /// <summary>
        /// Reads the header of an image file. UNKNOWN when the file is missing or no image.
        /// </summary>
        public static int getDfuBinPackageInfo(string filePath, out FotaPackageInformation info)
        {
            info = new FotaPackageInformation
            {
                fw_name = new byte[FotaBinHeader.FW_NAME_SIZE],
                version = new byte[FotaBinHeader.VERSION_SIZE],
                ic_name = new byte[FotaBinHeader.IC_NAME_SIZE],
            };
            FotaBinHeader header = ReadHeader(filePath, out _);
            if (header == null)
            {
                return (int)AirohaFotaPackageType.UNKNOWN;
            }
            header.FwName.CopyTo(info.fw_name, 0);
            header.Version.CopyTo(info.version, 0);
            header.IcName.CopyTo(info.ic_name, 0);
            return (int)header.PackageType;
        }

        public static void setDfuAgentFilepath(string filePath)
        {
            agentFilePath = filePath ?? string.Empty;
        }

        public static void setDfuPartnerFilepath(string filePath)
        {
            partnerFilePath = filePath ?? string.Empty;
        }

        /// <summary>
        /// Sends the agent (and partner) image to the target. Progress arrives as PROGRESS
        /// notifications, then REBOOT once the device holds the whole image.
        /// </summary>
        public static void startDataTransfer()
        {
            FotaChip chip = CurrentChip();
            FotaDevice dev;
            lock (sync)
            {
                dev = device;
            }
            string agent = agentFilePath;
            string partner = partnerFilePath;
            stopTransfer = false;
            var thread = new Thread(() => Transfer(dev, chip, agent, partner)) { IsBackground = true };
            lock (sync)
            {
                transferThread = thread;
            }
            thread.Start();
        }

        /// <summary>
        /// Stops a running transfer; the cancel is reported at once.
        /// </summary>
        public static void StopDataTransfer()
        {
            StopTransferThread();
            PostResult(StatusCode.STATUS_CANCEL, MessageID.DFU_USER_CANCEL, "stopped by user");
        }

        /// <summary>
        /// Reboots the target into the image it took; DFU_SUCCESS and the new version follow.
        /// </summary>
        public static void applyNewFirmware(uint battery)
        {
            FotaChip chip = CurrentChip();
            byte t = target;
            Task.Run(() =>
            {
                if (chip == null || chip.pendingFirmware == null)
                {
                    PostResult(StatusCode.STATUS_FAIL, MessageID.UNKNOWN, "no image to apply");
                    return;
                }
                chip.Firmware = chip.pendingFirmware;
                chip.PartnerFirmware = chip.pendingPartnerFirmware;
                chip.Version = chip.pendingVersion;
                chip.pendingFirmware = null;
                chip.pendingPartnerFirmware = null;
                Log("applyNewFirmware", $"target {t} runs {chip.Version} (battery {battery})");
                PostResult(StatusCode.STATUS_DFU_SUCCESS, MessageID.UNKNOWN, chip.Version);
                PostInfo(t, chip.Version);
            });
        }

        private static void Transfer(FotaDevice dev, FotaChip chip, string agent, string partner)
        {
            if (chip == null)
            {
                PostResult(StatusCode.STATUS_FAIL, MessageID.UNKNOWN, "no target");
                return;
            }
            FotaBinHeader agentHeader = ReadHeader(agent, out byte[] agentBin);
            FotaBinHeader partnerHeader = null;
            byte[] partnerBin = null;
            if (string.IsNullOrEmpty(partner) == false)
            {
                partnerHeader = ReadHeader(partner, out partnerBin);
            }
            if (agentHeader == null || (string.IsNullOrEmpty(partner) == false && partnerHeader == null))
            {
                PostResult(StatusCode.STATUS_FAIL, MessageID.UNKNOWN, "invalid image");
                return;
            }

            byte[] agentFw = agentBin[FotaBinHeader.SIZE..];
            byte[] partnerFw = partnerBin?[FotaBinHeader.SIZE..];
            int total = agentFw.Length + (partnerFw?.Length ?? 0);
            int step = Math.Max(1, (total + FotaDevice.TRANSFER_STEPS - 1) / FotaDevice.TRANSFER_STEPS);
            byte[] received = new byte[total];
            int done = 0;
            PostResult(StatusCode.STATUS_NOTIFY, MessageID.PROGRESS, "0");
            while (done < total)
            {
                if (stopTransfer)
                {
                    return;
                }
                Thread.Sleep(dev.TransferStepMilliseconds);
                int n = Math.Min(step, total - done);
                for (int i = 0; i < n; i++)
                {
                    received[done + i] = done + i < agentFw.Length ? agentFw[done + i] : partnerFw[done + i - agentFw.Length];
                }
                done += n;
                PostResult(StatusCode.STATUS_NOTIFY, MessageID.PROGRESS, $"{done * 100L / total}");
            }
            if (stopTransfer)
            {
                return;
            }
            chip.pendingFirmware = received[..agentFw.Length];
            chip.pendingPartnerFirmware = partnerFw == null ? null : received[agentFw.Length..];
            chip.pendingVersion = agentHeader.VersionText;
            PostResult(StatusCode.STATUS_REBOOT, MessageID.UNKNOWN, "image received");
        }

        private static void StopTransferThread()
        {
            Thread thread;
            lock (sync)
            {
                thread = transferThread;
                transferThread = null;
            }
            stopTransfer = true;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        private static FotaChip CurrentChip()
        {
            lock (sync)
            {
                if (device != null && device.Chips.TryGetValue(target, out FotaChip chip))
                {
                    return chip;
                }
                return null;
            }
        }

        private static FotaBinHeader ReadHeader(string filePath, out byte[] bin)
        {
            bin = null;
            try
            {
                bin = File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                Log("getDfuBinPackageInfo", ex.Message);
                return null;
            }
            return FotaBinHeader.Parse(bin);
        }

        private static void PostInfo(byte t, string version)
        {
            // Older SDK versions report the agent's DFU info, newer ones the headset or dongle
            // info; both are sent.
            PostResult(StatusCode.STATUS_SUCCESS, MessageID.GET_LOCAL_DFU_INFO, version);
            PostResult(StatusCode.STATUS_SUCCESS, t == (byte)TargetDevice.DEVICE_DONGLE ? MessageID.GET_DONGLE_INFO : MessageID.GET_HS_INFO, version);
        }

        private static void PostResult(StatusCode status, MessageID id, string msg)
        {
            Log("result", $"{status} {id} {msg}");
            resultCallback?.Invoke((int)status, (int)id, msg);
        }

        private static void PostApiResult(MessageID id, StatusCode status, string extra)
        {
            apiResultCallback?.Invoke(new Result
            {
                msgID = (int)id,
                statusCode = (int)status,
                extra3 = extra.ToCharArray(),
            });
        }

        private static void Log(string tag, string msg)
        {
            logCallback?.Invoke(tag, msg);
        }
    }
}
