/*
 * Exposes an HID device through a serial-port-style interface: port name, timeout, open and close,
 * writes, single-byte reads and a data-received event. The base class keeps PortName and
 * WriteTimeout until Open, then copies them onto the device, subscribes to its DataReceived event
 * and opens it. It holds at most one device; Close disposes that device and clears the field so
 * Open can run again. RaceSerialPortWrapper supplies a RaceHidDevice and re-raises its
 * Disconnected event. Set PortName before opening, because changing it while open throws.
 */
using System;
using System.ComponentModel;
using FwUpdateSharedLib;

namespace EarbudsFwUpdate
{
    internal class RaceSerialPortWrapper : SerialPortWrapperBase
    {
        /// <summary>
        /// Re-raised with the HID device as sender, not this wrapper.
        /// </summary>
        public event EventHandler<Win32Exception> Disconnected;

        public override void Open()
        {
            var hidDevice = new RaceHidDevice();
            hidDevice.Disconnected += HidDevice_Disconnected;
            Open(hidDevice);
        }

        private void HidDevice_Disconnected(object sender, Win32Exception e)
        {
            Disconnected?.Invoke(sender, e);
        }
    }

    public abstract class SerialPortWrapperBase : IDisposable
    {
        protected bool disposed;
        protected string portName = "COM1";
        protected HidDeviceBase hidDevice;
        protected int writeTimeout = -1;

        public abstract void Open();

        public event EventHandler DataReceived;

        /// <summary>
        /// Properties that need a device report false or zero when none is held, instead of
        /// throwing.
        /// </summary>
        public bool Closing => hidDevice != null ? hidDevice.Closing : false;

        public string PortName
        {
            get { return portName; }
            set
            {
                if (IsOpen) throw new InvalidOperationException();
                portName = value;
            }
        }

        public bool IsOpen => hidDevice != null ? hidDevice.IsOpen : false;

        public int BytesToRead => hidDevice != null ? hidDevice.BytesToRead : 0;

        public int WriteTimeout
        {
            get
            {
                return writeTimeout;
            }
            set
            {
                // Applied at once to an open device and stored for the next Open; -1 is the
                // starting value.
                if (hidDevice != null) hidDevice.WriteTimeout = value;
                writeTimeout = value;
            }
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; only Dispose() reaches Close and the
        /// device.
        /// </summary>
        ~SerialPortWrapperBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                Close();
            }

            disposed = true;
        }

        protected void Open(HidDeviceBase hidDeviceBase)
        {
            // Opening twice without Close throws, and a null or empty port name is rejected before
            // anything is configured.
            if (hidDevice != null) throw new InvalidOperationException();
            if (string.IsNullOrEmpty(portName)) throw new ArgumentException();

            try
            {
                // If StandIn is set, its CreateDevice may return a replacement built from the
                // given device; when StandIn or its result is null, the given device is used.
                hidDevice = HidDeviceBase.StandIn?.CreateDevice(hidDeviceBase) ?? hidDeviceBase;
                hidDevice.PortName = portName;
                hidDevice.WriteTimeout = writeTimeout;
                hidDevice.DataReceived += HidDevice_DataReceived;
                hidDevice.Open();
            }
            catch
            {
                // Any failure disposes the half-configured device and clears the field, so the
                // guard above does not block a retry; the original exception is then rethrown.
                Close();
                throw;
            }
        }

        public virtual void Close()
        {
            // Does nothing when no device is held, so Close and Dispose also work after a failed
            // Open or when Open was never called.
            hidDevice?.Dispose();
            hidDevice = null;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (hidDevice != null)
            {
                hidDevice.Write(buffer, offset, count);
            }
            else
            {
                // With no device, Write and ReadByte throw InvalidOperationException rather than
                // returning nothing.
                throw new InvalidOperationException();
            }
        }

        public int ReadByte()
        {
            if (hidDevice != null)
            {
                return hidDevice.ReadByte();
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        protected void HidDevice_DataReceived(object sender, EventArgs e)
        {
            // The sender passed on is the HID device, not this wrapper.
            DataReceived?.Invoke(sender, e);
        }
    }
}
