using System;

using PCWidget.ViewModel;

namespace PCWidget.Utility
{
    /// <summary>
    /// KeyVisualの表示状態に関するユーティリティ
    /// </summary>
    public static class KeyVisualExtensions
    {
        /// <summary>
        /// キーの状態に応じたKeyVisualの表示状態を返す
        /// </summary>
        /// <param name="source">KeyItemのインスタンス</param>
        /// <returns>KeyVisualの表示状態のビットフラグ</returns>
        public static KeyVisualStatus ConvertKeyVisualStatus(this KeyItem source)
        {
            // The same bit order as KeyVisualChangeConverter: editing is 4 and selected is 2, and
            // the hover bit, 1, is always zero.
            byte flags = (byte)((Convert.ToByte(source.IsChanged)) << 3 |
                                (Convert.ToByte(source.IsEditing)) << 2 |
                                Convert.ToByte(source.IsSelected) << 1 |
                                (0));
            return (KeyVisualStatus)Enum.ToObject(typeof(KeyVisualStatus), flags);
        }
    }
}
