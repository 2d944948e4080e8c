/*
 * Describes one monitor control request: its command type, target device, VCP code name, value and
 * completion callback, plus the pacing options read by the sender. While a profile import is
 * running, the constructor forces a 300 ms interval regardless of the caller's arguments.
 */
using PCWidget.Model;
using System;

namespace PCWidget.Communication
{
    public class MccsCommand
    {
        public Action<MccsCommandResult, MccsCommand> Callback;

        public MccsCommandType CommandType { get; }

        public MonitorDeviceTab TargetDevice { get; }

        public string VcpCodeEnumString { get; }

        public byte VcpCode
        {
            // Looked up by name on every read rather than cached at construction.
            get => MonitorDeviceConfig.VcpCodes[VcpCodeEnumString];
        }

        public MonitorValueUnion Value { get; set; }

        public bool IsGrayoutCheckGet { get; }

        public object ExParam { get; }

        public int? CommandInterval { get; }
        public bool IntervalForcely { get; }

        public MccsCommand(MccsCommandType commandType, string vcp, MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> cb,
            ushort val, bool isgray, object ex, int? commandInterval = null, bool intervalForcely = false)
        {
            CommandType = commandType;
            VcpCodeEnumString = vcp;
            TargetDevice = target;
            Value = new MonitorValueUnion(val);
            Callback = cb;
            IsGrayoutCheckGet = isgray;
            ExParam = ex;
            // For example, a caller passing (null, false) gets (300, true) stored, which the send
            // loop treats as a mandatory post-send delay.
            if (MonitorProfileCollection.Current.IsImpoting)
            {
                commandInterval = 300;
                intervalForcely = true;
            }
            CommandInterval = commandInterval;
            IntervalForcely = intervalForcely;
        }
    }
}
