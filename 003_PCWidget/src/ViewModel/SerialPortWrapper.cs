/*
 * Puts a serial port or a HID device behind one interface, and Open picks which one from the port
 * name. Settings assigned before Open are kept in fields and copied into the device that Open
 * creates. The HID setters also pass new values straight to a HID device that is already open.
 * Write, ReadByte, BytesToRead and IsOpen forward to whichever device exists, and both devices'
 * receive events are raised again through DataReceived. Close disposes both devices and sets them
 * to null, which lets Open run again.
 */
using System;
using System.IO.Ports;
using System.Text;

namespace PCWidget.ViewModel
{
	internal class SerialPortWrapper : IDisposable
	{
		/// <summary>
		/// Raised with the underlying device's own sender and event args, so handlers get a
		/// SerialPort with SerialDataReceivedEventArgs, or a HidDevice with plain EventArgs.
		/// </summary>
		public event EventHandler DataReceived;

		private bool disposed = false;

		/// <summary>
		/// Open creates at most one of these two and refuses while either exists, so at most one is
		/// non-null at a time.
		/// </summary>
		private SerialPort serialPort;
		private HidDevice hidDevice;

		private ushort usagePage;
		private bool inEnable;
		private bool outEnable;
		private ushort inReportLength;
		private ushort outReportLength;
		private byte inReportID;
		private byte outReportID;
		private bool isIncludedDataLengthInReportHeader;
		private int sendInterval;

		private string portName = "COM1";
		/// <summary>
		/// -1 matches SerialPort.InfiniteTimeout, so by default serial writes never time out.
		/// </summary>
		private int writeTimeout = -1;

		public string PortName
		{
			get
			{
				return portName;
			}
			set
			{
				// The name is used only inside Open, so changing it while open would not take
				// effect and is rejected instead.
				if (IsOpen)
				{
					throw new InvalidOperationException();
				}

				this.portName = value;
			}
		}

		public bool IsOpen
		{
			get
			{
				if (serialPort != null)
				{
					return serialPort.IsOpen;
				}
				else if (hidDevice != null)
				{
					return hidDevice.IsOpen;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Returns 0 while closed rather than throwing, unlike Write and ReadByte.
		/// </summary>
		public int BytesToRead
		{
			get
			{
				if (serialPort != null)
				{
					return serialPort.BytesToRead;
				}
				else if (hidDevice != null)
				{
					return hidDevice.BytesToRead;
				}
				else
				{
					return 0;
				}
			}
		}

		public int WriteTimeout
		{
			get
			{
				return this.writeTimeout;
			}
			set
			{
				// Applied to whichever device is open and also cached, so the next Open uses it
				// too.
				if (serialPort != null)
				{
					serialPort.WriteTimeout = value;
				}
				if (hidDevice != null)
				{
					hidDevice.WriteTimeout = value;
				}
				this.writeTimeout = value;
			}
		}

		// ==== 以下HID向け ====

		public ushort UsagePage
		{
			get
			{
				return this.usagePage;
			}
			// This and the other HID settings below are ignored by a serial port; they matter only
			// when Open creates a HID device.
			set
			{
				if (hidDevice != null)
				{
					hidDevice.UsagePage = value;
				}
				this.usagePage = value;
			}
		}

		public bool InEnable
		{
			get
			{
				return this.inEnable;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.InEnable = value;
				}
				this.inEnable = value;
			}
		}

		public bool OutEnable
		{
			get
			{
				return this.outEnable;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.OutEnable = value;
				}
				this.outEnable = value;
			}
		}

		public ushort InReportLength
		{
			get
			{
				return this.inReportLength;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.InReportLength = value;
				}
				this.inReportLength = value;
			}
		}

		public ushort OutReportLength
		{
			get
			{
				return this.outReportLength;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.OutReportLength = value;
				}
				this.outReportLength = value;
			}
		}

