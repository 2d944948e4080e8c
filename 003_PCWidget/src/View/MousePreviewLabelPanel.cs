/*
 * Arranges the label, button image and optional base image for a single mouse button preview. The
 * button is chosen by the KeyCode attached property read from the panel itself, not from each
 * child. A table built once in the static constructor holds a 16×16 label rectangle for each key.
 * ArrangeOverride handles each child by its type: a TextBlock goes in the label slot, a
 * MouseButtonImage fills the panel, and an Image named "buttonBase" is placed only for
 * MIDDLE_BUTTON.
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
    public class MousePreviewLabelPanel : Panel
    {
        /// <summary>
        /// Size of the base image when it is placed for the middle button; it is set in the static
        /// constructor.
        /// </summary>
        private static readonly Size BUTTON_BASE_SIZE;

        public static readonly DependencyProperty KeyCodeProperty = DependencyProperty.RegisterAttached(
            "KeyCode",
            typeof(BUTTONS),
            typeof(MousePreviewLabelPanel),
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
        /// Triggers a new arrange only when the element's visual parent is a
        /// MousePreviewLabelPanel.
        /// </summary>
        private static void OnKeyCodeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is UIElement element && VisualTreeHelper.GetParent(element) is MousePreviewLabelPanel mousePreviewLabelPanel)
            {
                mousePreviewLabelPanel.InvalidateArrange();
            }
        }

        private static readonly Dictionary<BUTTONS, Rect> labelLayoutTable = new Dictionary<BUTTONS, Rect>();

        static MousePreviewLabelPanel()
        {
            // Assigned before the table loop runs; GetBaseButtonRect reads this value later,
            // during arrange.
            BUTTON_BASE_SIZE = new Size(480.0, 320.0);
            for (BUTTONS button = BUTTONS.LEFT_BUTTON; (byte)button <= 5; button++)
            {
                Rect labelRect = GetLabelRect(button);
                labelLayoutTable.Add(button, labelRect);
            }
        }

        /// <summary>
        /// Measures every child with the full available size and claims that size; with no children
        /// the result stays at zero.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = default(Size);
            foreach (UIElement internalChild in InternalChildren)
            {
                size = availableSize;
                internalChild.Measure(availableSize);
            }

            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement internalChild in InternalChildren)
            {
                // The key is read from this panel, so every child is laid out for the same button.
                var keyCode = GetKeyCode(this);
                var valueOrNewValue = labelLayoutTable.GetValueOrNewValue(keyCode);
                if (internalChild is TextBlock)
                {
                    internalChild.Arrange(valueOrNewValue);
                    continue;
                }

                if (internalChild is MouseButtonImage)
                {
                    // The button image fills the whole arranged area of the panel.
                    internalChild.Arrange(new Rect(new Point(0.0, 0.0), finalSize));
                    continue;
                }

                // For any other key the base image is not arranged at all. Children of other types
                // are never arranged.
                if (internalChild is Image image && image.Name == "buttonBase" && BUTTONS.MIDDLE_BUTTON == keyCode)
                {
                    internalChild.Arrange(GetBaseButtonRect());
                }
            }

            return finalSize;
        }

        /// <summary>
        /// Gives each key a 16×16 label box at a fixed offset; for example, LEFT_BUTTON gives the
        /// rectangle (29, 84.5, 16, 16). Keys without a case get the box at the origin.
        /// </summary>
        private static Rect GetLabelRect(BUTTONS button)
        {
            (double X, double Y) tuple = button switch
            {
                BUTTONS.LEFT_BUTTON => (29.0, 84.5),
                BUTTONS.RIGHT_BUTTON => (29.0, 84.5),
                BUTTONS.MIDDLE_BUTTON => (2.0, 12.0),
                BUTTONS.SIDE_BUTTON1 => (29.0, 2.25),
                BUTTONS.SIDE_BUTTON2 => (23.0, 7.500000000000001),
                _ => (X: 0.0, Y: 0.0)
            };
            var topLeft = new Point(tuple.X, tuple.Y);
            Size size = new Size(16.0, 16.0);
            return new Rect(topLeft, size);
        }

        /// <summary>
        /// The offset (-230, -44) is the negative of MIDDLE_BUTTON's top-left in MousePanel, (230,
        /// 44). That moves the 480×320 base image so the middle-button point lands on this panel's
        /// origin.
        /// </summary>
        private static Rect GetBaseButtonRect()
        {
            (double X, double Y) tuple = (X: -230.0, Y: -44.0);
            var topLeft = new Point(tuple.X, tuple.Y);
            return new Rect(topLeft, BUTTON_BASE_SIZE);
        }
    }
}
