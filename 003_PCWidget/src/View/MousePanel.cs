/*
 * Lays out children over a fixed 1032×320 area, placing each child at a hard-coded rectangle
 * chosen by the KeyCode attached property set on that child. A static constructor fills a lookup
 * table once from GetRect, and ArrangeOverride only reads that table. Changing a child's KeyCode
 * makes the panel re-run arrange, so children move without being re-added. Measurement ignores the
 * children and the available space and always reports the fixed size.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace PCWidget.View
{
    public class MousePanel : Panel
    {
        /// <summary>
        /// Attached property set on each child to pick its slot; its default is the zero value of
        /// BUTTONS.
        /// </summary>
        public static readonly DependencyProperty KeyCodeProperty = DependencyProperty.RegisterAttached(
            "KeyCode",
            typeof(BUTTONS),
            typeof(MousePanel),
            new FrameworkPropertyMetadata(OnKeyCodeChanged));

        public static BUTTONS GetKeyCode(DependencyObject obj)
        {
            return (BUTTONS)obj.GetValue(KeyCodeProperty);
        }

        public static void SetKeyCode(DependencyObject obj, BUTTONS value)
        {
            obj.SetValue(KeyCodeProperty, value);
        }

        /// <summary>
        /// Re-arranges only when the element's direct visual parent is a MousePanel; elsewhere the
        /// value is stored but has no layout effect.
        /// </summary>
        private static void OnKeyCodeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is UIElement element && VisualTreeHelper.GetParent(element) is MousePanel mousePanel)
            {
                mousePanel.InvalidateArrange();
            }
        }

        private static readonly Size SIZE = new Size(1032.0, 320.0);
        /// <summary>
        /// Filled once by the static constructor and shared, read-only afterwards, by every
        /// MousePanel instance.
        /// </summary>
        private static readonly Dictionary<BUTTONS, Rect> layoutTable = new Dictionary<BUTTONS, Rect>();

        static MousePanel()
        {
            // Covers every BUTTONS value from LEFT_BUTTON up to byte value 5, so any key in that
            // range has a table entry.
            for (BUTTONS button = BUTTONS.LEFT_BUTTON; (byte)button <= 5; button++)
            {
                Rect rect = GetRect(button);
                layoutTable.Add(button, rect);
            }
        }

        /// <summary>
        /// Returns the fixed size without measuring the children, so the panel never grows or
        /// shrinks with its content or container.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return SIZE;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement internalChild in base.InternalChildren)
            {
                BUTTONS keyCode = GetKeyCode(internalChild);
                // The rectangle comes from the shared table through the GetValueOrNewValue
                // extension, keyed by the child's own KeyCode.
                Rect valueOrNewValue = layoutTable.GetValueOrNewValue(keyCode);
                internalChild.Arrange(valueOrNewValue);
            }

            return SIZE;
        }

        /// <summary>
        /// Builds the rectangle from a top-left point and a size. For example, LEFT_BUTTON gives
        /// (168, 9.5) and 72×144, so it spans x 168–240 and meets RIGHT_BUTTON, which starts at x
        /// 240. Any other key gets a zero rectangle at the origin.
        /// </summary>
        private static Rect GetRect(BUTTONS button)
        {
            var topLeft = button switch
            {
                BUTTONS.LEFT_BUTTON => new Point(168, 9.5),
                BUTTONS.RIGHT_BUTTON => new Point(240, 9.5),
                BUTTONS.MIDDLE_BUTTON => new Point(230, 44),
                BUTTONS.SIDE_BUTTON1 => new Point(728, 141),
                BUTTONS.SIDE_BUTTON2 => new Point(775, 141),
                _ => new Point(0, 0)
            };
            var size = button switch
            {
                BUTTONS.LEFT_BUTTON => new Size(72, 144),
                BUTTONS.RIGHT_BUTTON => new Size(72, 144),
                BUTTONS.MIDDLE_BUTTON => new Size(20, 64),
                BUTTONS.SIDE_BUTTON1 => new Size(67, 21),
                BUTTONS.SIDE_BUTTON2 => new Size(64, 32),
                _ => new Size(0, 0)
            };
            return new Rect(topLeft, size);
        }
    }
}
