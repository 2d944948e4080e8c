namespace FwUpdate_Monitor
{
    /// <summary>
    /// ライブラリ内ログの通知先 (アプリケーション側が cbMsgAddr を設定する)
    /// </summary>
    public static class CallBackMessageLog
    {
        public static DllMain.cbMessage cbMsgAddr;

        public static void Message(string message)
        {
            cbMsgAddr?.Invoke(message);
        }
    }
}
