namespace PCWidget.ViewModel
{
    /// <summary>
    /// Flags of the low-level keyboard hook data (Win32 KBDLLHOOKSTRUCT.flags).
    /// </summary>
    public static class KBDLLHOOK
    {
        /// <summary>
        /// The key is an extended key (a function key or a key on the numeric keypad).
        /// </summary>
        public const uint LLKHF_EXTENDED = 0x01;
    }
}
