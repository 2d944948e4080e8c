// Stand-in for the HID devices of the earbuds' dongle (RACE and HCI interfaces): opens by port
// name, hands each written packet to the device and delivers its replies as input reports from
// the device's own receive thread.
using EarbudsFwUpdate;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EarbudsDevice
{
    internal class StandInHidDevice : HidDeviceBase
    {
        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int RECEIVE_POLL_MS = 5;

        private readonly string devicePortName;
        private readonly int reportPayloadSize;
        private readonly Action<StandInHidDevice, byte[]> received;
        private readonly BlockingCollection<byte[]> reports = new BlockingCollection<byte[]>();

        /// <param name="devicePortName">Port the device answers on.</param>
        /// <param name="reportPayloadSize">Payload bytes in one input report.</param>
        /// <param name="received">Takes the bytes of each written packet.</param>
        public StandInHidDevice(string devicePortName, int reportPayloadSize, Action<StandInHidDevice, byte[]> received)
        {
            this.devicePortName = devicePortName;
            this.reportPayloadSize = reportPayloadSize;
            this.received = received;
        }

        public override void Open()
        {
            if (IsOpen)
            {
                throw new InvalidOperationException();
            }
            if (!string.Equals(portName, devicePortName, StringComparison.OrdinalIgnoreCase))
            {
                throw new Win32Exception(ERROR_FILE_NOT_FOUND);
            }
            handle = new SafeFileHandle(new IntPtr(1), false);
            cancelEvent = new ManualResetEvent(false);
            receiveTask = Task.Run(ReceiveThread);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            received(this, buffer.Skip(offset).Take(count).ToArray());
        }

        /// <summary>
        /// Queues a reply; it goes out in input reports of the device's report size.
        /// </summary>
        public void Reply(byte[] data)
        {
            foreach (var report in data.Chunk(reportPayloadSize))
            {
                reports.Add(report);
            }
        }

        protected override void ReceiveThread()
        {
            while (!cancelEvent.WaitOne(0))
            {
                if (reports.TryTake(out var report, RECEIVE_POLL_MS))
                {
                    foreach (var b in report)
                    {
                        queue.Enqueue(b);
                    }
                    OnReceived();
                }
            }
        }

        protected override bool IsSupportedDevice(string id, HidCaps caps)
        {
            return true;
        }
    }
}
