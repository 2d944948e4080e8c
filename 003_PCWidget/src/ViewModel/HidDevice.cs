using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PCWidget.ViewModel
{
	/// <summary>
	/// A HID top-level collection used like a serial port: written bytes are cut into output
	/// reports, the data of input reports is queued and read byte by byte. Each report starts
	/// with its report ID, followed by the data length when IsIncludedDataLengthInReportHeader is
	/// set.
	/// </summary>
	internal class HidDevice : IDisposable
	{
		public event EventHandler DataReceived;

		/// <summary>
		/// PnP instance ID of the HID collection (HID\VID_...&amp;PID_...\...).
		/// </summary>
		public string PortName { get; set; }
		public int WriteTimeout { get; set; } = -1;
		public ushort UsagePage { get; set; }
		public bool InEnable { get; set; }
		public bool OutEnable { get; set; }
		public ushort InReportLength { get; set; }
		public ushort OutReportLength { get; set; }
		public byte InReportID { get; set; }
		public byte OutReportID { get; set; }
		public bool IsIncludedDataLengthInReportHeader { get; set; }

		/// <summary>
		/// Pause in milliseconds between two output reports.
		/// </summary>
		public int SendInterval { get; set; }

		/// <summary>
		/// Report ID, and the length byte when there is one.
		/// </summary>
		public int HeaderSize => IsIncludedDataLengthInReportHeader ? 2 : 1;

		public bool IsOpen => stream != null;

		public int BytesToRead
		{
			get
			{
				lock (received)
				{
					return received.Count;
				}
			}
		}

		private HidSharp.HidStream stream;
		private Thread readThread;
		private readonly Queue<byte> received = new Queue<byte>();
		private readonly object writeLock = new object();

		public void Open()
		{
			if (stream != null)
			{
				throw new InvalidOperationException();
			}

			var device = FindDevice(HidSharp.DeviceList.Local.GetHidDevices(), PortName, UsagePage);
			if (device == null)
			{
				throw new System.IO.IOException($"HID device not found: {PortName}");
			}

			stream = device.Open();
			stream.ReadTimeout = Timeout.Infinite;
			stream.WriteTimeout = WriteTimeout < 0 ? Timeout.Infinite : WriteTimeout;

			if (InEnable)
			{
				readThread = new Thread(ReadLoop) { IsBackground = true, Name = "HidDevice " + PortName };
				readThread.Start(stream);
			}
		}

		/// <summary>
		/// The collection whose device path holds the instance ID (backslashes as '#'); among
		/// several, the one with the usage page.
		/// </summary>
		internal static HidSharp.HidDevice FindDevice(IEnumerable<HidSharp.HidDevice> devices, string instanceId, ushort usagePage)
		{
			var key = instanceId.Replace('\\', '#');
			var candidates = devices.Where(d => d.DevicePath.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
			return candidates.FirstOrDefault(d => HasUsagePage(d, usagePage)) ?? candidates.FirstOrDefault();
		}

		private static bool HasUsagePage(HidSharp.HidDevice device, ushort usagePage)
		{
			try
			{
				return device.GetReportDescriptor().DeviceItems
					.Any(item => item.Usages.GetAllValues().Any(usage => (usage >> 16) == usagePage));
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			if (stream == null || !OutEnable)
			{
				throw new InvalidOperationException();
			}

			int dataLength = OutReportLength - HeaderSize;
			lock (writeLock)
			{
				for (int sent = 0; sent < count; sent += dataLength)
				{
					if (sent > 0 && SendInterval > 0)
					{
						Thread.Sleep(SendInterval);
					}
					int length = Math.Min(dataLength, count - sent);
					var report = new byte[OutReportLength];
					report[0] = OutReportID;
					if (IsIncludedDataLengthInReportHeader)
					{
						report[1] = (byte)length;
					}
					Array.Copy(buffer, offset + sent, report, HeaderSize, length);
					stream.Write(report);
				}
			}
		}

		public int ReadByte()
		{
			lock (received)
			{
				if (received.Count == 0)
				{
					return -1;
				}
				return received.Dequeue();
			}
		}

		private void ReadLoop(object state)
		{
			var readStream = (HidSharp.HidStream)state;
			var report = new byte[Math.Max((int)InReportLength, readStream.Device.GetMaxInputReportLength())];
			try
			{
				while (true)
				{
					int length = readStream.Read(report, 0, report.Length);
					if (length <= 0)
					{
						break;
					}
					if (AddReport(report, length))
					{
						DataReceived?.Invoke(this, EventArgs.Empty);
					}
				}
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is TimeoutException)
			{
				// The stream was closed or the device removed.
			}
		}

		/// <summary>
		/// Queues the data of one input report of this collection's input report ID.
		/// </summary>
		internal bool AddReport(byte[] report, int length)
		{
			if (length < HeaderSize || report[0] != InReportID)
			{
				return false;
			}
			int dataLength = IsIncludedDataLengthInReportHeader ? Math.Min(report[1], length - HeaderSize) : length - HeaderSize;
			lock (received)
			{
				for (int i = 0; i < dataLength; i++)
				{
					received.Enqueue(report[HeaderSize + i]);
				}
			}
			return dataLength > 0;
		}

		public void Dispose()
		{
			var current = stream;
			stream = null;
			current?.Dispose();
			readThread = null;
		}
	}
}
