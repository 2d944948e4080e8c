/*
 * Builds the UK layout's key rectangles once into a static dictionary, which GetLocationTable
 * returns to the base panel. The static constructor goes through the location enum from ESC to
 * RESERVED_7 and calls GetRect for each. A key that is not pinned is placed 10 units right of the
 * enum's previous key, already in the table. Sizes and pinned positions differ from the JP panel
 * where the layouts differ, such as a 270-wide SPACE and a 46-wide left SHIFT. Keys invalid for
 * UK, or with a NaN row from GetY, are stored as empty rectangles.
 */
using System.Collections.Generic;
using System.Windows;

using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.View
{
    public class UKKeyboardPanel : KeyboardPanel
    {
        private static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable;

        static UKKeyboardPanel()
        {
            locationTable = new();
            locationTable.Clear();
            // Order matters: GetRect looks up location - 1, which must already be present; ESC,
            // the first member, is pinned so it never looks further back.
            for (var k = USB_KEY_LOCATION_TABLE.ESC; k <= USB_KEY_LOCATION_TABLE.RESERVED_7; k++)
            {
                Rect rect = GetRect(k);
                locationTable.Add(k, rect);
            }
        }

        protected override Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable()
        {
            return locationTable;
        }

        private static Rect GetRect(USB_KEY_LOCATION_TABLE location)
        {
            var width = 36.0;
            if (location == USB_KEY_LOCATION_TABLE.BACKSPACE)
            {
                width = 76.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.TAB)
            {
                width = 56.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.BACK_SLASH)
            {
                width = 56.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.CAP)
            {
                width = 72.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.ENTER) || (location == USB_KEY_LOCATION_TABLE.CTRL_R))
            {
                width = 56.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SHIFT_L)
            {
                width = 46.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SHIFT_R)
            {
                width = 64.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.CTRL_L) || (location == USB_KEY_LOCATION_TABLE.WIN_L) || (location == USB_KEY_LOCATION_TABLE.ALT_L))
            {
                width = 48.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SPACE)
            {
                width = 270.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.VOLUME_UP)
            {
                width = 42.0;
            }

            var height = 36.0;
            if (location == USB_KEY_LOCATION_TABLE.ENTER)
            {
                height = 80.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.VOLUME_UP) || (location == USB_KEY_LOCATION_TABLE.VOLUME_DOWN))
            {
                height = 42.0;
            }

            double posX;
            if (location == USB_KEY_LOCATION_TABLE.ESC || location == USB_KEY_LOCATION_TABLE.TILDE || location == USB_KEY_LOCATION_TABLE.TAB || location == USB_KEY_LOCATION_TABLE.CAP || location == USB_KEY_LOCATION_TABLE.SHIFT_L || location == USB_KEY_LOCATION_TABLE.CTRL_L)
            {
                posX = 18.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.F1)
            {
                posX = 94.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.F5)
            {
                posX = 294.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.F9)
            {
                posX = 494.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.INSERT) || (location == USB_KEY_LOCATION_TABLE.DELETE))
            {
                posX = 702.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.VOLUME_UP) || (location == USB_KEY_LOCATION_TABLE.VOLUME_DOWN))
            {
                // Both volume keys are pinned to X 699, so VOLUME_DOWN does not chain off
                // VOLUME_UP.
                posX = 699.0;
            }
            else if ((location == USB_KEY_LOCATION_TABLE.PAGE_UP) || (location == USB_KEY_LOCATION_TABLE.PAGE_DOWN))
            {
                posX = 702.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_6)
            {
                posX = 606.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.ENTER)
            {
                posX = 636.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_7)
            {
                // RESERVED_7 and Z are pinned so this row continues from fixed points: Z at 122 is
                // 76 + 36 + 10, the usual gap after the 36-wide RESERVED_7.
                posX = 76.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.Z)
            {
                posX = 122.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.ALT_R)
            {
                // ALT_R restarts at 472 instead of chaining, so its enum predecessor's width moves
                // neither it nor the keys chained after it.
                posX = 472.0;
            }
            else
            {
                // The previous key's stored X has BORDER_THICKNESS.Left subtracted, so adding it
                // back yields previous posX + previous width + 10, e.g. 94 + 36 + 10 = 140 for the
                // member after F1.
                var beforeKeyTable = locationTable[location - 1];
                posX = beforeKeyTable.X + beforeKeyTable.Width + 10 + BORDER_THICKNESS.Left;
            }

            double posY;
            switch (location)
            {
                case USB_KEY_LOCATION_TABLE.ENTER:
                    posY = 110;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    posY = 154;
                    break;
                // RESERVED_7 sits on the row at 198; RESERVED_5 is on the bottom row at 242 but,
                // unlike JP, has its X chained rather than pinned.
                case USB_KEY_LOCATION_TABLE.RESERVED_7:
                    posY = 198;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_5:
                    posY = 242;
                    break;
                default:
                    posY = GetY(location);
                    break;
            }

            if (double.IsNaN(posY))
            {
                return new Rect();
            }
            // An empty rectangle for an invalid key also zeroes the X and width that the next
            // chained key builds on.
            return KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.UK) ? new Rect(posX - BORDER_THICKNESS.Left, posY - BORDER_THICKNESS.Top, width, height) : new Rect();
        }
    }
}
