// Stand-in for the headset chip vendor's SDK: the device (headset and dongle) the SDK updates.
using AirohaDeviceControl;
using System.Collections.Generic;

namespace FirmwareUpdateLib
{
    /// <summary>
    /// One chip (or agent/partner chip pair) addressed by a target number.
    /// </summary>
    public class FotaChip
    {
        /// <summary>
        /// Version the chip reports.
        /// </summary>
        public string Version;

        /// <summary>
        /// Firmware running on the (agent) chip.
        /// </summary>
        public byte[] Firmware;

        /// <summary>
        /// Firmware running on the partner chip.
        /// </summary>
        public byte[] PartnerFirmware;

        internal string pendingVersion;
        internal byte[] pendingFirmware;
        internal byte[] pendingPartnerFirmware;
    }

    /// <summary>
    /// A headset with its dongle: one product category and a chip per target number.
    /// </summary>
    public class FotaDevice
    {
        public ushort VID;
        public ushort PID;
        public AirohaProductCategory ProductCategory;
        public readonly Dictionary<byte, FotaChip> Chips = new Dictionary<byte, FotaChip>();

        /// <summary>
        /// Time the device takes for each twentieth of an image.
        /// </summary>
        public int TransferStepMilliseconds = 0;

        internal const int TRANSFER_STEPS = 20;
    }
}
