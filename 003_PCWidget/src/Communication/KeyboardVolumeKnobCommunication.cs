/*
 * Receives volume-knob notifications from the keyboard over an input-only HID channel and raises
 * them as events on the UI thread. The base class drives reception. Once a full report of
 * InReportDataLength bytes has been collected, OnReceiveSizeCompleted publishes it and rearms
 * reception for the next report. Opening the port stops the timer first and then arms reception.
 * Receive timeouts send no status query because the knob is not polled.
 */
using System;
using System.Windows;

namespace PCWidget.Communication
{
    class VolumeKnobDataEventArgs : EventArgs
    {
        byte[] packet { get; }

        public SPECIAL_KEY Volume
        {
            // The first payload byte is reinterpreted as a SPECIAL_KEY value, so an empty packet
            // throws here.
            get => (SPECIAL_KEY)packet[0];
        }

        public VolumeKnobDataEventArgs(byte[] packet)
        {
            this.packet = packet;
        }
    }

    internal class KeyboardVolumeKnobCommunication : UsbCommunication
    {
        protected override string LogHeader => "Keyboard(VolumeKnob)";

        protected override int WriteTimeout => WRITE_TIMEOUT_KEYBOARD;

        protected override ushort UsagePage => USAGE_PAGE_KEYBOARD_VOLUME_NOTIFY;

        protected override bool InEnable => true;

        protected override bool OutEnable => false;

        protected override ushort InReportLength => REPORT_LENGTH_KEYBOARD_VOLUME_NOTIFY_IN;

        protected override ushort OutReportLength => REPORT_LENGTH_KEYBOARD_VOLUME_NOTIFY_OUT;

        protected override byte InReportID => REPORT_ID_KEYBOARD_VOLUME_NOTIFY;

        protected override byte OutReportID => REPORT_ID_KEYBOARD_VOLUME_NOTIFY;

        protected override bool IsIncludedDataLengthInReportHeader => NOT_INCLUDED;

        protected override int SendInterval => WRITE_TIMEOUT_KEYBOARD;

        public event EventHandler<VolumeKnobDataEventArgs> HidDataReceived;

        protected override void OnReceiveSizeCompleted()
        {
            // Handlers run synchronously on the UI dispatcher, so subscribers may touch WPF
            // objects, and the receive path blocks until they return.
            Application.Current.Dispatcher.Invoke(() =>
            {
                HidDataReceived?.Invoke(this, new VolumeKnobDataEventArgs(ReceiveData.ToArray()));
            });
            // Reset after the event is raised so the next notification starts at index zero with
            // an empty buffer.
            SetReceivePhase();
        }

        protected override void OnRecieveTimeout(object sender, EventArgs e)
        {
            base.OnRecieveTimeout(sender, e);
            // ポーリング監視を行わないため、定常的なVolume種別の問い合わせを行わない
        }

        public override void OpenPort(UsbDeviceChangedEventArgs e)
        {
            StopTimer();
            base.OpenPort(e);
            // ポーリング監視を行わないため、定常的なVolume種別の問い合わせを行わない
            SetReceivePhase();
        }

        private void SetReceivePhase()
        {
            // Volume種別を通知するデータの受信フェーズに設定
            ReceiveIndex = 0;
            ReceiveSize = InReportDataLength;
            ReceiveData.Clear();
        }
    }
}
