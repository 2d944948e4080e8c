/*
 * Computes one rectangle for every key location of the JP layout, caches them in a static
 * dictionary and returns that dictionary to the base panel through GetLocationTable. The static
 * constructor walks the location enum in ascending order and calls GetRect for each key. GetRect
 * either pins a key to a fixed X or places it 10 units right of the enum's previous key, so it
 * depends on that fill order. Y comes from a few fixed rows or from the base GetY, and keys not
 * valid for JP are stored as empty rectangles.
 */
using System.Collections.Generic;
using System.Windows;

using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.View
{
    public class JPKeyboardPanel : KeyboardPanel
    {
        /// <summary>
        /// Filled only by the static constructor, so every JP panel instance returns this same
        /// dictionary object.
        /// </summary>
        private static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable;

        static JPKeyboardPanel()
        {
            // Built once per type in enum order from ESC to RESERVED_7; GetRect reads entries already
            // added here, so every key must be added before any later key is placed.
            locationTable = new();
            locationTable.Clear();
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
            // Keys not named below keep the 36 by 36 default size.
            var width = 36.0;
            if ((location == USB_KEY_LOCATION_TABLE.CTRL_L) || (location == USB_KEY_LOCATION_TABLE.WIN_L) || (location == USB_KEY_LOCATION_TABLE.ALT_L))
            {
                width = 48.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.TAB)
            {
                width = 56.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SHIFT_L)
            {
                width = 76.0;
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
            else if (location == USB_KEY_LOCATION_TABLE.SPACE)
            {
                width = 178.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.VOLUME_UP)
            {
                width = 42.0;
            }

            // ENTER is 80 high starting at Y 110, so its bottom at 190 lines up with the bottom of
            // the 36-high row at Y 154 (154 + 36); it spans two of the rows spaced 44 apart (66,
            // 110, 154, 198, 242).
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
            // Pinned values agree with the 10-unit chaining gap, e.g. RESERVED_2 at 192 + 36 + 10
            // gives SPACE at 238, 238 + 178 + 10 gives RESERVED_3 at 426, and 472 + 36 + 10 gives
            // FN at 518.
            if (location == USB_KEY_LOCATION_TABLE.ESC || location == USB_KEY_LOCATION_TABLE.TILDE || location == USB_KEY_LOCATION_TABLE.TAB || location == USB_KEY_LOCATION_TABLE.CAP || location == USB_KEY_LOCATION_TABLE.SHIFT_L || location == USB_KEY_LOCATION_TABLE.CTRL_L)
            {
                posX = 18.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.INSERT || location == USB_KEY_LOCATION_TABLE.DELETE || location == USB_KEY_LOCATION_TABLE.PAGE_UP || location == USB_KEY_LOCATION_TABLE.PAGE_DOWN)
            {
                posX = 702.0;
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
            else if (location == USB_KEY_LOCATION_TABLE.VOLUME_UP)
            {
                posX = 699.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.NUM_1)
            {
                posX = 62.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_1)
            {
                posX = 612.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.BACKSPACE)
            {
                posX = 656.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_6)
            {
                posX = 606.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.ENTER)
            {
                posX = 636.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_5)
            {
                posX = 564.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SHIFT_R)
            {
                posX = 610.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_2)
            {
                posX = 192.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.SPACE)
            {
                posX = 238.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_3)
            {
                posX = 426.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.RESERVED_4)
            {
                posX = 472.0;
            }
            else if (location == USB_KEY_LOCATION_TABLE.FN)
            {
                posX = 518.0;
            }
            else
            {
                // The stored X of the previous key already has BORDER_THICKNESS.Left subtracted,
                // so adding it back gives previous posX + width + 10; the member after F1 gets 94
                // − Left + 36 + 10 + Left = 140. The lookup cannot miss because ESC is pinned and
                // every earlier member is already added.
                var beforeKeyTable = locationTable[location - 1];
                posX = beforeKeyTable.X + beforeKeyTable.Width + 10 + BORDER_THICKNESS.Left;
            }

            double posY;
            switch (location)
            {
                // These keys get a fixed row; every other key takes its row from the base GetY.
                case USB_KEY_LOCATION_TABLE.RESERVED_1:
                    posY = 66;
                    break;
                case USB_KEY_LOCATION_TABLE.ENTER:
                    posY = 110;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    posY = 154;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_5:
                    posY = 198;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_2:
                case USB_KEY_LOCATION_TABLE.RESERVED_3:
                case USB_KEY_LOCATION_TABLE.RESERVED_4:
                    posY = 242;
                    break;
                default:
                    posY = GetY(location);
                    break;
            }

            // An empty Rect has X and width 0, so a key that follows it in enum order chains from
            // X 10 + Left.
            if (double.IsNaN(posY))
            {
                return new Rect();
            }
            // Valid keys are offset by the border thickness on both axes, which the chaining above
            // undoes on X; keys KeyboardUtility rejects for JP become empty rectangles.
            return KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.JP) ? new Rect(posX - BORDER_THICKNESS.Left, posY - BORDER_THICKNESS.Top, width, height) : new Rect();
        }
    }
}
