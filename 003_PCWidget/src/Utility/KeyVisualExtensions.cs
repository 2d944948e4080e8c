/*
 * Builds a KeyVisualStatus bit mask from a KeyItem's IsChanged, IsSelected and IsEditing
 * properties; the lowest bit is always zero.
 */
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
            // The weights here are changed 8, selected 4 and editing 2; for example, a key that is
            // changed and selected gives 12.
            byte flags = (byte)((Convert.ToByte(source.IsChanged)) << 3 |
                                Convert.ToByte(source.IsSelected) << 2 |
                                (Convert.ToByte(source.IsEditing)) << 1 |
                                (0));
            return (KeyVisualStatus)Enum.ToObject(typeof(KeyVisualStatus), flags);
        }
    }
}
