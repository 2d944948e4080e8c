/*
 * Builds the shared US layout table once, in the static constructor, by computing a Rect for every
 * location byte from ESC through 90 in ascending order. Each Rect takes its width from GetWidth
 * and its row top from GetY, except ENTER, which is fixed at 154. Its X is either a fixed row
 * start or the previous entry's right edge plus a gap, which is why the table must be filled in
 * order. Locations with no row, or not valid on the US layout, get an empty Rect, which
 * KeyboardPanel collapses.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using System.Collections.Generic;
using System.Windows;

namespace PCWidget.View
{
    public class USKeyboardPanel : KeyboardPanel
    {
        private static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable = new();

        static USKeyboardPanel()
        {
            locationTable.Clear();

            // Incrementing the enum steps one byte at a time, so every byte value up to 90 gets an
            // entry, whether or not it has a name.
            for (USB_KEY_LOCATION_TABLE i = USB_KEY_LOCATION_TABLE.ESC; (byte)i <= 90; i++)
            {
                var rect = GetRect(i);

                locationTable.Add(i, rect);
            }
        }

        protected override Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable()
        {
            return locationTable;
        }

        private static Rect GetRect(USB_KEY_LOCATION_TABLE location)
        {
            double x, y;

            double GetWidth(USB_KEY_LOCATION_TABLE location)
            {
                switch (location)
                {
                    case USB_KEY_LOCATION_TABLE.BACKSPACE:
                        return 76;
                    case USB_KEY_LOCATION_TABLE.TAB:
                    case USB_KEY_LOCATION_TABLE.BACK_SLASH:
                        return 56;
                    case USB_KEY_LOCATION_TABLE.CAP:
                        return 72;
                    case USB_KEY_LOCATION_TABLE.ENTER:
                        return 86;
                    case USB_KEY_LOCATION_TABLE.SHIFT_L:
                        return 86;
                    case USB_KEY_LOCATION_TABLE.SHIFT_R:
                        return 72;
                    case USB_KEY_LOCATION_TABLE.CTRL_L:
                    case USB_KEY_LOCATION_TABLE.WIN_L:
                    case USB_KEY_LOCATION_TABLE.ALT_L:
                        return 48;
                    case USB_KEY_LOCATION_TABLE.SPACE:
                        return 270;
                    case USB_KEY_LOCATION_TABLE.VOLUME_UP:
                        return 42;
                    default:
                        return 36;
                }
            }

            double GetHeight(USB_KEY_LOCATION_TABLE location)
            {
                if (USB_KEY_LOCATION_TABLE.VOLUME_UP == location)
                {
                    return 42;
                }

                return 36;
            }

            double width = GetWidth(location);
            double height = GetHeight(location);

            // These keys start at fixed X positions instead of following the previous entry. Every
            // other key needs the entry one byte below to be in the table already.
            switch (location)
            {
                case USB_KEY_LOCATION_TABLE.ESC:
                case USB_KEY_LOCATION_TABLE.TILDE:
                case USB_KEY_LOCATION_TABLE.TAB:
                case USB_KEY_LOCATION_TABLE.CAP:
                case USB_KEY_LOCATION_TABLE.SHIFT_L:
                case USB_KEY_LOCATION_TABLE.CTRL_L:
                    x = 18;
                    break;
                case USB_KEY_LOCATION_TABLE.F1:
                    x = 94;
                    break;
                case USB_KEY_LOCATION_TABLE.F5:
                    x = 294;
                    break;
                case USB_KEY_LOCATION_TABLE.F9:
                    x = 494;
                    break;
                case USB_KEY_LOCATION_TABLE.VOLUME_UP:
                    x = 699;
                    break;
                case USB_KEY_LOCATION_TABLE.PAGE_UP:
                case USB_KEY_LOCATION_TABLE.PAGE_DOWN:
                    x = 702;
                    break;
                case USB_KEY_LOCATION_TABLE.ALT_R:
                    x = 472;
                    break;
                default:
                    var previousKeyLayoutRect = locationTable[(USB_KEY_LOCATION_TABLE)((byte)location - 1)];
                    // The stored X already has the 2-unit border subtracted, so adding it back
                    // leaves a 10-unit gap: ESC stored at X 16 with width 36 puts a following
                    // default key at x 64, stored at 62. After an empty Rect, X restarts at 12.
                    x = previousKeyLayoutRect.X + previousKeyLayoutRect.Width + 10 + BORDER_THICKNESS.Left;
                    break;
            }

            // ENTER's row is fixed at 154 here instead of coming from GetY.
            if(location == USB_KEY_LOCATION_TABLE.ENTER)
            {
                y = 154;
            }
            else
            {
                y = GetY(location);
            }

            if (double.IsNaN(y))
            {
                return new Rect();
            }

            if(KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.US))
            {
                // Shifting by the border moves the Rect up and left by 2, so a key at y 16 is
                // placed at 14.
                return new Rect(x - BORDER_THICKNESS.Left, y - BORDER_THICKNESS.Top, width, height);
            }

            return new Rect();
        }
    }
}
