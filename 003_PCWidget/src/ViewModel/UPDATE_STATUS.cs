namespace PCWidget.ViewModel
{
    /// <summary>
    /// 各ウィンドウは、アップデートを行うか、フロントで編集したデータを保存するのか、管理する
    /// </summary>
    enum UPDATE_STATUS
    {
        /// <summary>編集データを保存する</summary>
        DEFAULT = 0,

        /// <summary>デバイスからの値で更新をかける</summary>
        UPDATE = 1,
    }
}
