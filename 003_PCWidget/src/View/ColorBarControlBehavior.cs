using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace PCWidget.View
{
    /// <summary>
    /// ColorBarコントロール用の共通処理Behaviorクラス
    /// </summary>
    public class ColorBarControlBehavior : Behavior<Thumb>
    {
        /// <summary>
        /// PointUpdateCommandのDependencyProperty
        /// </summary>
        public static readonly DependencyProperty PointUpdateCommandProperty =
            DependencyProperty.Register(nameof(PointUpdateCommand),
                                        typeof(ICommand),
                                        typeof(ColorBarControlBehavior),
                                        new PropertyMetadata(null));
        /// <summary>
        /// PointUpdateCommand
        /// </summary>
        public ICommand PointUpdateCommand
        {
            get { return (ICommand)GetValue(PointUpdateCommandProperty); }
            set { SetValue(PointUpdateCommandProperty, value); }
        }
        /// <summary>
        /// PointMovingCompleteCommandのDependencyProperty
        /// </summary>
        public static readonly DependencyProperty PointMovingCompleteCommandProperty =
            DependencyProperty.Register(nameof(PointMovingCompleteCommand),
                                        typeof(ICommand),
                                        typeof(ColorBarControlBehavior),
                                        new PropertyMetadata(null));
        /// <summary>
        /// PointMovingCompleteCommand
        /// </summary>
        public ICommand PointMovingCompleteCommand
        {
            get { return (ICommand)GetValue(PointMovingCompleteCommandProperty); }
            set { SetValue(PointMovingCompleteCommandProperty, value); }
        }
        /// <summary>
        /// カーソルの位置調整値
        /// </summary>
        private const double CURSOR_AJUSTMENT_VALUE = 2.7;
        /// <summary>
        /// Behaviorのアタッチ処理
        /// </summary>
        protected override void OnAttached()
        {
            // Handlers are wired only here, so commands bound after attach never get their events;
            // OnDetaching must see the same commands and parents to remove what was added.
            base.OnAttached();
            if (AssociatedObject != null)
            {
                var hsbColorBar = FindParent<HSBColorBar>(AssociatedObject);
                var otherColorBarParentCanvas = FindParent<Canvas>(AssociatedObject);
                // Passes when only an HSBColorBar ancestor exists, yet the Canvas-dependent lines
                // below still dereference otherColorBarParentCanvas.
                if (hsbColorBar is not null || otherColorBarParentCanvas is not null)
                {
                    if (AssociatedObject.Parent is Panel parentPanel)
                    {
                        // PanelのLeftButtonUpイベントを登録
                        parentPanel.PreviewMouseLeftButtonUp += Panel_PreviewMouseLeftButtonUp;
                    }
                    // Every move path (click, colour-bar drag, thumb drag, arrow keys) hangs off
                    // PointUpdateCommand, so without it the cursor cannot be moved by this
                    // behavior at all.
                    if (PointUpdateCommand is not null)
                    {
                        // CanvasのMouseLeftButtonDownイベントを登録
                        otherColorBarParentCanvas.MouseLeftButtonDown += Canvas_PreviewMouseLeftButtonDown;
                        // ColorBarのPreviewMouseMoveイベントを登録
                        if (hsbColorBar is not null)
                        {
                            hsbColorBar.PreviewMouseMove += ColorBar_PreviewMouseMove;
                        }
                        // CursorのDragDeltaイベント
                        AssociatedObject.DragDelta += Thumb_DragDelta;
                        // CursorのPreviewKeyDownイベントを登録
                        AssociatedObject.PreviewKeyDown += Thumb_PreviewKeyDown;
                    }
                    // Finish notifications come from three sources: mouse release on the canvas,
                    // arrow-key release and the end of a thumb drag. The canvas release also frees
                    // the mouse capture taken on press or move, so it is wired for either command.
                    if (PointUpdateCommand is not null || PointMovingCompleteCommand is not null)
                    {
                        otherColorBarParentCanvas.MouseLeftButtonUp += Canvas_PreviewMouseLeftButtonUp;
                    }
                    if (PointMovingCompleteCommand is not null)
                    {
                        AssociatedObject.KeyUp += Thumb_KeyUp;
                        AssociatedObject.DragCompleted += Thumb_ThumbDragCompleted;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Behaviorのデタッチ処理
        /// </summary>
        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                // Parents are looked up again rather than kept from attach, so unsubscribing only
                // reaches the same objects while the visual tree is unchanged.
                var hsbColorBar = FindParent<HSBColorBar>(AssociatedObject);
                var otherColorBarParentCanvas = FindParent<Canvas>(AssociatedObject);
                if (hsbColorBar is not null || otherColorBarParentCanvas is not null)
                {
                    if (AssociatedObject.Parent is Panel parentPanel)
                    {
                        // PanelのLeftButtonUpイベントを破棄
                        parentPanel.PreviewMouseLeftButtonUp -= Panel_PreviewMouseLeftButtonUp;
                    }
                    if (PointUpdateCommand is not null)
                    {
                        // CanvasのMouseLeftButtonDownイベントを破棄
                        otherColorBarParentCanvas.MouseLeftButtonDown -= Canvas_PreviewMouseLeftButtonDown;
                        // ColorBarのPreviewMouseMoveイベントを破棄
                        if (hsbColorBar is not null)
                        {
                            hsbColorBar.PreviewMouseMove -= ColorBar_PreviewMouseMove;
                        }
                        // CursorのDragDeltaイベント
                        AssociatedObject.DragDelta -= Thumb_DragDelta;
                        // CursorのPreviewKeyDownイベントを破棄
                        AssociatedObject.PreviewKeyDown -= Thumb_PreviewKeyDown;
                    }
                    if (PointUpdateCommand is not null || PointMovingCompleteCommand is not null)
                    {
                        otherColorBarParentCanvas.MouseLeftButtonUp -= Canvas_PreviewMouseLeftButtonUp;
                    }
                    if (PointMovingCompleteCommand is not null)
                    {
                        AssociatedObject.KeyUp -= Thumb_KeyUp;
                        AssociatedObject.DragCompleted -= Thumb_ThumbDragCompleted;
                    }
                }
            }
            base.OnDetaching();
        }
        /// <summary>
        /// ColorBarのPreviewMouseMove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorBar_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var colorBar = sender as FrameworkElement;
            if (colorBar is not null)
            {
                // The sender may itself be the Canvas; otherwise the first Canvas below it is
                // used, and the position is taken relative to that Canvas.
                var canvas = colorBar as Canvas ?? colorBar.GetChildOfType<Canvas>();
                if (canvas is not null && e.LeftButton == MouseButtonState.Pressed)
                {
                    Point position = e.GetPosition(canvas);
                    ExecuteMouseDragPointUpdateCommand(canvas, position.X, position.Y, e);
                    // Capturing keeps move events coming while the button is held and the pointer
                    // leaves the bar; the release handler on the canvas frees the capture.
                    if (!canvas.IsMouseCaptured)
                    {
                        canvas.CaptureMouse();
                    }
                }
            }
        }
        /// <summary>
        /// CursorのDragDelta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is Thumb thumb)
            {
                var canvas = FindParent<Canvas>(thumb);
                if (canvas is not null)
                {
                    // The new position is the thumb's current Canvas offset plus the drag delta,
                    // for example Left 40 with HorizontalChange 3 gives 43 before the clamp.
                    double left = Canvas.GetLeft(AssociatedObject) + e.HorizontalChange;
                    double top = Canvas.GetTop(AssociatedObject) + e.VerticalChange;
                    ExecuteMouseDragPointUpdateCommand(canvas, left, top, e);
                }
            }
        }
        /// <summary>
        /// ドラッグ操作々の位置情報更新Commandを実行
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="e"></param>
        private void ExecuteMouseDragPointUpdateCommand(Canvas canvas, double left, double top, EventArgs e)
        {
            // The thumb moved is the first Thumb found under the canvas, not necessarily
            // AssociatedObject, and the position goes through the same offset and clamp as clicks.
            var thumb = canvas.GetChildOfType<Thumb>();
            if (thumb is not null)
            {
                var point = GetUpdatePoint(canvas, left, top);
                Canvas.SetLeft(thumb, point.X);
                Canvas.SetTop(thumb, point.Y);
            }

            var command = PointUpdateCommand;
            if (command is not null)
            {
                // CanExecute gets the event args but Execute gets null, so the command must read
                // the new position from the view or its bindings rather than from its parameter.
                if (command.CanExecute(e))
                {
                    command.Execute(null);
                }
            }
        }
        /// <summary>
        /// Cursor上のPreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // FindParent may return null, and GetChildOfType is then called on it before the null
            // check below.
            if (sender is Thumb thumb)
            {
                // カーソルの移動可能範囲のサイズを取得するために、Cursorの親Canvasを取得する。
                var canvas = FindParent<Canvas>(thumb);
                // カーソルの移動可能範囲のサイズを取得するため、
                // ColorBarのImageを子要素から取得する。
                var colorBarImage = canvas.GetChildOfType<Image>();
                bool isMoveCursor = false;
                if (colorBarImage is not null && canvas is not null)
                {
                    double left = Canvas.GetLeft(AssociatedObject);
                    double top = Canvas.GetTop(AssociatedObject);
                    if (IsValidKey(e.Key))
                    {
                        // Arrow keys move one unit per press and bypass GetUpdatePoint, so no
                        // cursor offset or margin correction is applied to key moves.
                        double leftMargin = 1;
                        double topMargin = 1;
                        // 移動操作
                        switch (e.Key)
                        {
                            // カーソルの上移動
                            case Key.Up:
                                if (0 < top)
                                {
                                    isMoveCursor = true;
                                    Canvas.SetTop(AssociatedObject, top - topMargin);
                                }
                                break;
                            // カーソルの下移動
                            case Key.Down:
                                // Down is allowed only while top + 1 stays below the image height,
                                // for example height 100 stops the cursor at 99.
                                if (colorBarImage.ActualHeight > top + 1)
                                {
                                    isMoveCursor = true;
                                    Canvas.SetTop(AssociatedObject, top + leftMargin);
                                }
                                break;
                            // カーソルの左移動
                            case Key.Left:
                                if (0 < left)
                                {
                                    isMoveCursor = true;
                                    Canvas.SetLeft(AssociatedObject, left - topMargin);
                                }
                                break;
                            // カーソルの右
                            case Key.Right:
                                if (colorBarImage.ActualWidth > left + 1)
                                {
                                    isMoveCursor = true;
                                    Canvas.SetLeft(AssociatedObject, left + leftMargin);
                                }
                                break;
                        }
                        // Cursorを移動した場合は、PointUpdateCommandを実行する。
                        if (isMoveCursor)
                        {
                            var command = PointUpdateCommand;
                            if (command is not null && command.CanExecute(e))
                            {
                                command.Execute(null);
                            }
                        }
                        // Marked handled for any arrow key even at an edge, so arrows never reach
                        // parent controls or move focus while the cursor has focus.
                        e.Handled = true;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// PointMovingCompleteCommandを設定する
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetPointMovingCompleteCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PointMovingCompleteCommandProperty, value);
        }
        /// <summary>
        /// PointMovingCompleteCommandを取得する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICommand GetPointMovingCompleteCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(PointMovingCompleteCommandProperty);
        }
        /// <summary>
        /// カーソルの親Canvas(カーソルの移動可能範囲)上のPointUpdateCommandを実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var otherColorBarParentCanvas = sender as Canvas;
            if (otherColorBarParentCanvas is not null)
            {
                var mousePositon = e.GetPosition(otherColorBarParentCanvas);
                ExecuteMouseDragPointUpdateCommand(otherColorBarParentCanvas, mousePositon.X, mousePositon.Y, e);
                if (!otherColorBarParentCanvas.IsMouseCaptured)
                {
                    otherColorBarParentCanvas.CaptureMouse();
                }
                e.Handled = true;
            }
            return;
        }
        /// <summary>
        /// カーソルの移動可能範囲上のマウスPreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var parentCanvas = sender as Canvas;
            if (parentCanvas is not null)
            {
                var movingCompleteCommand = PointMovingCompleteCommand;
                // The finished position is passed as the parameter here, after the same offset and
                // clamp used for moves, unlike the key and drag paths which pass null.
                if (movingCompleteCommand is not null && movingCompleteCommand.CanExecute(null))
                {
                    var mousePositon = e.GetPosition(parentCanvas);
                    movingCompleteCommand.Execute(GetUpdatePoint(parentCanvas, mousePositon.X, mousePositon.Y));
                    e.Handled = true;
                }
                if (parentCanvas.IsMouseCaptured)
                {
                    parentCanvas.ReleaseMouseCapture();
                }
            }
            return;
        }
        /// <summary>
        /// カーソル上のKeyUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_KeyUp(object sender, KeyEventArgs e)
        {
            var thumb = sender as Thumb;
            if (thumb is not null)
            {
                var canvas = FindParent<Canvas>(thumb);
                if (canvas is not null)
                {
                    // Non-arrow keys are still marked handled below while a parent Canvas exists.
                    if (IsValidKey(e.Key))
                    {
                        var movingCompleteCommand = PointMovingCompleteCommand;
                        if (movingCompleteCommand is not null && movingCompleteCommand.CanExecute(e))
                        {
                            movingCompleteCommand.Execute(null);
                        }
                    }
                    e.Handled = true;
                }
            }
            return;
        }
        /// <summary>
        /// Cursorのマウスドラッグ終了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is Thumb thumb)
            {
                var canvas = FindParent<Canvas>(thumb);
                if (canvas is not null)
                {
                    var movingCompleteCommand = PointMovingCompleteCommand;
                    if (movingCompleteCommand is not null && movingCompleteCommand.CanExecute(e))
                    {
                        movingCompleteCommand.Execute(null);
                    }
                }
            }
            return;
        }
        /// <summary>
        /// PanelのPreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Panel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Cursorにフォーカスを当てる
            Keyboard.Focus(AssociatedObject);
            return;
        }
        /// <summary>
        /// InputKeyの有効判定
        /// </summary>
        /// <param name="inputKey"></param>
        /// <returns></returns>
        private static bool IsValidKey(Key inputKey)
        {
            bool result = false;
            switch (inputKey)
            {
                // カーソルの上移動
                case Key.Up:
                // カーソルの下移動
                case Key.Down:
                // カーソルの左移動
                case Key.Left:
                // カーソルの右移動
                case Key.Right:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
        /// <summary>
        /// ILuminousityValue値更新用Pointを返却
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        private static Point GetUpdatePoint(Canvas canvas, double left, double top)
        {
            // ColorBarのImageはContext可能範囲の外枠と移動操作可能範囲の情報を含んでいるため、
            // Canvas.ActualWidthは使用せず、子要素のImageから情報を最を取得する
            var colorBarImage = canvas.GetChildOfType<Image>();
            // Cursor位置情報のAjustment処理
            (left, top) = GetColorBarCursorAjustmentPoint(left, top);
            // 合成色Faceに重ならないようにMarginを調整する。
            // Canvasには、ColorBarCustomizeControl.xamlでスタイルを上記で設定しているが、
            // コントロール外からこのControlを利用したさい、スタイルが設定されていない場合は
            // isMoveCursorの判定処理が正しくならないため、ここでは値を直持ちさせる。
            left += canvas.Margin.Left / 2;
            top += canvas.Margin.Top / 2;

            // 0座標線上で、「-」動作されたさい、Cursorが半分上移動し表示がおかしくなるため、
            // 0座標の場合は、top,leftを0に戻す。
            if (1 > left)
            {
                left = 0;
            }
            if (1 > top)
            {
                top = 0;
            }
            // 右下、各値最大値判定
            if (colorBarImage.ActualWidth < left)
            {
                left = colorBarImage.ActualWidth - 1;
            }
            if (colorBarImage.ActualHeight < top)
            {
                top = colorBarImage.ActualHeight - 1;
            }
            return new Point(left, top);
        }
        /// <summary>
        /// ColorBar上のカーソル表示位置調整
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        private static (double left, double top) GetColorBarCursorAjustmentPoint(double left, double top)
        {
            // CursorのCanvas.Leftは、
            // Canvas.ActualWidthのWidth領域を超えたり、
            // Canvas.ActualHeightのHeight領域を超えたりした場合は、表示が切れてしまうため、
            // 正しい位置にCursorが表示されるよう調整する
            left = left - CURSOR_AJUSTMENT_VALUE;
            top = top - CURSOR_AJUSTMENT_VALUE;
            return (left, top);
        }
        /// <summary>
        /// DependencyObjectから親要素を探索する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        private static T? FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // The search starts at the parent, so the element itself is never returned even if it
            // is a T; null comes back when no ancestor matches.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent is not null)
            {
                if (parent is T tParent)
                {
                    return tParent;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
            }
            return null;
        }
    }
}
