/*
 * Progress report holding a message kind, an integer error code and a progress value; its
 * three-argument constructor is internal.
 */
using System;

namespace EarbudsFwUpdate {
    public struct ProgressArgs
    {
        public CallbackParam Msg;
        public int ErrorCode;
        public int Progress;

        internal ProgressArgs(CallbackParam msg, int err, int prg)
        {
            this.Msg = msg;
            this.ErrorCode = err;
            this.Progress = prg;
        }
    }
}
