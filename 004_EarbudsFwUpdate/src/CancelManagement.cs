using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using FwUpdateSharedLib;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// Cancel state shared across threads; each property takes cancelLock, but combined reads such
    /// as IsCancelExcutable are not atomic.
    /// </summary>
    public class CancelManagement
    {
        private readonly object cancelLock = new();
        private ErrorCodes cancelReason = ErrorCodes.CANCELED;
        public ErrorCodes CancelReason
        {
            get
            {
                lock (cancelLock) return cancelReason;
            }
            private set
            {
                lock (cancelLock) cancelReason = value;
            }
        }

        /// <summary>
        /// Both dictionaries start with a false entry for Main and Sub, so indexing either
        /// target never misses.
        /// </summary>
        public readonly ConcurrentDictionary<TARGET, bool> Canceled;
        public readonly ConcurrentDictionary<TARGET, bool> ReceivedCanceledNotify;
        private bool isCancelRequested;
        public bool IsCancelRequested
        {
            get
            {
                lock (cancelLock) return isCancelRequested;
            }
            private set
            {
                lock (cancelLock) isCancelRequested = value;
            }
        }

        private bool enable;
        public bool Enable
        {
            get
            {
                lock (cancelLock) return enable;
            }
            set
            {
                lock (cancelLock) enable = value;
            }
        }

        /// <summary>
        /// True only when a cancel was requested and cancelling is still enabled; disabling Enable
        /// after a request hides it here.
        /// </summary>
        public bool IsCancelExcutable => IsCancelRequested && Enable;

        public CancelManagement()
        {
            Canceled = new ConcurrentDictionary<TARGET, bool>();
            Canceled.TryAdd(TARGET.Main, false);
            Canceled.TryAdd(TARGET.Sub, false);
            ReceivedCanceledNotify = new ConcurrentDictionary<TARGET, bool>();
            ReceivedCanceledNotify.TryAdd(TARGET.Main, false);
            ReceivedCanceledNotify.TryAdd(TARGET.Sub, false);
            Enable = true;
            IsCancelRequested = false;
            CancelReason = ErrorCodes.CANCELED;
        }

        /// <summary>
        /// Only the first reason is kept; later calls just log the new and the stored code. While
        /// Enable is false the reason is not recorded, yet IsCancelRequested is still set.
        /// </summary>
        public void Cancel(ErrorCodes reason, [CallerMemberName] string caller = null)
        {
            if (Enable)
            {
                if (IsCancelRequested)
                    CallBackMessageLog.OutputLogExcute($"(cancel) requesting: {(int)reason}, requested: {(int)CancelReason} (caller: {caller})");
                else
                {
                    CallBackMessageLog.OutputLogExcute($"Cancel request (error code: {(int)reason})");
                    CancelReason = reason;
                }
            }
            // Set even when Enable is false, so re-enabling later makes an earlier request
            // executable.
            IsCancelRequested = true;
        }
    }
}
