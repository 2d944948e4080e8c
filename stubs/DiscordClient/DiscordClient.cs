// Stand-in for the voice chat client (a host program) that takes the audio devices an application
// certifies for it. It keeps the set it was last handed, as the client does, and tells waiters
// when that set changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DiscordClient
{
    /// <summary>
    /// One certified audio device: its kind ("audioinput" or "audiooutput"), the Windows endpoint
    /// ID, and the vendor and model names and links (any of which may be null).
    /// </summary>
    public class CertifiedDevice
    {
        public string Type { get; }
        public string Id { get; }
        public string VendorName { get; }
        public string VendorUrl { get; }
        public string ModelName { get; }
        public string ModelUrl { get; }

        public CertifiedDevice(string type, string id, string vendorName, string vendorUrl, string modelName, string modelUrl)
        {
            Type = type;
            Id = id;
            VendorName = vendorName;
            VendorUrl = vendorUrl;
            ModelName = modelName;
            ModelUrl = modelUrl;
        }
    }

    /// <summary>
    /// The client side of the device certification: each call replaces the whole set.
    /// </summary>
    public class ClientConnection
    {
        private readonly object sync = new object();
        private List<CertifiedDevice> devices = new List<CertifiedDevice>();

        /// <summary>
        /// Signalled after every accepted set.
        /// </summary>
        public AutoResetEvent DevicesChanged { get; } = new AutoResetEvent(false);

        public IReadOnlyList<CertifiedDevice> CertifiedDevices
        {
            get
            {
                lock (sync)
                {
                    return devices.ToList();
                }
            }
        }

        /// <summary>
        /// Devices without a kind or ID are refused, as the client refuses them.
        /// </summary>
        public void SetCertifiedDevices(IEnumerable<CertifiedDevice> certifiedDevices)
        {
            var list = certifiedDevices.ToList();
            if (list.Any(x => string.IsNullOrEmpty(x.Type) || string.IsNullOrEmpty(x.Id)))
            {
                throw new ArgumentException("Every certified device needs a type and an id.", nameof(certifiedDevices));
            }
            lock (sync)
            {
                devices = list;
            }
            DevicesChanged.Set();
        }
    }
}
