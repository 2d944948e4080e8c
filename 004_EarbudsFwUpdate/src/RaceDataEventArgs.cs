/*
 * Carries one frame's bytes for an event, with IsSend telling an outgoing frame from a received
 * one, plus an error code and an optional message.
 */
using System;
using FwUpdateSharedLib;

namespace EarbudsFwUpdate
{
    public class RaceDataEventArgs : EventArgs
    {
        public byte[] Data { get; }
        public bool IsSend { get; }
        public ErrorCodes Error { get; }
        public string Massage { get; }

        public RaceDataEventArgs(byte[] data, bool isSend, ErrorCodes error, string msg = null)
        {
            Data = data;
            IsSend = isSend;
            Error = error;
            Massage = msg;
        }
    }
}
