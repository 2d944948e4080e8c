// NoticeBase.cs

namespace FwUpdate_HeadSet
{
    /// <summary>
    /// Base for the updaters. DllMain sets NoticePh and CancelCheck; unset delegates make
    /// SetByteCount and SetPhase do nothing, and IsCancelled return false.
    /// </summary>
    public class NoticeBase
    {
        public NoticeProcess? NoticeProc;
        public NoticePhase? NoticePh;
        public CancelConfirm? CancelCheck;

        public delegate void NoticeProcess(int processedByteCount);
        public delegate void NoticePhase(DllMain.ProcessPhase phase);
        public delegate bool CancelConfirm();

        protected void SetByteCount(int Counts)
        {
            NoticeProc?.Invoke(Counts);
        }
        protected void SetPhase(DllMain.ProcessPhase ph)
        {
            NoticePh?.Invoke(ph);
        }
        protected bool IsCancelled()
        {
            if (CancelCheck != null && CancelCheck())
            {
                return true;
            }
            return false;
        }

        public string ComPortName = string.Empty;
    }
}
