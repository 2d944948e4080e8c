/*
 * Draws a filled, outlined selection rectangle over the adorned element and tests other elements
 * against it. The caller pushes each new rectangle through UpdateDragRectangle, which repaints,
 * and then asks whether a given element or bounds overlap it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCWidget.UIAdorner
{
    /// <summary>
    /// Keyboard　EnduranceSetting画面で矩形に囲われたキーを選択するためのアドーナー。
    /// KeyboardEnduranceUserControlから高速キートリガーより先に作成されるため、先に表示されるようAdornerLayerの先頭に追加する必要がある。
    /// </summary>
    internal class RectSelectorAdorner : Adorner
    {
        private Rect _dragRectangle;
        private Color _rectBorderColor = Colors.Purple;
        /// <summary>
        /// An alpha of 119 out of 255 keeps the fill partly transparent, so the keys underneath
        /// stay visible.
        /// </summary>
        private Color _rectBackGroundColor = Color.FromArgb(119, 170, 00, 255);

        public RectSelectorAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }
        public void UpdateDragRectangle(Rect rectangle)
        {
            _dragRectangle = rectangle;
            // The rectangle is only repainted when it changes; rendering reads the stored field.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Pen pen = new Pen(new SolidColorBrush(_rectBorderColor), 1);
            SolidColorBrush backgroundBrush = new SolidColorBrush(_rectBackGroundColor);
            drawingContext.DrawRectangle(backgroundBrush, pen, _dragRectangle);
        }

        public bool IsElementWithinRectangle(FrameworkElement element)
        {
            if (element == null)
            {
                return false;
            }

            // The element must be a descendant of the adorned element, otherwise
            // TransformToAncestor throws. Its bounds are converted into the adorned element's
            // coordinates, the same space as the drag rectangle.
            var childBounds = element.TransformToAncestor(AdornedElement).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            return IsElementWithinRectangle(childBounds);
        }

        public bool IsElementWithinRectangle(Rect rect)
        {
            // Any overlap counts, including partial overlap, so an element does not have to lie
            // wholly inside the rectangle.
            return _dragRectangle.IntersectsWith(rect);
        }
    }
}
