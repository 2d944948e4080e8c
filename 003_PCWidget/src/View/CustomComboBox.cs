/*
 * Keeps the selection position across item collection changes by saving SelectedIndex before the
 * base handling and writing it back afterwards, even when the base call changed it.
 */
using System.Collections.Specialized;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>コンボボックスのカスタムクラス</summary>
    public class CustomComboBox : ComboBox
    {
        /// <summary>アイテム変更時の処理</summary>
        /// <param name="e">コレクション変更時のイベント情報</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            var selectedIndex = SelectedIndex;
            base.OnItemsChanged(e);
            SelectedIndex = selectedIndex;
        }
    }
}
