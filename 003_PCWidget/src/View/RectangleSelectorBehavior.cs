/*
 * Turns left-button drags on a Canvas into a rubber-band selection over the ListBox items placed
 * on it. A press, when the DataContext reports selecting is available, records the start point,
 * caches the bounds of each realized ListBoxItem in canvas coordinates and puts a fresh
 * RectSelectorAdorner on the AdornerLayer. Later moves beyond the drag threshold capture the
 * mouse, redraw the rectangle clamped to the canvas and tell each cached item's DataContext
 * whether it is inside. Release removes the adorner, cache and capture and posts the
 * end-of-selection notice. The AdornerLayer is only read once the canvas has loaded, so until then
 * presses create no adorner.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.UIAdorner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace PCWidget.View
{
    /// <summary>
    /// ListBox 矩形選択に使用するBehavior
	/// remarks :
	///     1. ListBoxを継承したActionOnVisibleItemsListboxと組み合わせて使用する
	///     2. Key入力侍機画面用に実装したBehavior
    /// </summary>
    public class RectangleSelectorBehavior : Behavior<Canvas>, IDisposable
    {
        #region メンバー

        /// <summary>
        /// Non-null only from a press that created it until release; OnPreviewMouseMove treats it
        /// as the sign that a rectangle drag is in progress.
        /// </summary>
        private RectSelectorAdorner? _rectSelectorAdorner;
        /// <summary>
        /// Stays null until the canvas has loaded; while it is null, Dispose removes nothing and
        /// the press handler creates no adorner.
        /// </summary>
        private AdornerLayer? _adornerLayer;
        /// <summary>
        /// Taken in AssociatedObject coordinates at the press and used as the fixed corner of the
        /// rectangle for the whole drag.
        /// </summary>
        private Point _rectSelectorAdornerStartPoint;
        /// <summary>
        /// Keyed by container, so each realized item has one entry; filled on press, read on every
        /// move and set to null on release.
        /// </summary>
        private Dictionary<ListBoxItem, Rect>? itemBoundsCache;

        // ListBox.SelectionMode="Multiple" だと、マウスのドラッグイベントが始まった時点で選択をクリアしてしまうため、その必要がないと判断される距離の定義
        private readonly double RANGE_IS_DRAG = 10.0;

        #endregion

        #region 公開メソッド

        /// <summary>
        /// AssociatedObject（Canvas）に紐づくイベントハンドラの登録
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;

            // When the behavior is attached to a canvas that has already loaded, Loaded will not
            // fire again, so the layer is fetched right away.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(AssociatedObject, null);
            }
            else
            {
                AssociatedObject.Loaded += OnLoaded;
            }
        }

        /// <summary>
        /// AssociatedObject（Canvas）に紐づくイベントハンドラの解除（デタッチ）
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            // Unsubscribing is harmless when the already-loaded branch was taken and Loaded was
            // never subscribed.
            AssociatedObject.Loaded -= OnLoaded;
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// AdornerLayerはロード後でないと取得できないため、
        /// Loadedイベントを拾ってAdornerLayerを取得する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
        }

        /// <summary>
        /// マウス左ボタン放した時の挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AssociatedObject.ReleaseMouseCapture();
            // Removes the RectSelectorAdorner instances from the layer; this runs on every
            // release, including plain clicks that never reached the drag threshold.
            Dispose();

            // 矩形選択の終了を通知する
            Application.Current.Dispatcher.InvokeAsync(
            new Action(() =>
            {
                // Runs later at Background priority, so IsSelectingAvailable is checked as it
                // stands then; the false notice is posted on every release, even when no true
                // notice was sent.
                if (AssociatedObject.DataContext is IRectangleSelectingDataContext dcMain && dcMain.IsSelectingAvailable())
                {
                    dcMain.OnSelectingChanged(false);
                }
            }
            ), DispatcherPriority.Background);

            // キャッシュのクリア
            itemBoundsCache?.Clear();
            // Nulling the adorner reference as well makes further moves take the early exit until
            // the next press.
            itemBoundsCache = null;
            _rectSelectorAdorner = null;
        }

        /// <summary>
        /// マウスカーソル押して動かしたときの挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // ドラッグ中ではない状態でも呼び出されるのでその場合はインスタンスを破棄して抜ける
            // ウィンドウ以外部(キャンバス外)でボタンを離した場合
            if (_rectSelectorAdorner == null || Mouse.LeftButton != MouseButtonState.Pressed)
            {
                // Only adorners are removed here; the cache and start point are left for the
                // release handler.
                Dispose();
                return;
            }

            // Can lie outside the canvas, with negative or oversized values, once the mouse is
            // captured.
            Point nullableCurrentPoint = e.GetPosition(AssociatedObject);

            //ドラッグでの移動が規定量以上の時はドラッグとして判定
            if (DetermineDragFromMovement(nullableCurrentPoint, _rectSelectorAdornerStartPoint))
            {
                // ウィンドウ外でボタンを離したとしても対応できるようにCaptureしておく
                // Captureしていないと OnPreviewMouseLeftButtonUp でイベントが取れなくなる
                if (!AssociatedObject.IsMouseCaptured)
                {
                    // Capture happens only on the first move past the threshold, so
                    // OnSelectingChanged(true) is sent once per drag and moves below the threshold
                    // never capture.
                    AssociatedObject.CaptureMouse();

                    if (AssociatedObject.DataContext is IRectangleSelectingDataContext dcStart)
                    {
                        dcStart.OnSelectingChanged(true);
                    }
                }

                // 選択範囲が画面外に出た時は画面内に強制調整(X値, Y値)
                Point correctedPoint = nullableCurrentPoint;
                double actualWidth = AssociatedObject.ActualWidth;
                double actualHeight = AssociatedObject.ActualHeight;
                // Example: on a canvas 300 wide, pointer X −20 becomes 0 and X 350 becomes 300, so
                // the rectangle never extends past the canvas.
                correctedPoint.X = nullableCurrentPoint.X < 0 ? 0 : nullableCurrentPoint.X;
                correctedPoint.X = correctedPoint.X > actualWidth ? actualWidth : correctedPoint.X;
                correctedPoint.Y = nullableCurrentPoint.Y < 0 ? 0 : nullableCurrentPoint.Y;
                correctedPoint.Y = correctedPoint.Y > actualHeight ? actualHeight : correctedPoint.Y;

                // 選択範囲を現在のカーソルの位置に限定する
                Rect rect = new Rect(_rectSelectorAdornerStartPoint, correctedPoint);
                // Rect's two-point constructor normalizes the corners, so dragging up or left from
                // the start still yields a positive width and height.
                _rectSelectorAdorner?.UpdateDragRectangle(rect);

                // 接触が確認できたアイテムは「ACTIVE 状態」にする
                // リアルタイムで接触を計算するため、ボタン押下直後に取得してキャッシュした画面座標を利用して計算を実行
                if (AssociatedObject.DataContext is IRectangleSelectingDataContext dcMain && dcMain.IsSelectingAvailable() == true)
                {
                    // Hit testing uses the bounds captured at the press rather than live layout,
                    // so an item that scrolls during the drag is tested at its old position.
                    if (itemBoundsCache != null && _rectSelectorAdorner != null)
                    {
                        // ボタン押下直後に取得した画面座標を利用
                        foreach (KeyValuePair<ListBoxItem, Rect> b in itemBoundsCache)
                        {
                            // Items whose DataContext lacks the interface are skipped; every other
                            // cached item is sent Selected or UnSelected on each qualifying move,
                            // not only when its state changes.
                            if (b.Key.DataContext is IRectangleSelectingItemDataContext dc)
                            {
                                if (_rectSelectorAdorner.IsElementWithinRectangle(b.Value))
                                {
                                    dc.Notify(RECTANGLE_SELECT_STATUS.Selected);
                                }
                                else
                                {
                                    dc.Notify(RECTANGLE_SELECT_STATUS.UnSelected);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// マウス左ボタンを押した時の挙動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ボタン押下時に、選択対象Itemの画面座標(画面で現在見えている範囲座標)をキャッシュしておく
            if (AssociatedObject.DataContext is IRectangleSelectingDataContext dcMain && dcMain.IsSelectingAvailable() == true)
            {
                // マウス操作でスクロールしている可能性があるため、画面座標の情報をキャッシュしておく
                CacheItemBounds();

                // Taken in the same canvas coordinates as the cached bounds, so the rectangle and
                // the bounds compare directly.
                _rectSelectorAdornerStartPoint = e.GetPosition(AssociatedObject);

                if (_adornerLayer != null)
                {
                    // 新規にインスタンス化する前に、Adornerをリセットするため
                    Dispose();
                    // Dispose first removes any rectangle left from an earlier press, so only the
                    // new one is on the layer.
                    _rectSelectorAdorner = new RectSelectorAdorner(AssociatedObject);
                    AdornerUtility.AddAdornerToLayer(_adornerLayer, _rectSelectorAdorner);
                }
            }
        }

        /// <summary>
        /// 現在のマウス座標が、開始時のマウス座標から、指定の距離以上離れているか判定
        /// </summary>
        /// <param name="currentPoint">現在のマウス座標</param>
        /// <param name="startPoint">開始時のマウス</param>
        /// <returns></returns>
        private bool DetermineDragFromMovement(Point currentPoint, Point startPoint)
        {
            // Manhattan distance: from (100,100), a pointer at (104,107) gives 4+7=11 and counts
            // as a drag; (103,105) gives 8 and does not yet.
            double resultX = Math.Abs(currentPoint.X - startPoint.X);
            double resultY = Math.Abs(currentPoint.Y - startPoint.Y);
            return (resultX + resultY) >= RANGE_IS_DRAG;
        }

        /// <summary>
        /// ListBox.ItemsSource に指定しているコレクションのオブジェクトに、 RectangleSelectorBehavior を持つItemごとの、ListBoxに対する Item座標(画面座標) 取得してキャッシュしておく
        /// </summary>
        /// <returns></returns>
        private void CacheItemBounds()
        {
            // コレクションに保存済みの場合は、Mouse.LeftButton == MouseButtonState.Pressed になるたびに、同じデータを生成していくため、都度初期化しない
            if (itemBoundsCache == null)
            {
                // Created only when absent; otherwise the existing dictionary is reused and each
                // container's entry is written again.
                itemBoundsCache = new Dictionary<ListBoxItem, Rect>();
            }

            // Only ListBoxes that are direct children of the canvas are scanned.
            foreach (ListBox? listBox in AssociatedObject.Children.OfType<ListBox>())
            {
                foreach (var item in listBox.Items)
                {
                    // Yields null for items without a generated container, such as virtualized
                    // ones off screen, so those never enter the cache.
                    ListBoxItem? container = listBox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    if (container is not null)
                    {
                        // Maps the container's own box from 0,0 to RenderSize through any
                        // transforms into canvas coordinates.
                        Rect containerRelativeBounds = container
                                .TransformToAncestor(AssociatedObject)
                                .TransformBounds(new Rect(new Point(0, 0), container.RenderSize));
                        itemBoundsCache.AddOrUpdate(container, containerRelativeBounds);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// 選択矩形の開放
        /// </summary>
        public void Dispose()
        {
            if (_adornerLayer != null)
            {
                Adorner[] adorners = _adornerLayer.GetAdorners(AssociatedObject);
                // GetAdorners returns null when the element has no adorners at all.
                if (adorners != null)
                {
                    // Only RectSelectorAdorner instances are removed; other adorners on the canvas
                    // stay.
                    foreach (Adorner a in adorners.Reverse().Where(a => a is RectSelectorAdorner))
                    {
                        _adornerLayer.Remove(a);
                    }
                }
            }
        }

        #endregion
    }
}
