/*
 * ListBox that treats only CustomListBoxItem objects as their own containers and otherwise lets
 * the base class create the usual ListBoxItem. MouseDownSelectedItem is a public slot that any key
 * press clears.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    // カスタムリストボックスを定義
    public class CustomListBox : ListBox
    {
        // マウス操作時、前回選択されていたアイテム情報
        public object MouseDownSelectedItem;

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return base.GetContainerForItemOverride();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // ListBoxItemコンテナとして、カスタムのListBoxItem要素を
            // 使用するように設定
            return item is CustomListBoxItem;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // 前回選択しているアイテム情報をnull
            this.MouseDownSelectedItem = null;
        }
    }
}
