namespace PCWidget.ViewModel
{
    /// <summary>
    /// キー配置の種類
    /// </summary>
    public enum PlacementType
    {
        /// <summary>
        /// 先頭のキー
        /// </summary>
        PREVIEW_KEY_FIRST,

        /// <summary>
        /// パネルキー
        /// </summary>
        PREVIEW_KEY_OTHER,

        /// <summary>
        /// マウスボタンのプレビューキー
        /// </summary>
        PREVIEW_MOUSE,

        /// <summary>
        /// 編集時のキー
        /// </summary>
        EDIT,
    }
}
