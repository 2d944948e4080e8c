/*
 * Builds the on-screen model of one keyboard for a given layer. The constructor fills a
 * KeyboardLayouts collection with one KeyboardLayoutInfo per key and then stores it in a field
 * that the rest of the program reads through an internal property. Each entry carries a key
 * identifier, an ordinal, its label text or image resource, a width size, a second size and a
 * location value. The base MainLayout is told that the device is a keyboard and which layer it
 * serves. The same layer value is also passed to the collection and to every entry. The field is
 * never reassigned after construction.
 */
using PCWidget.Communication;
using PCWidget.View;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using static PCWidget.View.KeyboardAssign;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Keyboard-specific layout whose only state of its own is the key table built in the
    /// constructor. The base class receives the device type and layer before that table exists,
    /// because a base constructor always runs before the derived constructor body.
    /// </summary>
    public class KeyboardLayout : MainLayout
    {
        /// <summary>
        /// Holds the complete key table. It is readonly, so it can be assigned only in the
        /// constructor, and it is assigned there exactly once, at the end.
        /// </summary>
        private readonly KeyboardLayouts<KeyboardLayoutInfo, Enum> _mainLayout;

        /// <summary>
        /// userKeyType selects the layer and goes to the base class, to the collection and to each
        /// of the 82 entries below. One instance therefore always describes a single layer, and
        /// another layer needs another KeyboardLayout instance.
        /// </summary>
        public KeyboardLayout(KEYBOARD_LAYER userKeyType) : base(View.KeybindDeviceType.Keyboard, userKeyType)
        {
            // メイン部、オペレーションキー、ファンクションキー
            KeyboardLayouts<KeyboardLayoutInfo, Enum> mainLayout = new(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD);

            // Argument order for each entry is: key identifier, ordinal, label list, width size,
            // null, second size, location cast to USB_KEY_LOCATION_TABLE, and layer. Ordinals run
            // 0, then 2 through 82 with no gaps, so no entry here uses ordinal 1. The null and
            // KEY_E28 arguments are identical in every entry.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ESC, 0, new List<KeyLabelInfo> { new KeyLabelInfo("Esc"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x00, userKeyType));
            // Within a run, ordinal and location differ by a fixed offset. For F1 to F12 the
            // ordinal is the location plus one; for example, F10 has location 0x0A, which is 10,
            // and ordinal 11. Neither value is computed from the other, so both must be edited by
            // hand when an entry is moved.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F1, 2, new List<KeyLabelInfo> { new KeyLabelInfo("F1"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x01, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F2, 3, new List<KeyLabelInfo> { new KeyLabelInfo("F2"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x02, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F3, 4, new List<KeyLabelInfo> { new KeyLabelInfo("F3"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x03, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F4, 5, new List<KeyLabelInfo> { new KeyLabelInfo("F4"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x04, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F5, 6, new List<KeyLabelInfo> { new KeyLabelInfo("F5"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x05, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F6, 7, new List<KeyLabelInfo> { new KeyLabelInfo("F6"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x06, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F7, 8, new List<KeyLabelInfo> { new KeyLabelInfo("F7"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x07, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F8, 9, new List<KeyLabelInfo> { new KeyLabelInfo("F8"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x08, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F9, 10, new List<KeyLabelInfo> { new KeyLabelInfo("F9"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x09, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F10, 11, new List<KeyLabelInfo> { new KeyLabelInfo("F10"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x0A, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F11, 12, new List<KeyLabelInfo> { new KeyLabelInfo("F11"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x0B, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F12, 13, new List<KeyLabelInfo> { new KeyLabelInfo("F12"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x0C, userKeyType));
            // This is the only entry with the RING size and an empty label. Its location, 0x57
            // (87), lies outside the 0x00 to 0x55 range used by every other entry, so location
            // values do not follow insertion order. A cast from an integer literal to an enum
            // compiles whether or not the enum names that value.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.RESERVE_1, 14, new List<KeyLabelInfo> { new KeyLabelInfo(string.Empty), }, KEYSIZE.RING, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x57, userKeyType));
            // The only key with two labels: the first gets a top margin of 4 and the second keeps
            // the default. From here through BACKSPACE the ordinal equals the location, for
            // example ordinal 15 with 0x0F.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.REVERSE_SINGLE_QUOTE, 15, new List<KeyLabelInfo> { new KeyLabelInfo("`", topMargin: 4), new KeyLabelInfo(" ~"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x0F, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_1, 16, new List<KeyLabelInfo> { new KeyLabelInfo("1 !"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x10, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_2, 17, new List<KeyLabelInfo> { new KeyLabelInfo("2 @"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x11, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_3, 18, new List<KeyLabelInfo> { new KeyLabelInfo("3 #"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x12, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_4, 19, new List<KeyLabelInfo> { new KeyLabelInfo("4 $"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x13, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_5, 20, new List<KeyLabelInfo> { new KeyLabelInfo("5 %"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x14, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_6, 21, new List<KeyLabelInfo> { new KeyLabelInfo("6 ^"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x15, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_7, 22, new List<KeyLabelInfo> { new KeyLabelInfo("7 &"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x16, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_8, 23, new List<KeyLabelInfo> { new KeyLabelInfo("8 *"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x17, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_9, 24, new List<KeyLabelInfo> { new KeyLabelInfo("9 ("), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x18, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_0, 25, new List<KeyLabelInfo> { new KeyLabelInfo("0 )"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x19, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.MINUS, 26, new List<KeyLabelInfo> { new KeyLabelInfo("- _"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x1A, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.EQUALS, 27, new List<KeyLabelInfo> { new KeyLabelInfo("= +"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x1B, userKeyType));
            // A label given through source: names an image resource rather than text. This entry
            // uses KEY76, while its neighbours use KEY36; it ends the first group at ordinal 28
            // with location 0x1C, which is 28.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.BACKSPACE, 28, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_BACK_ICN"), }, KEYSIZE.KEY76, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x1C, userKeyType));

            // Blank lines split the table into groups, and this group covers ordinals 29 to 44.
            // This entry still follows the equal-values run of the previous group, with ordinal 29
            // and location 0x1D, which is 29.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.HOME, 29, new List<KeyLabelInfo> { new KeyLabelInfo("Del"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x1D, userKeyType));
            // The location jumps to 0x20 here, so from this entry to the end of the group the
            // location runs two ahead of the ordinal: 30 against 0x20, which is 32.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.TAB, 30, new List<KeyLabelInfo> { new KeyLabelInfo("Tab"), }, KEYSIZE.KEY56, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x20, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.Q, 31, new List<KeyLabelInfo> { new KeyLabelInfo("Q"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x21, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.W, 32, new List<KeyLabelInfo> { new KeyLabelInfo("W"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x22, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.E, 33, new List<KeyLabelInfo> { new KeyLabelInfo("E"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x23, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.R, 34, new List<KeyLabelInfo> { new KeyLabelInfo("R"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x24, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.T, 35, new List<KeyLabelInfo> { new KeyLabelInfo("T"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x25, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.Y, 36, new List<KeyLabelInfo> { new KeyLabelInfo("Y"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x26, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.U, 37, new List<KeyLabelInfo> { new KeyLabelInfo("U"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x27, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.I, 38, new List<KeyLabelInfo> { new KeyLabelInfo("I"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x28, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.O, 39, new List<KeyLabelInfo> { new KeyLabelInfo("O"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x29, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.P, 40, new List<KeyLabelInfo> { new KeyLabelInfo("P"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2A, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.BRACKET_LEFT, 41, new List<KeyLabelInfo> { new KeyLabelInfo("[ {"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2B, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.BRACKET_RIGHT, 42, new List<KeyLabelInfo> { new KeyLabelInfo("] }"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2C, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.BACK_SLASH, 43, new List<KeyLabelInfo> { new KeyLabelInfo("\\ |"), }, KEYSIZE.KEY56, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2D, userKeyType));
            // The two-ahead offset holds to the end of the group: ordinal 44 with location 0x2E,
            // which is 46.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.END, 44, new List<KeyLabelInfo> { new KeyLabelInfo("Ins"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2E, userKeyType));

            // Group for ordinals 45 to 58. Locations restart at 0x31, four ahead of the ordinal
            // (45 against 49), so 0x2F and 0x30 are left out of the runs; PGDN takes 0x2F further
            // down.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.CAP, 45, new List<KeyLabelInfo> { new KeyLabelInfo("Caps"), }, KEYSIZE.KEY72, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x31, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.A, 46, new List<KeyLabelInfo> { new KeyLabelInfo("A"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x32, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.S, 47, new List<KeyLabelInfo> { new KeyLabelInfo("S"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x33, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.D, 48, new List<KeyLabelInfo> { new KeyLabelInfo("D"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x34, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.F, 49, new List<KeyLabelInfo> { new KeyLabelInfo("F"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x35, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.G, 50, new List<KeyLabelInfo> { new KeyLabelInfo("G"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x36, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.H, 51, new List<KeyLabelInfo> { new KeyLabelInfo("H"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x37, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.J, 52, new List<KeyLabelInfo> { new KeyLabelInfo("J"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x38, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.K, 53, new List<KeyLabelInfo> { new KeyLabelInfo("K"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x39, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L, 54, new List<KeyLabelInfo> { new KeyLabelInfo("L"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3A, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.SEMICOLON, 55, new List<KeyLabelInfo> { new KeyLabelInfo("; :"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3B, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.QUOTE, 56, new List<KeyLabelInfo> { new KeyLabelInfo("' \""), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3C, userKeyType));
            // The four-ahead run ends here, at ordinal 57 with 0x3D, which is 61.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.ENTER, 57, new List<KeyLabelInfo> { new KeyLabelInfo("Enter"), }, KEYSIZE.KEY86, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3D, userKeyType));
            // This entry breaks the run. Its location 0x1E (30) lies inside the first group's
            // range while its ordinal 58 lies in this group, so across the whole table locations
            // do not ascend with ordinals.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.PGUP, 58, new List<KeyLabelInfo> { new KeyLabelInfo("PU"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x1E, userKeyType));

            // Group for ordinals 59 to 72, with locations three ahead of the ordinal, e.g. 59 with
            // 0x3E, which is 62. The left and right Shift entries share label text but have
            // different identifiers and sizes: KEY86 here and KEY72 for R_SHIFT.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L_SHIFT, 59, new List<KeyLabelInfo> { new KeyLabelInfo("Shift"), }, KEYSIZE.KEY86, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3E, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.Z, 60, new List<KeyLabelInfo> { new KeyLabelInfo("Z"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x3F, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.X, 61, new List<KeyLabelInfo> { new KeyLabelInfo("X"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x40, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.C, 62, new List<KeyLabelInfo> { new KeyLabelInfo("C"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x41, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.V, 63, new List<KeyLabelInfo> { new KeyLabelInfo("V"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x42, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.B, 64, new List<KeyLabelInfo> { new KeyLabelInfo("B"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x43, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.N, 65, new List<KeyLabelInfo> { new KeyLabelInfo("N"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x44, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.M, 66, new List<KeyLabelInfo> { new KeyLabelInfo("M"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x45, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.COMMA, 67, new List<KeyLabelInfo> { new KeyLabelInfo(", <"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x46, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.PERIOD, 68, new List<KeyLabelInfo> { new KeyLabelInfo(". >"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x47, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.SLASH, 69, new List<KeyLabelInfo> { new KeyLabelInfo("/ ?"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x48, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.R_SHIFT, 70, new List<KeyLabelInfo> { new KeyLabelInfo("Shift"), }, KEYSIZE.KEY72, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x49, userKeyType));
            // Arrow entries use image resources with a top margin of 2. The other three arrows and
            // SPACE use the same margin, and no text label in the table sets a margin of 2.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.UP_ARROW, 71, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_KEY_UP", topMargin: 2), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x4A, userKeyType));
            // Takes location 0x2F, the value the runs skipped between END at 0x2E and CAP at 0x31,
            // instead of continuing after 0x4A as its ordinal 72 would suggest.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.PGDN, 72, new List<KeyLabelInfo> { new KeyLabelInfo("PD"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x2F, userKeyType));

            // Group for ordinals 73 to 77. Locations run two ahead of the ordinal (73 with 0x4B,
            // which is 75) up to SPACE at 0x4E. R_ALT then skips 0x4F and takes 0x50. The
            // left-side modifiers use KEY48, while R_ALT uses KEY36.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L_CTRL, 73, new List<KeyLabelInfo> { new KeyLabelInfo("Ctrl"), }, KEYSIZE.KEY48, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x4B, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L_WIN, 74, new List<KeyLabelInfo> { new KeyLabelInfo("Win"), }, KEYSIZE.KEY48, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x4C, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L_ALT, 75, new List<KeyLabelInfo> { new KeyLabelInfo("Alt"), }, KEYSIZE.KEY48, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x4D, userKeyType));
            // This is the only entry with the KEY270 size, and its label is an image resource
            // rather than text.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.SPACE, 76, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_KEY_SPACE", topMargin: 2), }, KEYSIZE.KEY270, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x4E, userKeyType));
            // Ordinal 77 with location 0x50 (80) puts this entry three ahead, not two, because
            // 0x4F is used by no entry in the table.
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.R_ALT, 77, new List<KeyLabelInfo> { new KeyLabelInfo("Alt"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x50, userKeyType));

            // This is the only entry whose identifier comes from SPECIAL_KEY rather than
            // STANDARD_KEY. The collection's second type argument is the base Enum type, to which
            // a value of any enum converts. In this last group, locations run three ahead of the
            // ordinal, from 78 with 0x51 (81) to R_ARROW at 82 with 0x55 (85).
            mainLayout.Add(new KeyboardLayoutInfo(SPECIAL_KEY.FN, 78, new List<KeyLabelInfo> { new KeyLabelInfo("Fn"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x51, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.R_CTRL, 79, new List<KeyLabelInfo> { new KeyLabelInfo("Ctrl"), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x52, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.L_ARROW, 80, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_KEY_LEFT", topMargin: 2), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x53, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.DN_ARROW, 81, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_KEY_DOWN", topMargin: 2), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x54, userKeyType));
            mainLayout.Add(new KeyboardLayoutInfo(STANDARD_KEY.R_ARROW, 82, new List<KeyLabelInfo> { new KeyLabelInfo(source: "KEYSILK_KEY_RIGHT", topMargin: 2), }, KEYSIZE.KEY36, null, KEYSIZE.KEY_E28, (USB_KEY_LOCATION_TABLE)0x55, userKeyType));

            // The filled table is stored only after all 82 entries are in place. This is the only
            // assignment to the field, as readonly requires.
            _mainLayout = mainLayout;
        }

        /// <summary>
        /// Exposes the table built in the constructor to code in the same assembly. The field
        /// behind it is never reassigned, so every read returns the collection this constructor
        /// filled.
        /// </summary>
        internal KeyboardLayouts<KeyboardLayoutInfo, Enum> MainLayout => _mainLayout;
    }
}
