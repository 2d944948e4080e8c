/*
 * Abstract base for exchanging data with USB devices through a SerialPortWrapper. Derived classes
 * supply report and usage-page settings through abstract properties, which OpenPort copies onto
 * the wrapper before opening it. Write sends a packet's bytes, while OnDataReceived gathers
 * incoming bytes into ReceiveData in steps of ReceiveSize bytes, calling OnReceiveSizeCompleted
 * whenever a step fills. A DispatcherTimer drives OnRecieveTimeout, and EnumerationCritical runs
 * an action under a mutex. ClosePort releases the wrapper so the port can be opened again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PCWidget.Model;
using PCWidget.ViewModel;
using System.Windows.Threading;

namespace PCWidget.Communication
{
    /// <summary>
    /// USB(有線/無線)通信クラス
    /// </summary>
    public abstract class UsbCommunication
    {
        protected static readonly ushort USAGE_PAGE_HEADSET = 0xFF04;
        protected static readonly ushort USAGE_PAGE_MOUSE_DUMMY = 0xFF00;
        protected static readonly ushort USAGE_PAGE_MOUSE_DONGLE_EVT = 0xFF90;
        /// <summary>
        /// Mouse dummy, mouse wired event and keyboard share the usage page value 0xFF00.
        /// </summary>
        protected static readonly ushort USAGE_PAGE_MOUSE_WIRED_EVT = 0xFF00;
        protected static readonly ushort USAGE_PAGE_KEYBOARD = 0xFF00;
        protected static readonly ushort USAGE_PAGE_KEYBOARD_VOLUME_NOTIFY = 0xFF05;
        private const int TIMER_INTERVAL_MSEC = 500;
        /// <summary>
        /// 511 is only the initial capacity of ReceiveData. Read returns 0 whenever offset +
        /// readSize exceeds the list's current Capacity.
        /// </summary>
        private const int RECEIVE_DATA_MAX = 512 - 1;
        protected static readonly ushort REPORT_LENGTH_HEADSET = 64;
        protected static readonly ushort REPORT_LENGTH_KEYBOARD_MOUSE = 64 + 1;
        protected static readonly ushort REPORT_LENGTH_KEYBOARD_VOLUME_NOTIFY_IN = 2 + 1;
        protected static readonly ushort REPORT_LENGTH_KEYBOARD_VOLUME_NOTIFY_OUT = 0;
        protected static readonly byte REPORT_ID_HEADSET = 0x02;
        protected static readonly byte REPORT_ID_KEYBOARD_MOUSE = 0x00;
        protected static readonly byte REPORT_ID_KEYBOARD_VOLUME_NOTIFY = 0x04;
        protected static readonly int WRITE_TIMEOUT_HEADSET = 1000;
        protected static readonly int WRITE_TIMEOUT_KEYBOARD = 1000;
        protected static readonly int WRITE_TIMEOUT_MOUSE = 1000;
        protected static readonly bool INCLUDED = true;
        protected static readonly bool NOT_INCLUDED = false;
        protected static readonly int SEND_INTERVAL_HEADSET = 1;
        protected static readonly int SEND_INTERVAL_KEYBOARD = 5;
        protected static readonly int SEND_INTERVAL_MOUSE = 40;
        protected const int SEND_RETRY_NUM_MAX = 60;
        protected int SendRetryNum { get; set; }

        /// <summary>
        /// ReceiveIndex is where the next byte goes in ReceiveData, and ReceiveSize is where the
        /// current step ends; derived classes reset both in OnReceiveSizeCompleted.
        /// </summary>
        protected int ReceiveIndex { get; set; } = 0;
        protected List<byte> ReceiveData { get; } = new List<byte>(RECEIVE_DATA_MAX);
        /// <summary>
        /// Starting at 1 means the first step completes after a single byte has arrived.
        /// </summary>
        protected int ReceiveSize { get; set; } = 1;

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
        /// OnRecieveTimeout runs on the constructing thread's dispatcher.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// An unnamed Mutex is local to this process and owned per thread, so only the thread that
        /// acquired it can release it.
        /// </summary>
        private Mutex mutex;
        private SerialPortWrapper serialPort;
        public COMMUNICATION_PROTOCOL Protocol { get; set; }

        public bool IsOpen
        {
            get { return serialPort != null && serialPort.IsOpen; }
        }

        protected abstract string LogHeader { get; }
        protected abstract int WriteTimeout { get; }
        protected abstract ushort UsagePage { get; }
        protected abstract bool InEnable { get; }
        protected abstract bool OutEnable { get; }
        protected abstract ushort InReportLength { get; }
        protected abstract ushort OutReportLength { get; }
        protected abstract byte InReportID { get; }
        protected abstract byte OutReportID { get; }
        protected abstract bool IsIncludedDataLengthInReportHeader { get; }

        protected abstract int SendInterval { get; }
        /// <summary>
        /// Report length minus the wrapper's header size, for example 64 - HeaderSize for a
        /// headset. It throws InvalidOperationException while the port is closed, because
        /// HeaderSize does.
        /// </summary>
        protected int InReportDataLength => InReportLength - HeaderSize;
        protected int OutReportDataLength => OutReportLength - HeaderSize;

        private int HeaderSize
        {
            get
            {
                if (IsOpen)
                {
                    return serialPort.HeaderSize;
                }

                throw new InvalidOperationException();
            }
        }

        protected abstract void OnReceiveSizeCompleted();

        protected UsbCommunication()
        {
            mutex = new Mutex();
            timer = new DispatcherTimer(DispatcherPriority.Background);
            timer.Tick += OnRecieveTimeout;
        }
        /// <summary>
        /// Protocol is recorded before the port opens, so it is already set when data starts
        /// arriving.
        /// </summary>
        public virtual void OpenPort(UsbDeviceChangedEventArgs e)
        {
            Protocol = e.CommunicationProtocol;
            OpenPort(e.PortName);
        }
        /// <summary>
        /// Opening while a wrapper already exists throws before the inner try. The existing port is
        /// therefore left open rather than closed.
        /// </summary>
        private void OpenPort(string portName)
        {
            try
            {
                if (serialPort != null)
                {
                    throw new InvalidOperationException();
                }

                try
                {
                    serialPort = new SerialPortWrapper();
                    serialPort.PortName = portName;
                    serialPort.WriteTimeout = WriteTimeout;
                    serialPort.DataReceived += OnDataReceived;

                    // Set the UsagePage, report settings, etc from the above values.
                    serialPort.UsagePage = UsagePage;
                    serialPort.InEnable = InEnable;
                    serialPort.OutEnable = OutEnable;
                    serialPort.InReportLength = InReportLength;
                    serialPort.OutReportLength = OutReportLength;
                    serialPort.InReportID = InReportID;
                    serialPort.OutReportID = OutReportID;
                    serialPort.IsIncludedDataLengthInReportHeader = IsIncludedDataLengthInReportHeader;
                    serialPort.SendInterval = SendInterval;

                    serialPort.Open();
                }
                catch
                {
                    ClosePort();
                    throw;
                }

            }
            finally
            {
            }
        }

        /// <summary>
        /// Any exception is logged and reported as TIMEOUT_ERROR, including the one raised when no
        /// port is open. OnDataSend runs only after a write that did not throw.
        /// </summary>
        protected RESULT Write(UsbPacket writeData, int offset = 0)
        {
            byte[] buf = writeData.ToArray();
            try
            {
                serialPort.Write(buf, offset, buf.Length);

                OnDataSend(writeData);
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
                return RESULT.TIMEOUT_ERROR;
            }
            return RESULT.OK;
        }

        /// <summary>
        /// Inserts bytes one at a time at offset, shifting any later items up. It stops after
        /// readSize bytes or as soon as no byte is pending, and returns the count actually read, or
        /// 0 for invalid arguments.
        /// </summary>
        private int Read(List<byte> readData, int offset, int readSize)
        {
            if (readData == null || offset < 0 || readSize < 0 || readData.Capacity < offset + readSize)
            {
                return 0;
            }

            var initialCount = readData.Count;
            byte data;
            while (readData.Count - initialCount < readSize && ReadByte(out data))
            {
                readData.Insert(offset, data);
                offset++;
            }

            var currentSize = readData.Count - initialCount;

            return currentSize;
        }

        /// <summary>
        /// Returns false when the port is closed or has no pending bytes, and also when reading
        /// throws; the exception is logged.
        /// </summary>
        private bool ReadByte(out byte data)
        {
            data = 0;
            try
            {
                if (IsOpen && serialPort.BytesToRead > 0)
                {
                    data = (byte)serialPort.ReadByte();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Defaults to 500 ms, and derived classes may override it.
        /// </summary>
        protected virtual TimeSpan GetRecieveTimeout()
        {
            return new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL_MSEC);
        }

        protected void StartTimer()
        {
            // The interval is read again on every start, so an override can return a different
            // timeout each time.
            timer.Interval = GetRecieveTimeout();
            timer.Start();
        }

        protected void StopTimer()
        {
            timer.Stop();
        }

        /// <summary>
        /// Stopping before starting resets the countdown to a full interval.
        /// </summary>
        protected void RestartTimer()
        {
            StopTimer();
            StartTimer();
        }

        /// <summary>
        /// Blocks until the mutex is free. Exceptions from the action are logged and not rethrown,
        /// and the mutex is released in every case.
        /// </summary>
        protected void EnumerationCritical(Action criticalAction)
        {
            if (mutex.WaitOne())
            {
                try
                {
                    criticalAction();
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        protected virtual void OnDataSend(UsbPacket packet)
        {
        }

        /// <summary>
        /// Keeps reading until a step cannot be completed, calling OnReceiveSizeCompleted for each
        /// full step. ReceiveIndex is advanced only after the loop, so the handler must move or
        /// reset ReceiveIndex or ReceiveSize. If it does not, foundSize stays the same, and a
        /// foundSize of 0 would complete again forever. For example, with index 0, size 4 and 3
        /// bytes pending, currentSize is 3, the loop breaks and the index becomes 3, so the next
        /// event asks for just 1 byte.
        /// </summary>
        private void OnDataReceived(object sender, EventArgs e)
        {
            int foundSize, currentSize;
            while (true)
            {
                foundSize = ReceiveSize - ReceiveIndex;
                currentSize = Read(ReceiveData, ReceiveIndex, foundSize);
                if (foundSize != currentSize)
                {
                    break;
                }

                OnReceiveSizeCompleted();
            }

            ReceiveIndex += currentSize;
        }

        /// <summary>
        /// A no-op by default. A started DispatcherTimer keeps ticking every interval until
        /// StopTimer is called.
        /// </summary>
        protected virtual void OnRecieveTimeout(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Works whether or not a port was ever opened. Clearing the field lets OpenPort run again.
        /// </summary>
        public virtual void ClosePort()
        {
            serialPort?.Dispose();
            serialPort = null;
        }
    }

    /// <summary>
    /// Write sends exactly the bytes that ToArray returns.
    /// </summary>
    public abstract class UsbPacket
    {
        public abstract byte[] ToArray( );
    }
}
