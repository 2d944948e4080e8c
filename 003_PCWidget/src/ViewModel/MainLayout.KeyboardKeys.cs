/*
 * Builds the standard key table for one keyboard layer as an ordered collection of key
 * descriptors, one per physical key, grouped in the source by keyboard row from the Esc/function
 * row down to the Ctrl/arrow row. Each descriptor ties together several things: a STANDARD_KEY
 * identity, an integer, the label or icon shown on the key, two KEYSIZE values, an edit placement,
 * and a USB_KEY_LOCATION_TABLE entry. The only caller-supplied input is the layer, which is
 * stamped both on the collection and on every entry.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PCWidget.Communication;
using PCWidget.View;

namespace PCWidget.ViewModel
{
  public partial class MainLayout
  {
    #region Main Key layout setting

    /// <summary>
    /// Returns a new collection on each call, so callers can change the result without affecting
    /// other layers built by later calls. The KEY_LIST_FUNCTION_TYPE is fixed to STANDARD; only the
    /// layer varies. The table holds 80 entries. Their integers run 1 to 82 but skip 14 and 78, so
    /// a key's number cannot be used as its index in the collection. For example, R_CTRL is
    /// numbered 79 but is the 79th entry, at zero-based index 78.
    /// </summary>
    private static KeyboardLayouts<KeyboardLayoutInfo, Enum> CreateKeyboardLayout(KEYBOARD_LAYER userKeyType)
    {
            // The collection initializer calls the collection's Add once per entry, in source
            // order, so entries appear row by row, left to right. Inserting a key in the middle
            // keeps that position, and its number must be chosen so it does not clash with its
            // neighbours. Multi-line labels such as "Caps\r\nLock" embed a CR/LF pair to break the
            // text onto two lines. Icon keys (Backspace and the four arrows) pass null text plus a
            // name string in place of a label. The two KEYSIZE arguments match for every key
            // except Space, which passes KEY_E196 then KEY_E60. Every Placement uses
            // PlacementType.EDIT, and its second argument is null except for F12 (86), R_ALT (36),
            // and the last key of every other row (0): Del, Ins, PU, PD and the right arrow.
            return
            new KeyboardLayouts<KeyboardLayoutInfo, Enum>(userKeyType, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
              new KeyboardLayoutInfo(STANDARD_KEY.ESC, 1, new[] { new KeyLabelInfo("Esc") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ESC, userkeytype: userKeyType),
              new KeyboardLayoutInfo(STANDARD_KEY.F1, 2, new[] { new KeyLabelInfo("F1") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F1, userkeytype: userKeyType),
              new KeyboardLayoutInfo(STANDARD_KEY.F2, 3, new[] { new KeyLabelInfo("F2") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F2, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F3, 4, new[] { new KeyLabelInfo("F3") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F3, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F4, 5, new[] { new KeyLabelInfo("F4") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F4, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F5, 6, new[] { new KeyLabelInfo("F5") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F5, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F6, 7, new[] { new KeyLabelInfo("F6") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F6, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F7, 8, new[] { new KeyLabelInfo("F7") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F7, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F8, 9, new[] { new KeyLabelInfo("F8") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F8, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.F9, 10, new[] { new KeyLabelInfo("F9") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F9, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F10, 11, new[] { new KeyLabelInfo("F10") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F10, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F11, 12, new[] { new KeyLabelInfo("F11") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F11, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.F12, 13, new[] { new KeyLabelInfo("F12") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,86),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F12, userkeytype: userKeyType),

                  new KeyboardLayoutInfo(STANDARD_KEY.REVERSE_SINGLE_QUOTE, 15, new[] { new KeyLabelInfo("`") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.TILDE, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_1, 16, new[] { new KeyLabelInfo("1") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_1, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_2, 17, new[] { new KeyLabelInfo("2") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_2, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_3, 18, new[] { new KeyLabelInfo("3") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_3, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_4, 19, new[] { new KeyLabelInfo("4") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_4, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_5, 20, new[] { new KeyLabelInfo("5") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_5, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_6, 21, new[] { new KeyLabelInfo("6") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_6, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_7, 22, new[] { new KeyLabelInfo("7") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_7, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_8, 23, new[] { new KeyLabelInfo("8") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_8, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_9, 24, new[] { new KeyLabelInfo("9") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_9, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.ALPHANUMERIC_0, 25, new[] { new KeyLabelInfo("0") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.NUM_0, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.MINUS, 26, new[] { new KeyLabelInfo("-") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.MINUS, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.EQUALS, 27, new[] { new KeyLabelInfo("=") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.PLUS, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.BACKSPACE, 28, new[] { new KeyLabelInfo(null, "KEYSILK_BACK_ICN") }, KEYSIZE.KEY_E48,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E48, USB_KEY_LOCATION_TABLE.BACKSPACE, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.DEL, 29, new[] { new KeyLabelInfo("Del") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.DELETE, userkeytype: userKeyType),

                  new KeyboardLayoutInfo(STANDARD_KEY.TAB, 30, new[] { new KeyLabelInfo("Tab") }, KEYSIZE.KEY_E38,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E38, USB_KEY_LOCATION_TABLE.TAB , userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.Q, 31, new[] { new KeyLabelInfo("Q") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.Q, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.W, 32, new[] { new KeyLabelInfo("W") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.W, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.E, 33, new[] { new KeyLabelInfo("E") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.E, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.R, 34, new[] { new KeyLabelInfo("R") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.R, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.T, 35, new[] { new KeyLabelInfo("T") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.T, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.Y, 36, new[] { new KeyLabelInfo("Y") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.Y, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.U, 37, new[] { new KeyLabelInfo("U") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.U, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.I, 38, new[] { new KeyLabelInfo("I") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.I, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.O, 39, new[] { new KeyLabelInfo("O") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.O, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.P, 40, new[] { new KeyLabelInfo("P") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.P, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.BRACKET_LEFT, 41, new[] { new KeyLabelInfo("[") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.BRACKET_LEFT, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.BRACKET_RIGHT, 42, new[] { new KeyLabelInfo("]") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.BRACKET_RIGHT, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.BACK_SLASH, 43, new[] { new KeyLabelInfo("\\") }, KEYSIZE.KEY_E38,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E38, USB_KEY_LOCATION_TABLE.BACK_SLASH, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.INSERT, 44, new[] { new KeyLabelInfo("Ins") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.INSERT, userkeytype: userKeyType),

                  new KeyboardLayoutInfo(STANDARD_KEY.CAP, 45, new[] { new KeyLabelInfo("Caps\r\nLock") }, KEYSIZE.KEY_E48,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E48, USB_KEY_LOCATION_TABLE.CAP, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.A, 46, new[] { new KeyLabelInfo("A") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.A, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.S, 47, new[] { new KeyLabelInfo("S") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.S, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.D, 48, new[] { new KeyLabelInfo("D") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.D, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.F, 49, new[] { new KeyLabelInfo("F") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.F, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.G, 50, new[] { new KeyLabelInfo("G") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.G, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.H, 51, new[] { new KeyLabelInfo("H") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.H, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.J, 52, new[] { new KeyLabelInfo("J") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.J, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.K, 53, new[] { new KeyLabelInfo("K") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.K, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.L, 54, new[] { new KeyLabelInfo("L") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.L, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.SEMICOLON, 55, new[] { new KeyLabelInfo(";") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SEMICOLON, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.QUOTE, 56, new[] { new KeyLabelInfo("'") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.QUOTE, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.ENTER, 57, new[] { new KeyLabelInfo("Enter") }, KEYSIZE.KEY_E60,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E60, USB_KEY_LOCATION_TABLE.ENTER, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.PGUP, 58, new[] { new KeyLabelInfo("PU") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.PAGE_UP, userkeytype: userKeyType),

                  new KeyboardLayoutInfo(STANDARD_KEY.L_SHIFT, 59, new[] { new KeyLabelInfo("L\r\nShift") }, KEYSIZE.KEY_E60,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E60, USB_KEY_LOCATION_TABLE.SHIFT_L, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.Z, 60, new[] { new KeyLabelInfo("Z") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.Z, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.X, 61, new[] { new KeyLabelInfo("X") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.X, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.C, 62, new[] { new KeyLabelInfo("C") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.C, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.V, 63, new[] { new KeyLabelInfo("V") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.V, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.B, 64, new[] { new KeyLabelInfo("B") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.B, userkeytype: userKeyType),
		          new KeyboardLayoutInfo(STANDARD_KEY.N, 65, new[] { new KeyLabelInfo("N") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.N , userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.M, 66, new[] { new KeyLabelInfo("M") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.M, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.COMMA, 67, new[] { new KeyLabelInfo(",") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.COMMA, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.PERIOD, 68, new[] { new KeyLabelInfo(".") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.PERIOD, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.SLASH, 69, new[] { new KeyLabelInfo("/") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.SLASH, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.R_SHIFT, 70, new[] { new KeyLabelInfo("R\r\nShift") }, KEYSIZE.KEY_E48,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E48, USB_KEY_LOCATION_TABLE.SHIFT_R, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.UP_ARROW, 71, new[] { new KeyLabelInfo(null, "KEYSILK_KEY_UP") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ARROW_UP, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.PGDN, 72, new[] { new KeyLabelInfo("PD") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.PAGE_DOWN, userkeytype: userKeyType),

                  new KeyboardLayoutInfo(STANDARD_KEY.L_CTRL, 73, new[] { new KeyLabelInfo("L\r\nCtrl") }, KEYSIZE.KEY_E32,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E32, USB_KEY_LOCATION_TABLE.CTRL_L, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.L_WIN, 74, new[] { new KeyLabelInfo("Win") }, KEYSIZE.KEY_E32,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E32, USB_KEY_LOCATION_TABLE.WIN_L, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.L_ALT, 75, new[] { new KeyLabelInfo("L\r\nAlt") }, KEYSIZE.KEY_E32,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E32, USB_KEY_LOCATION_TABLE.ALT_L, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.SPACE, 76, new[] { new KeyLabelInfo("Space") }, KEYSIZE.KEY_E196,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E60, USB_KEY_LOCATION_TABLE.SPACE, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.R_ALT, 77, new[] { new KeyLabelInfo("R\r\nAlt") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,36),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ALT_R, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.R_CTRL, 79, new[] { new KeyLabelInfo("R\r\nCtrl") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.CTRL_R, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.L_ARROW, 80, new[] { new KeyLabelInfo(null, "KEYSILK_KEY_LEFT") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ARROW_LEFT, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.DN_ARROW, 81, new[] { new KeyLabelInfo(null, "KEYSILK_KEY_DOWN") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,null),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ARROW_DOWN, userkeytype: userKeyType),
                  new KeyboardLayoutInfo(STANDARD_KEY.R_ARROW, 82, new[] { new KeyLabelInfo(null, "KEYSILK_KEY_RIGHT") }, KEYSIZE.KEY_E28,new Placement(PlacementType.EDIT,0),KEYSIZE.KEY_E28, USB_KEY_LOCATION_TABLE.ARROW_RIGHT, userkeytype: userKeyType)
                };
    }
    #endregion
  }
}
