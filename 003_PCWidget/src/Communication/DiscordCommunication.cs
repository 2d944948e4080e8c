using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DiscordClient;
using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// Holds the headset's audio devices for the voice chat client and hands them on as its
    /// certified devices once the network is up.
    /// </summary>
    public class DiscordCommunication
    {
        public const string DeviceTypeInput = "audioinput";
        public const string DeviceTypeOutput = "audiooutput";

        public static DiscordCommunication Current { get; } = new DiscordCommunication(new ClientConnection(), App.IsNetworkConnected());

        /// <summary>
        /// Set while the network is up; devices are handed on only then.
        /// </summary>
        public ManualResetEvent networkResetEvent;

        /// <summary>
        /// Reset while a writer changes the device stack; the stack is handed on only when it is
        /// set again.
        /// </summary>
        public ManualResetEvent stackChanging = new ManualResetEvent(true);

        private readonly ClientConnection client;
        private readonly List<CertifiedDevice> stack = new List<CertifiedDevice>();

        internal DiscordCommunication(ClientConnection client, bool networkConnected)
        {
            this.client = client;
            networkResetEvent = new ManualResetEvent(networkConnected);
        }

        /// <summary>
        /// Stacks one device, replacing an earlier one with the same ID, and hands the stack on
        /// once the writer is done and the network is up.
        /// </summary>
        public void AddStackDevice(string type, string id, string vendorName, string vendorUrl, string modelName, string modelUrl)
        {
            lock (stack)
            {
                stack.RemoveAll(x => x.Id == id);
                stack.Add(new CertifiedDevice(type, id, vendorName, vendorUrl, modelName, modelUrl));
            }
            Task.Run(HandOnStack);
        }

        private void HandOnStack()
        {
            networkResetEvent.WaitOne();
            stackChanging.WaitOne();
            List<CertifiedDevice> devices;
            lock (stack)
            {
                devices = stack.ToList();
            }
            try
            {
                client.SetCertifiedDevices(devices);
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
        }
    }
}
