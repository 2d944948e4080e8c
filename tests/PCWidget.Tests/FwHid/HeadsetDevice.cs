using AirohaDeviceControl;
using AirohaSAPI;
using AirohaSAPI.Structures;
using FirmwareUpdateLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace PCWidget.Tests.FwHid
{
    /// <summary>
    /// A stand-in headset with dongle plugged in for one test, and the package that updates it.
    /// </summary>
    internal sealed class HeadsetDevice : IDisposable
    {
        /// <summary>
        /// The package version as 003 passes it (1.1.0).
        /// </summary>
        public const string Version = "01.01.00";
        public readonly FotaDevice Device;
        public readonly string Dir = Directory.CreateTempSubdirectory("fwhid").FullName;
        public static readonly byte[] DongleFw = { 0xD0, 0xD1, 0xD2, 0xD3, 0xD4, 0xD5, 0xD6, 0xD7, 0xD8, 0xD9, 0xDA, 0xDB, 0xDC, 0xDD, 0xDE, 0xDF, 0xE0, 0xE1, 0xE2, 0xE3, 0xE4 };
        public static readonly byte[] HeadsetFw = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F, 0x20, 0x21, 0x22, 0x23, 0x24, 0x25 };
        public static readonly byte[] PartnerFw = { 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5A, 0x5B, 0x5C, 0x5D, 0x5E, 0x5F, 0x60, 0x61, 0x62, 0x63 };

        public HeadsetDevice(ushort vid, ushort pid, byte headsetTarget, string headsetVersion = "1.0.0")
        {
            Device = new FotaDevice { VID = vid, PID = pid, ProductCategory = AirohaProductCategory.AB1565_ULL_DONGLE };
            Device.Chips[0] = new FotaChip { Version = "1.0.0" };
            Device.Chips[headsetTarget] = new FotaChip { Version = headsetVersion };
            DeviceList.Attach(Device);
        }

        /// <summary>
        /// Package with the dongle image and one headset image, or two for a dual-chip headset
        /// (partner first, as its entry order may be), encrypted as 003 has the libraries read it.
        /// </summary>
        public string Package(bool dualChip = false)
        {
            var package = new PackageFile()
                .Add("AB1565_dgl", false, PackageFile.Revision(1, 1, 0), FotaBinHeader.Build("DONGLE", "1.1.0", "AB1565", AirohaFotaPackageType.DONGLE, DongleFw));
            if (dualChip)
            {
                package.Add("AB1571_dual", true, PackageFile.Revision(1, 1, 0), FotaBinHeader.Build("HEADSET_PARTNER", "1.1.0", "AB1571", AirohaFotaPackageType.HEADSET, PartnerFw));
            }
            package.Add("AB1577am_du", true, PackageFile.Revision(1, 1, 0), FotaBinHeader.Build("HEADSET", "1.1.0", "AB1577", AirohaFotaPackageType.HEADSET, HeadsetFw));
            return PackageFile.WriteZip(Dir, PackageFile.Encrypt(package.Plain(), PackageFile.Key, Version));
        }

        public string DamagedPackage()
        {
            byte[] plain = new PackageFile().Add("AB1565_dgl", false, 0, DongleFw).Plain();
            plain[0] ^= 0xFF;
            return PackageFile.WriteZip(Dir, PackageFile.Encrypt(plain, PackageFile.Key, Version));
        }

        /// <summary>
        /// Collects reports until the final one (AllUpdDone, Error or Canceled).
        /// </summary>
        public static List<T> WaitForEnd<T>(BlockingCollection<T> reports, Func<T, bool> isEnd)
        {
            var list = new List<T>();
            while (reports.TryTake(out T report, TimeSpan.FromSeconds(60)))
            {
                list.Add(report);
                if (isEnd(report))
                {
                    return list;
                }
            }
            throw new TimeoutException("no final report");
        }

        public void Dispose()
        {
            DeviceList.Detach(Device);
            Directory.Delete(Dir, true);
        }
    }
}
