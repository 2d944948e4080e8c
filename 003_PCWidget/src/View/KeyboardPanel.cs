/*
 * Lays out key children at fixed rectangles. Each child's attached Location picks a Rect from the
 * table a subclass supplies, and a child whose Rect lacks positive width and height is collapsed
 * instead of arranged. The panel always reports 752 by 290, the 756 by 294 area less the border on
 * each side, whatever space it is offered. Changing a child's Location re-arranges its parent
 * panel, and GetY gives subclasses the top edge of the row a location falls in.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCWidget.View
{
    public abstract class KeyboardPanel : Panel
    {
        public static readonly Thickness BORDER_THICKNESS = new(2);

        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(USB_KEY_LOCATION_TABLE), typeof(KeyboardPanel), new FrameworkPropertyMetadata(USB_KEY_LOCATION_TABLE.UNDEFINED, OnLocationChanged));

        /// <summary>
        /// Width 756 - (2 + 2) = 752 and height 294 - (2 + 2) = 290.
        /// </summary>
        private static readonly Size SIZE = new Size(
            756 - (BORDER_THICKNESS.Left + BORDER_THICKNESS.Right), 
            294 - (BORDER_THICKNESS.Top + BORDER_THICKNESS.Bottom));

        protected abstract Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable();

        public static USB_KEY_LOCATION_TABLE GetLocation(DependencyObject obj)
        {
            return (USB_KEY_LOCATION_TABLE)obj.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject obj, USB_KEY_LOCATION_TABLE value)
        {
            obj.SetValue(LocationProperty, value);
        }

        private static void OnLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is UIElement element)
            {
                if (VisualTreeHelper.GetParent(element) is KeyboardPanel panel)
                {
                    panel.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Returns the fixed size without measuring any child.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return SIZE;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach(UIElement child in InternalChildren)
            {
                var location = GetLocation(child);

                Visibility visibility = Visibility.Visible;

                var rect = GetLocationTable().GetValueOrNewValue(location);

                if (rect.Width > 0 && rect.Height > 0)
                {
                    child.Arrange(rect);
                }
                else
                {
                    visibility = Visibility.Collapsed;
                }

                // Visibility is reassigned on every pass, so a collapsed child shows again once
                // its location maps to a real Rect.
                child.Visibility = visibility;
            }

            return SIZE;
        }

        /// <summary>
        /// Gives row tops by the location's byte value: 0–12 give 16, 15–29 give 66, 32–46 give
        /// 110, 49–60 or PAGE_UP give 154, 62–74 or PAGE_DOWN give 198, 75–85 except RESERVED_5
        /// give 242; byte 20, for instance, gives 66. The ranges are tested first, so VOLUME_UP
        /// gets 14 only when its byte lies outside them. Anything else yields NaN, which callers
        /// treat as no position.
        /// </summary>
        protected static double GetY(USB_KEY_LOCATION_TABLE location)
        {
            if (0 <= (byte)location && (byte)location <= 12)
            {
                return 16;
            }
            else if (15 <= (byte)location && (byte)location <= 29)
            {
                return 66;
            }
            else if (32 <= (byte)location && (byte)location <= 46)
            {
                return 110;
            }
            else if (49 <= (byte)location && (byte)location <= 60 || USB_KEY_LOCATION_TABLE.PAGE_UP == location)
            {
                return 154;
            }
            else if (62 <= (byte)location && (byte)location <= 74 || USB_KEY_LOCATION_TABLE.PAGE_DOWN == location)
            {
                return 198;
            }
            else if (75 <= (byte)location && (byte)location <= 85 && location != USB_KEY_LOCATION_TABLE.RESERVED_5)
            {
                return 242;
            }
            else if (USB_KEY_LOCATION_TABLE.VOLUME_UP == location)
            {
                return 14;
            }

            return double.NaN;
        }
    }
}
