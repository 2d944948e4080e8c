/*
 * Keeps the horizontal scroll position of a CustomListBoxPressable in step with its selection, for
 * a list whose Items hold the same run of choices twice in a row so that scrolling and arrow keys
 * can wrap around. Half of Items.Count is taken as the number of distinct choices, and the
 * horizontal offset is used directly as the index of the first visible item. OnApplyTemplate finds
 * the template's line buttons and the enclosing ScrollViewer and list, then hooks their events.
 * Every handler recomputes the counts before use. Selection changes scroll the selected copy into
 * sight, and scroll changes move the selection onto whichever copy of it is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PCWidget.Utility;

namespace PCWidget.View
{
    /// <summary>
    /// カスタムスクロールバー
    /// </summary>
    public class CustomScrollBar : ScrollBar
    {
        #region フィールド
        /// <summary>
        /// ホストしているリストのカスタムリスト
        /// </summary>
        private CustomListBoxPressable? listBox;

        /// <summary>
        /// ホストしているスクロールビュワー
        /// </summary>
        private ScrollViewer? scrollViewer;

        /// <summary>
        /// ロールバーの左ボタン
        /// </summary>
        private RepeatButton? lineLeftButton;

        /// <summary>
        /// スクロールバーの右ボタン
        /// </summary>
        private RepeatButton? lineRightButton;

        /// <summary>
        /// 選択肢の個数
        /// </summary>
        private int listBoxItemsCount;

        /// <summary>
        /// 前回選択した選択肢のインデックス
        /// </summary>
        private int previousSelectedIndex;

        /// <summary>
        /// 何選択肢分スクロールするかを判定する閾値
        /// </summary>
        private int thresholdDistance;

        /// <summary>
        /// スクロールビュワーの最初のスクロールが完了したかどうか
        /// </summary>
        private bool isFirstScrollChanged = true;
        #endregion

        #region プロパティ
        /// <summary>
        /// 選択位置からの移動距離
        /// </summary>
        private int moveDistance => Math.Abs(listBox!.SelectedIndex - previousSelectedIndex);

        /// <summary>
        /// 表示範囲の先頭インデックス
        /// </summary>
        private int firstIndexInViewPort => (int)scrollViewer!.HorizontalOffset;

        /// <summary>
        /// 表示範囲の末尾インデックス
        /// </summary>
        private int lastIndexInViewPort => (int)(scrollViewer!.HorizontalOffset + scrollViewer!.ViewportWidth - 1);

        /// <summary>
        /// 選択候補のインデックス群(左右の二重化を考慮)
        /// </summary>
        private int[] selectedItemIndexes => new List<int>()
        {
            listBox!.SelectedIndex - listBoxItemsCount,
            listBox!.SelectedIndex,
            listBox!.SelectedIndex + listBoxItemsCount
        }.ToArray();
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CustomScrollBar()
        {
            // The Loaded handler relies on the viewer and list found in OnApplyTemplate and does
            // nothing while either is still null.
            Loaded += CustomScrollBar_Loaded;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CustomScrollBar()
        {
            // The finalizer detaches the Click, ScrollChanged, SelectionChanged and Loaded
            // handlers, null-checking each field because a template part or ancestor may never
            // have been found.
            if (lineLeftButton != null)
            {
                lineLeftButton.Click -= LineLeftButton_Click;
            }
            if (lineRightButton != null)
            {
                lineRightButton.Click -= LineRightButton_Click;
            }
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
            if (listBox != null)
            {
                listBox.SelectionChanged -= ListBox_SelectionChanged;
            }
            Loaded -= CustomScrollBar_Loaded;
        }

        /// <summary>
        /// 適用スタイル設定イベント
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is optional: a missing button, viewer or list leaves its field null and
            // its events unhooked, and the handlers that need it return early.
            if (GetTemplateChild("PART_LineLeftButton") is RepeatButton lineLeftButtonCopy)
            {
                this.lineLeftButton = lineLeftButtonCopy;
                this.lineLeftButton.Click += LineLeftButton_Click;
            }
            if (GetTemplateChild("PART_LineRightButton") is RepeatButton lineRightButtonCopy)
            {
                this.lineRightButton = lineRightButtonCopy;
                this.lineRightButton.Click += LineRightButton_Click;
            }
            if (FindFrameworkElement.GetTemplatedParent(this, typeof(ScrollViewer)) is ScrollViewer scrollViewerCopy)
            {
                this.scrollViewer = scrollViewerCopy;
                this.scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
            if (FindFrameworkElement.GetTemplatedParent(this, typeof(CustomListBoxPressable)) is CustomListBoxPressable listBoxCopy)
            {
                this.listBox = listBoxCopy;
                // The counts are computed before the list's handlers are attached, and each
                // handler computes them again in case Items changed since.
                InitializeListBoxSettings();
                this.listBox.SelectionChanged += ListBox_SelectionChanged;
                this.listBox.PreviewKeyDown += ListBox_PreviewKeyDown;
            }
        }

        /// <summary>
        /// リスト選択肢変更時のスクロールバーイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">ルーティングイベント引数</param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A negative SelectedIndex means nothing is selected, so there is nothing to scroll to
            // and previousSelectedIndex is left as it was.
            if (listBox == null || scrollViewer == null || listBox.SelectedIndex < 0)
            {
                return;
            }
            InitializeListBoxSettings();
            // This looks for the selected item, or its copy one listBoxItemsCount before or after
            // it, inside the viewport. For example, with 5 distinct items and selection 7, indexes
            // 2, 7 and 12 are tried in that order.
            var selectedIndex = GetSelectedIndexInView();
            if (selectedIndex >= 0)
            {
                if (listBox.SelectedIndex != selectedIndex)
                {
                    // When another copy is the visible one, the selection moves onto it. Assigning
                    // SelectedIndex raises SelectionChanged again, and that nested call finds the
                    // index already in view, so it does not scroll.
                    listBox.SelectedIndex = selectedIndex;
                }
            }
            else
            {
                // No copy is visible, so scrollOffset counts the items to scroll. Below, first and
                // last mean firstIndexInViewPort and lastIndexInViewPort (the offset, and the
                // offset plus ViewportWidth minus 1), and sel means the new SelectedIndex.
                int scrollOffset = 0;
                // For a jump of at least one full copy (moveDistance is the absolute distance from
                // previousSelectedIndex), the view scrolls exactly one copy length if the window
                // shifted by that much would show the selection. Otherwise the expressions reduce
                // to sel minus last going forward and sel minus first going back, putting the
                // selection at the right or left edge.
                if (moveDistance >= listBoxItemsCount)
                {
                    if (previousSelectedIndex < listBox.SelectedIndex)
                    {
                        if (GetSelectedIndexInView(listBoxItemsCount) >= 0)
                        {
                            scrollOffset += listBoxItemsCount;
                        }
                        else
                        {
                            scrollOffset += listBoxItemsCount + listBox.SelectedIndex - (lastIndexInViewPort + listBoxItemsCount);
                        }
                    }
                    else
                    {
                        if (GetSelectedIndexInView(-listBoxItemsCount) >= 0)
                        {
                            scrollOffset -= listBoxItemsCount;
                        }
                        else
                        {
                            scrollOffset -= listBoxItemsCount + (firstIndexInViewPort - listBoxItemsCount) - listBox.SelectedIndex;
                        }
                    }
                }
                else if (moveDistance > thresholdDistance)
                {
                    if (previousSelectedIndex < listBox.SelectedIndex)
                    {
                        scrollOffset += listBoxItemsCount - (listBoxItemsCount + (firstIndexInViewPort - listBox.SelectedIndex));
                    }
                    else
                    {
                        scrollOffset -= listBoxItemsCount - (listBoxItemsCount - (lastIndexInViewPort - listBox.SelectedIndex));
                    }
                }
                else if (moveDistance == thresholdDistance)
                {
                    scrollOffset -= firstIndexInViewPort - listBox.SelectedIndex;
                }
                else
                {
                    if (previousSelectedIndex < listBox.SelectedIndex)
                    {
                        scrollOffset += listBox.SelectedIndex - lastIndexInViewPort;
                    }
                    else
                    {
                        scrollOffset -= firstIndexInViewPort - listBox.SelectedIndex;
                    }
                }
                // An out-of-range target is moved by one copy length, and only once. Below 0 it
                // moves to the same place in the second copy, above ScrollableWidth to the first
                // copy. For example, -2 with 5 distinct items becomes 3.
                int newOffset = (int)(scrollViewer.HorizontalOffset + scrollOffset);
                if (newOffset < 0)
                {
                    newOffset += listBoxItemsCount;
                }
                if (newOffset > scrollViewer.ScrollableWidth)
                {
                    newOffset -= listBoxItemsCount;
                }
                scrollViewer.ScrollToHorizontalOffset(newOffset);
            }
            // This is recorded on both paths so the next change measures its distance from this
            // selection.
            previousSelectedIndex = listBox.SelectedIndex;
        }

        /// <summary>
        /// プレビューキーを押したときのスクロールバーイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">キーボードイベント引数</param>
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right are marked handled so the list's own arrow-key handling never sees
            // them. Up and Down are swallowed, and other keys pass through.
            InitializeListBoxSettings();
            switch (e.Key)
            {
                case Key.Left:
                    // With no selection the key is still consumed, but the selection stays unset.
                    if(listBox!.SelectedIndex >= 0)
                    {
                        // 選択肢を1つ戻す
                        if (listBox!.SelectedIndex == 0)
                        {
                            // From index 0, Left goes to listBoxItemsCount minus 1, the last item
                            // of the first copy. With 10 items that is 4, the same choice as the
                            // final index 9.
                            listBox.SelectedIndex = listBoxItemsCount - 1;
                        }
                        else
                        {
                            listBox.SelectedIndex -= 1;
                        }
                        // フォーカス状態にする
                        (listBox!.ItemContainerGenerator.ContainerFromIndex(listBox!.SelectedIndex) as ListBoxItem)?.Focus();
                    }
                    e.Handled = true;
                    break;
                case Key.Right:
                    if (listBox!.SelectedIndex >= 0)
                    {
                        // 選択肢を1つ進める
                        if (listBox!.SelectedIndex < listBox!.Items.Count - 1)
                        {
                            listBox.SelectedIndex += 1;
                        }
                        else
                        {
                            // From the last index, Right goes to listBoxItemsCount, the first item
                            // of the second copy. With 10 items, 9 goes to 5, the same choice as
                            // index 0.
                            listBox.SelectedIndex = listBoxItemsCount;
                        }
                        // フォーカス状態にする
                        (listBox!.ItemContainerGenerator.ContainerFromIndex(listBox!.SelectedIndex) as ListBoxItem)?.Focus();
                    }
                    e.Handled = true;
                    break;
                case Key.Up:
                // Up and Down are consumed so they never reach the list.
                case Key.Down:
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ラインを移動させる左ボタンがクリックされた時に発生するイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">ルーティングイベント引数</param>
        private void LineLeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (listBox == null || scrollViewer == null)
            {
                return;
            }
            InitializeListBoxSettings();
            // At the very start of the extent, the view jumps forward one copy length to the same
            // items in the second copy, and the click is marked handled. Elsewhere this handler
            // changes nothing.
            if (firstIndexInViewPort == 0)
            {
                scrollViewer.ScrollToHorizontalOffset(listBoxItemsCount);
                e.Handled = true;
            }
        }

        /// <summary>
        /// ラインを移動させる右ボタンがクリックされた時に発生するイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">ルーティングイベント引数</param>
        private void LineRightButton_Click(object sender, RoutedEventArgs e)
        {
            if (listBox == null || scrollViewer == null)
            {
                return;
            }
            InitializeListBoxSettings();
            // At the far end (offset equal to ExtentWidth minus ViewportWidth), the view jumps
            // back one copy length to the same items in the first copy. For example, with extent
            // 10, viewport 3 and 5 distinct items, offset 7 becomes 2.
            if (firstIndexInViewPort == (int)(scrollViewer.ExtentWidth - scrollViewer.ViewportWidth))
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - listBoxItemsCount);
                e.Handled = true;
            }
        }

        /// <summary>
        /// スクロールが変化した時に発生するイベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">ルーティングイベント引数</param>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (listBox == null || scrollViewer == null)
            {
                return;
            }
            InitializeListBoxSettings();
            // The first change, or any change of ExtentWidth such as items being added or removed,
            // scrolls the selected index to the first visible slot. isFirstScrollChanged is only
            // cleared once a selection exists, so until then every change takes this path.
            if (isFirstScrollChanged || e.ExtentWidthChange != 0d)
            {
                // スクロールビュワーの最初のスクロールが完了していない場合は、選択中のアイテムにスクロールを設定する
                if (listBox.SelectedIndex >= 0)
                {
                    isFirstScrollChanged = false;
                    scrollViewer.ScrollToHorizontalOffset(listBox!.SelectedIndex);
                }
            }
            else
            {
                // スクロールされた位置に応じて選択状態を切り替える
                var selectedIndex = GetSelectedIndexInView();
                // After other scrolls, if a copy of the current selection is visible, the
                // selection moves onto it. If none is visible the selection stays put, and the
                // SelectionChanged raised by a new index finds it in view and does not scroll.
                if (selectedIndex >= 0)
                {
                    listBox.SelectedIndex = selectedIndex;
                }
            }
        }

        /// <summary>
        /// ロード完了イベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">ルーティングイベント引数</param>
        private void CustomScrollBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (scrollViewer != null && listBox != null)
            {
                InitializeListBoxSettings();
                int selectedIndex = listBox.SelectedIndex;
                // An index past the largest reachable offset (ExtentWidth minus ViewportWidth)
                // cannot be the first visible item, so the matching index in the first copy is
                // used. With extent 10, viewport 3 and 5 distinct items, selection 8 scrolls to 3.
                if (selectedIndex > (scrollViewer.ExtentWidth - scrollViewer.ViewportWidth))
                {
                    selectedIndex -= listBoxItemsCount;
                }
                scrollViewer.ScrollToHorizontalOffset(selectedIndex);
            }
        }

        /// <summary>
        /// 表示範囲内で最も先頭に近い選択肢インデックスを取得(なければ-1を返す)
        /// </summary>
        /// <param name="adjustment">選択肢インデックスの推定位置との差分</param>
        /// <returns>選択肢インデックス</returns>
        private int GetSelectedIndexInView(int adjustment = 0)
        {
            if(scrollViewer != null && listBox!=null)
            {
                InitializeListBoxSettings();
                // Candidates are tried as sel minus n, sel, then sel plus n, so the earliest copy
                // inside the window wins. A nonzero adjustment shifts the window, letting a caller
                // test the view one copy further on or back without scrolling. It returns -1 when
                // nothing fits or the viewer or list is missing.
                foreach(var index in selectedItemIndexes)
                {
                    if(firstIndexInViewPort + adjustment <= index && index <= lastIndexInViewPort + adjustment)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// リストの設定の初期化
        /// </summary>
        private void InitializeListBoxSettings()
        {
            // Items are treated as two copies of the same choices, so an odd count rounds down: 11
            // items give 5 distinct choices and a thresholdDistance of 2.
            listBoxItemsCount = listBox!.Items.Count / 2;
            thresholdDistance = listBoxItemsCount / 2;
        }
    }
}
