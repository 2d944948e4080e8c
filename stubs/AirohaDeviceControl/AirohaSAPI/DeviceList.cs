// Stand-in for the headset chip vendor's SDK: the devices the SDK can reach.
using FirmwareUpdateLib;
using System.Collections.Generic;
using System.Linq;

namespace AirohaSAPI
{
    /// <summary>
    /// Devices plugged in, found by VID/PID when the SDK is initialized.
    /// </summary>
    public static class DeviceList
    {
        private static readonly List<FotaDevice> devices = new List<FotaDevice>();

        public static void Attach(FotaDevice device)
        {
            lock (devices)
            {
                devices.Add(device);
            }
        }

        public static void Detach(FotaDevice device)
        {
            lock (devices)
            {
                devices.Remove(device);
            }
        }

        internal static FotaDevice Find(ushort vid, ushort pid)
        {
            lock (devices)
            {
                return devices.LastOrDefault(d => d.VID == vid && d.PID == pid);
            }
        }
    }
}