		public byte InReportID
		{
			get
			{
				return this.inReportID;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.InReportID = value;
				}
				this.inReportID = value;
			}
		}

		public byte OutReportID
		{
			get
			{
				return this.outReportID;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.OutReportID = value;
				}
				this.outReportID = value;
			}
		}

		public bool IsIncludedDataLengthInReportHeader
		{
			get
			{
				return this.isIncludedDataLengthInReportHeader;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.IsIncludedDataLengthInReportHeader = value;
				}
				this.isIncludedDataLengthInReportHeader = value;
			}
		}

		public int SendInterval
		{
			get
			{
				return this.sendInterval;
			}
			set
			{
				if (hidDevice != null)
				{
					hidDevice.SendInterval = value;
				}
				this.sendInterval = value;
			}
		}

		public int HeaderSize
		{
			get
			{
				// Available only while a HID device is open; it throws when closed or when a
				// serial port is in use.
				if (hidDevice != null)
				{
					return hidDevice.HeaderSize;
				}
				else
				{
					throw new InvalidOperationException();
				}
			}
		}


		public SerialPortWrapper()
		{
		}

		~SerialPortWrapper()
		{
			// Passes false so Close is not called from the finalizer thread on objects that may
			// already be finalized.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					Close();
				}

				this.disposed = true;
			}
		}

		public void Open()
		{
			try
			{
				// Calling Open twice without Close in between throws.
				if (serialPort != null || hidDevice != null)
				{
					throw new InvalidOperationException();
				}
				if (String.IsNullOrEmpty(this.portName))
				{
					throw new ArgumentException();
				}

				// ==== COM ports ====
				try
				{
					// StartsWith here is case-sensitive, so "com3" does not match and is opened as
					// a HID device instead.
					if (portName.StartsWith("COM"))
					{
						serialPort = new SerialPort();
						serialPort.PortName = this.portName;
						// Fixed at 460800 baud with 8 data bits, no parity, 1 stop bit and no
						// handshake, with RTS and DTR asserted.
						serialPort.BaudRate = 460800;
						serialPort.DataBits = 8;
						serialPort.Parity = Parity.None;
						serialPort.StopBits = StopBits.One;
						serialPort.Handshake = Handshake.None;
						serialPort.RtsEnable = true;
						serialPort.DtrEnable = true;
						serialPort.Encoding = Encoding.ASCII;
						serialPort.WriteTimeout = this.writeTimeout;
						// Attached before Open so that bytes arriving immediately after opening
						// still raise the event.
						serialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
						serialPort.Open();
					}

					// ==== HID ports ====
					else
					{
						this.hidDevice = new HidDevice();
						this.hidDevice.PortName = this.portName;
						this.hidDevice.WriteTimeout = this.writeTimeout;
						this.hidDevice.UsagePage = this.usagePage;
						this.hidDevice.InEnable = this.inEnable;
						this.hidDevice.OutEnable = this.outEnable;
						this.hidDevice.InReportLength = this.inReportLength;
						this.hidDevice.OutReportLength = this.outReportLength;
						this.hidDevice.InReportID = this.inReportID;
						this.hidDevice.OutReportID = this.outReportID;
						this.hidDevice.IsIncludedDataLengthInReportHeader = this.isIncludedDataLengthInReportHeader;
						this.hidDevice.SendInterval = this.sendInterval;
						this.hidDevice.DataReceived += new EventHandler(HidDevice_DataReceived);
						this.hidDevice.Open();
					}
				}
				catch
				{
					// Disposes the half-built device and clears the fields; otherwise the check at
					// the start of Open would block every retry.
					Close();
					throw;
				}
			}
			finally
			{
			}
		}

		/// <summary>
		/// Can be called while nothing is open or called repeatedly; the null-conditional calls
		/// skip a device that is absent.
		/// </summary>
		public void Close()
		{
			serialPort?.Dispose();
			serialPort = null;

			hidDevice?.Dispose();
			hidDevice = null;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			if (serialPort != null)
			{
				serialPort.Write(buffer, offset, count);
			}
			else if (hidDevice != null)
			{
				hidDevice.Write(buffer, offset, count);
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		public int ReadByte()
		{
			if (serialPort != null)
			{
				// Blocks until a byte arrives, because no ReadTimeout is set and SerialPort's
				// default read timeout is infinite.
				return serialPort.ReadByte();
			}
			else if (hidDevice != null)
			{
				return hidDevice.ReadByte();
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// SerialPort raises this on a secondary thread, so subscribers to DataReceived run off
			// the UI thread.
			DataReceived?.Invoke(sender, e);
		}

		private void HidDevice_DataReceived(object sender, EventArgs e)
		{
			DataReceived?.Invoke(sender, e);
		}
	}
}
