using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ComboBoxの選択アイテムのコマンド実行処理Behavior
    /// </summary>
    public static class ComboBoxItemClickBehavior
    {
        /// <summary>
        /// 登録済みのリストを選択時したさいの
        /// PreSelectComboBoxItemCommandに渡すDependencyProperty
        /// </summary>
        public static readonly DependencyProperty PreSelectCommandProperty =
            DependencyProperty.RegisterAttached("PreSelectCommand",
                                                typeof(ICommand), 
                                                typeof(ComboBoxItemClickBehavior),
                                                new PropertyMetadata(null, OnPreSelectCommandChanged));
        /// <summary>
        /// PreSelectCommandを設定する
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetPreSelectCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(PreSelectCommandProperty, value);
        }
        /// <summary>
        /// PreSelectCommandを取得する
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static ICommand GetPreSelectCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(PreSelectCommandProperty);
        }
        /// <summary>
        /// PreSelectCommandを設定変更された時に呼ばれる処理メソッド
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnPreSelectCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // DependencyPropertyをセットしたのがComboBoxItemであれば
            if (d is ComboBoxItem comboBoxItem)
            {
                // CommboBoxItemのClickイベントがどちらか不明なためListView.ItemContainerStyleは期待した動作をしない。
                // 新しいClickイベント登録前にClickイベントを削除
                comboBoxItem.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;

                // 新しい値がnullでない場合、つまりバインドやコマンドが設定された場合にはイベントのハンドラーを登録
                if (e.NewValue is not null)
                {
                    comboBoxItem.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
                }
            }
        }
        /// <summary>
        /// ComboBoxItemのClickイベントのハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is ComboBoxItem comboBoxItem)
            {
                var command = GetPreSelectCommand(comboBoxItem);
                // The item's DataContext is both the CanExecute and Execute argument, so the
                // command receives the data item the user clicked; the event is not marked
                // handled, so normal selection still happens.
                if (command is not null && command.CanExecute(comboBoxItem.DataContext))
                {
                    command.Execute(comboBoxItem.DataContext);
                }
            }
            return;
        }
    }
}
