// Stand-in for the headset chip vendor's SDK: the header of a FOTA image file as this stand-in
// reads it.
using AirohaDeviceControl;
using System;
using System.Text;

namespace AirohaSAPI.Structures
{
    /// <summary>
    /// "FOTA" magic, fw_name[64], version[28], ic_name[64], package type (int32 LE), then the
    /// firmware itself.
    /// </summary>
    public class FotaBinHeader
    {
        public const int FW_NAME_SIZE = 64;
        public const int VERSION_SIZE = 28;
        public const int IC_NAME_SIZE = 64;
        private const int POS_FW_NAME = 4;
        private const int POS_VERSION = POS_FW_NAME + FW_NAME_SIZE;
        private const int POS_IC_NAME = POS_VERSION + VERSION_SIZE;
        private const int POS_TYPE = POS_IC_NAME + IC_NAME_SIZE;
        public const int SIZE = POS_TYPE + 4;
        private static readonly byte[] MAGIC = Encoding.ASCII.GetBytes("FOTA");

        public byte[] FwName = new byte[FW_NAME_SIZE];
        public byte[] Version = new byte[VERSION_SIZE];
        public byte[] IcName = new byte[IC_NAME_SIZE];
        public AirohaFotaPackageType PackageType = AirohaFotaPackageType.UNKNOWN;

        /// <summary>
        /// Reads the header of an image file; null when it is none.
        /// </summary>
        public static FotaBinHeader Parse(byte[] bin)
        {
            if (bin == null || bin.Length < SIZE || bin.AsSpan(0, MAGIC.Length).SequenceEqual(MAGIC) == false)
            {
                return null;
            }
            var type = (AirohaFotaPackageType)BitConverter.ToInt32(bin, POS_TYPE);
            if (Enum.IsDefined(type) == false || type == AirohaFotaPackageType.UNKNOWN)
            {
                return null;
            }
            var header = new FotaBinHeader { PackageType = type };
            Array.Copy(bin, POS_FW_NAME, header.FwName, 0, FW_NAME_SIZE);
            Array.Copy(bin, POS_VERSION, header.Version, 0, VERSION_SIZE);
            Array.Copy(bin, POS_IC_NAME, header.IcName, 0, IC_NAME_SIZE);
            return header;
        }

        /// <summary>
        /// Builds an image file: this header followed by firmware.
        /// </summary>
        public static byte[] Build(string fwName, string version, string icName, AirohaFotaPackageType type, byte[] firmware)
        {
            byte[] bin = new byte[SIZE + firmware.Length];
            MAGIC.CopyTo(bin, 0);
            Encoding.UTF8.GetBytes(fwName).CopyTo(bin, POS_FW_NAME);
            Encoding.UTF8.GetBytes(version).CopyTo(bin, POS_VERSION);
            Encoding.UTF8.GetBytes(icName).CopyTo(bin, POS_IC_NAME);
            BitConverter.GetBytes((int)type).CopyTo(bin, POS_TYPE);
            firmware.CopyTo(bin, SIZE);
            return bin;
        }

        public string VersionText => Text(Version);

        private static string Text(byte[] field)
        {
            int n = Array.IndexOf(field, (byte)0);
            return Encoding.UTF8.GetString(field, 0, n < 0 ? field.Length : n);
        }
    }
}
