/*
 * Re-adds an adorner to a WPF adorner layer so it sits there once, by removing any existing entry
 * before adding it again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PCWidget.Utility
{
    /// <summary>
    /// Adorner関連用Utility
    /// </summary>
    public class AdornerUtility
    {
        /// <summary>
        /// アドーナーをすでに同じアドーナー層にある場合は取り除き、アドーナー層に追加する。
        /// アドーナー層に追加されていない場合は何も行わない。
        /// </summary>
        /// <param name="adornerLayer">アドーナー層</param>
        /// <param name="adorner">追加するアドーナー</param>
        public static void AddAdornerToLayer(AdornerLayer adornerLayer, Adorner adorner)
        {
            // Both arguments must be non-null; if either is null, the method returns without
            // touching any layer.
            if (adorner == null || adornerLayer == null)
            {
                return;
            }

            // 同じアドーナーがアドーナー層にすでに追加されている場合は取り除く
            adornerLayer.Remove(adorner);

            // アドーナー層に追加する
            adornerLayer.Add(adorner);
        }
    }
}
