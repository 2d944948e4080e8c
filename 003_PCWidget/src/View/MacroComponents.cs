/*
 * Provides WPF controls for the macro view: a text box that switches between read-only and
 * editable on clicks, keys and focus loss; an abstract panel that lays each child out on a fixed
 * 528 by 208 mini keyboard according to its Location attached property; US, JP and UK subclasses
 * that each build a static table of key rectangles once; and an image that ignores hits on
 * transparent pixels. Each table is filled key by key in enum order, because a key without a
 * pinned x is placed just right of the previous key's rectangle. MeasureOverride and
 * ArrangeOverride then only look rectangles up, collapsing children whose rectangle is empty.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using System;
using System.Net.Http.Headers;
using Windows.UI.Popups;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Windows.Storage;
using System.Windows.Media.Imaging;


namespace PCWidget.View
{
    /// <summary>
    /// Editable only while IsEditing is true: a mouse press or a Key.System press (WPF's report for
    /// Alt combinations and F10) turns editing on, and Enter or losing focus turns it off.
    /// </summary>
    public class MacroEditTextBox : TextBox
    {

        public bool IsEditing {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }
        /// <summary>
        /// The change callback runs only when the value actually changes, so the false default
        /// alone does not set IsReadOnly; a new box keeps the TextBox default until IsEditing is
        /// first set to true and back.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(
                "IsEditing", typeof(bool), typeof(MacroEditTextBox), new PropertyMetadata(false, OnEditingChanged));
                
        /// <summary>
        /// Maps IsEditing onto IsReadOnly. Assigning true and then false to IsReadOnlyCaretVisible
        /// leaves the caret hidden in read-only mode, and the first assignment makes the second a
        /// real value change even when the property was already false.
        /// </summary>
        private static void OnEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MacroEditTextBox macroEditTextBoxBox)
            {
                macroEditTextBoxBox.IsReadOnly = !macroEditTextBoxBox.IsEditing;
                macroEditTextBoxBox.IsReadOnlyCaretVisible = true;
                macroEditTextBoxBox.IsReadOnlyCaretVisible = false;
            }
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Enter while editing leaves edit mode and is marked handled, so the text box never
            // sees that Enter; Enter outside edit mode falls through to the base handler.
            if (e.Key == Key.Enter && IsEditing)
            {
                IsEditing = false;
                e.Handled = true;
                return;
            }
            // A system key starts editing only from read-only mode; while already editing it goes
            // to the base handler like any other key.
            if (e.Key == Key.System && !IsEditing)
            {
                IsEditing = true;
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }
        /// <summary>
        /// フォーカス時設定
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A mouse press that reaches this override turns editing on, whichever button it is.
            IsEditing = true;
            base.OnMouseDown(e);
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Leaving the box ends editing, whatever click or key started it.
            IsEditing = false;
            base.OnLostFocus(e);
        }
    }
    
    /// <summary>
    /// FNキーレイアウト設定
    /// </summary>
    public abstract class MiniKeyboardPanel : Panel
    {
        /// <summary>
        /// Each subclass returns its own static table from key location to rectangle in panel
        /// coordinates; measure and arrange read it on every pass, so it must be complete before
        /// layout, which the static constructors ensure.
        /// </summary>
        protected abstract Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable();
        /// <summary>
        /// Key widths in device-independent units. With KEY_MARGIN 4, a Standard key gives a
        /// 32-unit pitch, matching the 32-unit row spacing in GetY.
        /// </summary>
        protected enum MINIKEY_SWITCH_SCALE_WIDTH_TYPE {
            Standard = 28,
            Standard_JP_Small = 27,
            Tab = 38,
            Caps = 48,
            Shift_Left = 60,
            Shift_Left_JP = 48,
            Shift_Left_UK = 32,
            Shift_Right = 48,
            Shift_Right_UK = 44,
            Ctrl_Left = 32,
            Win = 32,
            Alt_Left = 32,
            BackSpace = 48,
            BackSlash = 38,
            Enter = 60,
            Space = 196,
            Space_JP = 130,
            Enter_Image = 36,
        }

        /// <summary>
        /// Enter_Image 58 starts on row 2 (y 74) and reaches y 132, running into row 3, which
        /// starts at 106.
        /// </summary>
        protected enum MINIKEY_SWITCH_SCALE_HEIGHT_TYPE {
            Standard = 28,
            Enter_Image = 58,
        }

        /// <summary>
        /// Layout origin and gap: the first column sits at x 16, the top row at y 10, and chained
        /// keys are 4 apart.
        /// </summary>
        protected const double PADDING_X = 16d;
        protected const double PADDING_TOP = 10d;
        protected const double KEY_MARGIN = 4d;

        /// <summary>
        /// FNキーレイアウト設定
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached(
            "Location", typeof(USB_KEY_LOCATION_TABLE), typeof(MiniKeyboardPanel),
            new FrameworkPropertyMetadata((USB_KEY_LOCATION_TABLE)Enum.ToObject(typeof(USB_KEY_LOCATION_TABLE), 0xFF), OnLocationChanged));


        /// <summary>
        /// Unset children read the metadata default 0xFF, above the 89 or 90 where every subclass
        /// table stops, so their rectangle is whatever GetValueOrNewValue gives for an absent key.
        /// </summary>
        public static USB_KEY_LOCATION_TABLE GetLocation(DependencyObject obj)
        {
            return (USB_KEY_LOCATION_TABLE)obj.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject obj, USB_KEY_LOCATION_TABLE value)
        {
            obj.SetValue(LocationProperty, value);
        }

        /// <summary>
        /// Moving a child to another key only needs a new arrange of its parent panel, because
        /// ArrangeOverride looks the rectangle up again.
        /// </summary>
        private static void OnLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = obj as UIElement;
            if (element != null)
            {
                // The parent is found through the visual tree, so a change made before the child
                // is added to a MiniKeyboardPanel does nothing here; the panel's own layout pass
                // picks the value up later.
                MiniKeyboardPanel panel = VisualTreeHelper.GetParent(element) as MiniKeyboardPanel;
                if (panel != null)
                {
                    panel.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// ミニキーボードの大きさ
        /// </summary>
        private static readonly Size SIZE = new Size(528d, 208d);

        /// <summary>
        /// ミニキーボード生成
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement item in InternalChildren)
            {
                // Children whose location maps to an empty rectangle, such as the default(Rect)
                // that GetRect returns for keys invalid in the layout, are collapsed and take no
                // space.
                USB_KEY_LOCATION_TABLE location = GetLocation(item);
                Rect rect = GetLocationTable().GetValueOrNewValue(location);
                item.Visibility = rect.Width > 0 && rect.Height > 0 ? Visibility.Visible : Visibility.Collapsed;
                // Each child is offered exactly its key's size, so key content is sized to its
                // rectangle rather than to the panel.
                item.Measure(new Size(rect.Width, rect.Height));
            }
            // The panel asks for 528 by 208 whatever space it is offered: in the US table, 528 is
            // PAGE_UP's x 484 plus its width 28 plus the right padding 16, and 208 is the bottom
            // row's y 170 plus 28 plus the bottom padding 10.
            return SIZE;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement item in InternalChildren)
            {
                USB_KEY_LOCATION_TABLE location = GetLocation(item);
                // Arranged at the same rectangle used for measuring; collapsed children are
                // arranged too but draw nothing.
                item.Arrange(GetLocationTable().GetValueOrNewValue(location));
            }
            return SIZE;
        }

        /// <summary>
        /// Maps a key location to the top of its row by its enum byte value: six rows 32 units
        /// apart, from y 10 to y 170. Values outside the listed ranges give NaN, which each GetRect
        /// turns into an empty rectangle unless it gives the key its own y.
        /// </summary>
        protected static double GetY(USB_KEY_LOCATION_TABLE location)
        {
            // Example: byte 20 falls in 15–29 and gets 10 + 32 = 42. Bytes 13–14, 30–31, 47–48 and
            // 61 lie between rows and give NaN unless the key is PAGE_UP or PAGE_DOWN.
            if ((byte)location <= 12)
            {
                return PADDING_TOP;
            } else if (15 <= (byte)location && (byte)location <= 29)
            {
                return PADDING_TOP + 32;
            } else if (32 <= (byte)location && (byte)location <= 46)
            {
                return PADDING_TOP + 64;
            }
            else if (49 <= (byte)location && (byte)location <= 60 || location == USB_KEY_LOCATION_TABLE.PAGE_UP)
            {
                return PADDING_TOP + 96;
            }
            else if (62 <= (byte)location && (byte)location <= 74 || location == USB_KEY_LOCATION_TABLE.PAGE_DOWN)
            {
                return PADDING_TOP + 128;
            }
            else if (75 <= (byte)location && (byte)location <= 85 && location != USB_KEY_LOCATION_TABLE.RESERVED_5 && location != USB_KEY_LOCATION_TABLE.FN)
            {
                // RESERVED_5 and FN are kept out of this bottom row; JP places RESERVED_5 on row 4
                // and UK on row 5 by explicit y instead.
                return PADDING_TOP + 160;
            }
            return double.NaN;
        }
    }

    /// <summary>
    /// USキーボードの各キーのレイアウトと名称。
    /// </summary>
    public class USMiniKeyboardPanel : MiniKeyboardPanel
    {


        /// <summary>
        /// Builds the US table once, before the type is first used. The static field initializer
        /// runs before this body even though it is declared below, so the table already exists
        /// here.
        /// </summary>
        static USMiniKeyboardPanel()
        {
            locationTable.Clear();
            // Keys must be computed in enum order starting at ESC: GetRect's default branch reads
            // the rectangle of location - 1, which must already be in the table.
            for (USB_KEY_LOCATION_TABLE i = USB_KEY_LOCATION_TABLE.ESC; (byte)i <= 90; i++)
            {
                Rect rect = GetRect(i);
                locationTable.AddOrUpdate(i, rect);
            }
        }
        protected override Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable() => locationTable;
        static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable = new Dictionary<USB_KEY_LOCATION_TABLE, Rect>();
        private static Rect GetRect(USB_KEY_LOCATION_TABLE location)
        {
            double width = location switch
            {
                USB_KEY_LOCATION_TABLE.BACKSPACE => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.BackSpace,
                USB_KEY_LOCATION_TABLE.TAB => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Tab,
                USB_KEY_LOCATION_TABLE.BACK_SLASH => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.BackSlash,
                USB_KEY_LOCATION_TABLE.CAP => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Caps,
                USB_KEY_LOCATION_TABLE.ENTER => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Enter,
                USB_KEY_LOCATION_TABLE.SHIFT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Shift_Left,
                USB_KEY_LOCATION_TABLE.SHIFT_R => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Shift_Right,
                USB_KEY_LOCATION_TABLE.CTRL_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl_Left,
                USB_KEY_LOCATION_TABLE.WIN_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Win,
                USB_KEY_LOCATION_TABLE.ALT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Alt_Left,
                USB_KEY_LOCATION_TABLE.SPACE => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Space,
                _ => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard
            };

            // All US keys share one 28-unit height; unlike JP and UK, the US Enter is a single-row
            // key, 60 wide.
            double height = 28d;

            double x;
            switch (location)
            {
                #region 左端が特定位置になる列
                // Keys that start a row are pinned to the left padding, so the chain restarts at x
                // 16 on each row.
                case USB_KEY_LOCATION_TABLE.ESC:
                case USB_KEY_LOCATION_TABLE.TILDE:
                case USB_KEY_LOCATION_TABLE.TAB:
                case USB_KEY_LOCATION_TABLE.CAP:
                case USB_KEY_LOCATION_TABLE.SHIFT_L:
                case USB_KEY_LOCATION_TABLE.CTRL_L:
                    x = PADDING_X;
                    break;
                #endregion
                // Keys after a gap get fixed x values: ALT_R at 324, CTRL_R at 388, and PAGE_UP
                // and PAGE_DOWN at 484 in the right-hand column.
                case USB_KEY_LOCATION_TABLE.ALT_R:
                    x = PADDING_X + 308d;
                    break;
                case USB_KEY_LOCATION_TABLE.CTRL_R:
                    x = PADDING_X + 372d;
                    break;
                case USB_KEY_LOCATION_TABLE.PAGE_UP:
                case USB_KEY_LOCATION_TABLE.PAGE_DOWN:
                    x = PADDING_X + 468d;
                    break;
                default:
                    // Chain to the previous key: x = previous X + previous width + 4. Example: ESC
                    // is at 16 and 28 wide, so the key after it starts at 16 + 28 + 4 = 48. If the
                    // previous key got default(Rect), this yields 0 + 0 + 4 = 4.
                    Rect p = locationTable[location - 1];
                    x = p.X + p.Width + KEY_MARGIN;
                    break;
            }
            // Validity is checked after x, so the table lookup above still runs for rejected keys;
            // they are stored as default(Rect) and later collapsed by MeasureOverride.
            if (!KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.US))
            {
                return default(Rect);
            }
            double y;
            switch (location)
            {
                // Enter gets y 106, the row GetY gives to bytes 49–60.
                case USB_KEY_LOCATION_TABLE.ENTER:
                    y = PADDING_TOP + 96;
                    break;
                default:
                    y = GetY(location);
                    break;
            }
            // A key with no row (NaN) also gets an empty rectangle, so NaN never reaches layout.
            if (double.IsNaN(y))
            {
                return default(Rect);
            }
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>
    /// 日本語キーボードのキーボードレイアウト。各キーの名称。
    /// </summary>
    public class JPMiniKeyboardPanel : MiniKeyboardPanel
    {

        /// <summary>
        /// Same order-dependent build as the US table but stopping at byte 89, so location 90 has
        /// no entry in the JP table.
        /// </summary>
        static JPMiniKeyboardPanel()
        {
            locationTable.Clear();
            for (USB_KEY_LOCATION_TABLE i = USB_KEY_LOCATION_TABLE.ESC; (byte)i <= 89; i++)
            {
                Rect rect = GetRect(i);
                locationTable.AddOrUpdate(i, rect);
            }
        }
        protected override Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable() => locationTable;
        static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable = new Dictionary<USB_KEY_LOCATION_TABLE, Rect>();
        private static Rect GetRect(USB_KEY_LOCATION_TABLE location)
        {
            // JP widths: the number row and its neighbours are 27 wide, so each of them moves the
            // next chained key by 31 instead of 32; Enter uses the narrow width 36.
            double width = location switch
            {
                USB_KEY_LOCATION_TABLE.TAB => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Tab,
                USB_KEY_LOCATION_TABLE.BACK_SLASH => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.BackSlash,
                USB_KEY_LOCATION_TABLE.CAP => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Caps,
                USB_KEY_LOCATION_TABLE.ENTER => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Enter_Image,
                USB_KEY_LOCATION_TABLE.SHIFT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Shift_Left_JP,
                USB_KEY_LOCATION_TABLE.CTRL_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl_Left,
                USB_KEY_LOCATION_TABLE.WIN_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Win,
                USB_KEY_LOCATION_TABLE.ALT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Alt_Left,
                USB_KEY_LOCATION_TABLE.SPACE => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Space_JP,
                USB_KEY_LOCATION_TABLE.NUM_1 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_2 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_3 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_4 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_5 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_6 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_7 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_8 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_9 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.NUM_0 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.PLUS => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.MINUS => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                USB_KEY_LOCATION_TABLE.RESERVED_1 => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard_JP_Small,
                _ => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard
            };
            // Only Enter is taller: 58 units, from row 2 down into row 3.
            double height = location switch
            {
                USB_KEY_LOCATION_TABLE.ENTER => (double)MINIKEY_SWITCH_SCALE_HEIGHT_TYPE.Enter_Image,
                _ => (double)MINIKEY_SWITCH_SCALE_HEIGHT_TYPE.Standard
            };

            double x;
            // Apart from the row starters, many keys get fixed x values here, among them
            // RESERVED_1 to RESERVED_6, so they do not follow the chain.
            switch (location)
            {
                case USB_KEY_LOCATION_TABLE.ESC:
                case USB_KEY_LOCATION_TABLE.TILDE:
                case USB_KEY_LOCATION_TABLE.TAB:
                case USB_KEY_LOCATION_TABLE.CAP:
                case USB_KEY_LOCATION_TABLE.SHIFT_L:
                case USB_KEY_LOCATION_TABLE.CTRL_L:
                    x = PADDING_X;
                    break;
                // DELETE and PAGE_DOWN sit at x 484, while PAGE_UP and INSERT sit one unit further
                // right at 485.
                case USB_KEY_LOCATION_TABLE.DELETE:
                case USB_KEY_LOCATION_TABLE.PAGE_DOWN:
                    x = PADDING_X + 468d;
                    break;
                case USB_KEY_LOCATION_TABLE.PAGE_UP:
                case USB_KEY_LOCATION_TABLE.INSERT:
                    x = PADDING_X + 469d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_1:
                    x = PADDING_X + 404d;
                    break;
                case USB_KEY_LOCATION_TABLE.BACKSPACE:
                    x = PADDING_X + 435d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    x = PADDING_X + 404d;
                    break;
                // Enter at x 442, 36 wide, ends at 478; with y 74 and height 58 it spans rows 2
                // and 3.
                case USB_KEY_LOCATION_TABLE.ENTER:
                    x = PADDING_X + 426d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_5:
                    x = PADDING_X + 372d;
                    break;
                case USB_KEY_LOCATION_TABLE.SHIFT_R:
                    x = PADDING_X + 404d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_2:
                    x = PADDING_X + 108d;
                    break;
                case USB_KEY_LOCATION_TABLE.SPACE:
                    x = PADDING_X + 140d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_3:
                    x = PADDING_X + 276d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_4:
                    x = PADDING_X + 308d;
                    break;
                case USB_KEY_LOCATION_TABLE.CTRL_R:
                    x = PADDING_X + 372d;
                    break;
                default:
                    Rect p = locationTable[location - 1];
                    x = p.X + p.Width + KEY_MARGIN;
                    break;
            }
            if (!KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.JP))
            {
                return default(Rect);
            }
            double y;
            switch (location)
            {
                // Pinned keys also get fixed rows: RESERVED_1 on row 1 (y 42), Enter from row 2 (y
                // 74), RESERVED_6 on row 3, RESERVED_5 on row 4, and RESERVED_2 to RESERVED_4 on
                // the bottom row (y 170).
                case USB_KEY_LOCATION_TABLE.RESERVED_1:
                    y = PADDING_TOP + 32;
                    break;
                case USB_KEY_LOCATION_TABLE.ENTER:
                    y = PADDING_TOP + 64;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    y = PADDING_TOP + 96;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_5:
                    y = PADDING_TOP + 128;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_2:
                case USB_KEY_LOCATION_TABLE.RESERVED_3:
                case USB_KEY_LOCATION_TABLE.RESERVED_4:
                    y = PADDING_TOP + 160;
                    break;
                default:
                    y = GetY(location);
                    break;
            }
            if (double.IsNaN(y))
            {
                return default(Rect);
            }
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>
    /// UKキーボードの各キーのレイアウトと名称。
    /// </summary>
    public class UKMiniKeyboardPanel : MiniKeyboardPanel
    {
        static UKMiniKeyboardPanel()
        {
            locationTable.Clear();
            for (USB_KEY_LOCATION_TABLE i = USB_KEY_LOCATION_TABLE.ESC; (byte)i <= 90; i++)
            {
                Rect rect = GetRect(i);
                locationTable.AddOrUpdate(i, rect);
            }
        }
        protected override Dictionary<USB_KEY_LOCATION_TABLE, Rect> GetLocationTable() => locationTable;
        static readonly Dictionary<USB_KEY_LOCATION_TABLE, Rect> locationTable = new Dictionary<USB_KEY_LOCATION_TABLE, Rect>();
        private static Rect GetRect(USB_KEY_LOCATION_TABLE location)
        {
            // UK differs from US in a 32-wide left Shift, a 44-wide right Shift and the tall
            // 36-wide Enter.
            double width = location switch
            {
                USB_KEY_LOCATION_TABLE.BACKSPACE => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.BackSpace,
                USB_KEY_LOCATION_TABLE.TAB => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Tab,
                USB_KEY_LOCATION_TABLE.CAP => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Caps,
                USB_KEY_LOCATION_TABLE.ENTER => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Enter_Image,
                USB_KEY_LOCATION_TABLE.SHIFT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Shift_Left_UK,
                USB_KEY_LOCATION_TABLE.SHIFT_R => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Shift_Right_UK,
                USB_KEY_LOCATION_TABLE.CTRL_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Ctrl_Left,
                USB_KEY_LOCATION_TABLE.WIN_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Win,
                USB_KEY_LOCATION_TABLE.ALT_L => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Alt_Left,
                USB_KEY_LOCATION_TABLE.SPACE => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Space,
                _ => (double)MINIKEY_SWITCH_SCALE_WIDTH_TYPE.Standard
            };
            double height = location switch
            {
                USB_KEY_LOCATION_TABLE.ENTER => (double)MINIKEY_SWITCH_SCALE_HEIGHT_TYPE.Enter_Image,
                _ => (double)MINIKEY_SWITCH_SCALE_HEIGHT_TYPE.Standard
            };

            double x;
            switch (location)
            {
                #region 左端が特定位置になる列
                case USB_KEY_LOCATION_TABLE.ESC:
                case USB_KEY_LOCATION_TABLE.TILDE:
                case USB_KEY_LOCATION_TABLE.TAB:
                case USB_KEY_LOCATION_TABLE.CAP:
                case USB_KEY_LOCATION_TABLE.SHIFT_L:
                case USB_KEY_LOCATION_TABLE.CTRL_L:
                    x = PADDING_X;
                    break;
                #endregion
                // INSERT joins PAGE_UP and PAGE_DOWN in the right-hand column at x 484.
                case USB_KEY_LOCATION_TABLE.PAGE_UP:
                case USB_KEY_LOCATION_TABLE.INSERT:
                case USB_KEY_LOCATION_TABLE.PAGE_DOWN:
                    x = PADDING_X + 468d;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    x = PADDING_X + 404d;
                    break;
                case USB_KEY_LOCATION_TABLE.ENTER:
                    x = PADDING_X + 426d;
                    break;
                // The short left Shift leaves room for RESERVED_7 beside it: SHIFT_L spans 16 to
                // 48, RESERVED_7 starts at 48 + 4 = 52 and ends at 80, and Z is pinned at 80 + 4 =
                // 84 so the rest of row 4 chains from there.
                case USB_KEY_LOCATION_TABLE.RESERVED_7:
                    x = PADDING_X + 36d;
                    break;
                case USB_KEY_LOCATION_TABLE.Z:
                    x = PADDING_X + 68d;
                    break;
                case USB_KEY_LOCATION_TABLE.ALT_R:
                    x = PADDING_X + 308d;
                    break;
                case USB_KEY_LOCATION_TABLE.CTRL_R:
                    x = PADDING_X + 372d;
                    break;
                default:
                    Rect p = locationTable[location - 1];
                    x = p.X + p.Width + KEY_MARGIN;
                    break;
            }
            if (!KeyboardUtility.IsValidKeyLocation(location, MULTI_LANGUAGE.UK))
            {
                return default(Rect);
            }
            double y;
            switch (location)
            {
                // UK fixed rows: Enter from row 2 (y 74), RESERVED_6 on row 3, RESERVED_7 on row 4
                // and RESERVED_5 on the bottom row, which GetY keeps out of that row.
                case USB_KEY_LOCATION_TABLE.ENTER:
                    y = PADDING_TOP + 64;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_6:
                    y = PADDING_TOP + 96;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_7:
                    y = PADDING_TOP + 128;
                    break;
                case USB_KEY_LOCATION_TABLE.RESERVED_5:
                    y = PADDING_TOP + 160;
                    break;
                default:
                    y = GetY(location);
                    break;
            }
            if (double.IsNaN(y))
            {
                return default(Rect);
            }
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>
    /// Image whose hit test succeeds only on its drawn shape, so presses on transparent parts are
    /// not reported as hits on this element.
    /// </summary>
    public class MouseButtonImage : Image
    {
        /// <summary>
        /// Returns true when every pixel in the inclusive rectangle from (x1, y1) to (x2, y2) has
        /// alpha 0, stopping at the first pixel with alpha above 0. Each pixel is copied on its own
        /// into a 4-byte buffer with stride 4 and byte 3 is read as alpha, so the source must be a
        /// 32-bit format with alpha last, such as Bgra32.
        /// </summary>
        private bool IsTransparent(BitmapSource source, int x1,
                                  int y1, int x2, int y2)
        {
            byte[] bPixels = new byte[4];  // ピクセル保存用
            // 1ピクセルを指定するフォーマット
            Int32Rect poi = new Int32Rect(x1, y1, 1, 1);
 
            // 行方向
            for (poi.Y = y1; poi.Y <= y2; ++poi.Y)  // 上端から下端
            {
                // 列方向
                for (poi.X = x1; poi.X <= x2; ++poi.X)  // 左端から右端
                {   // 1ピクセル情報を配列bPixelsに転送
                    source.CopyPixels(poi, bPixels, 4, 0);
                    if (bPixels[3] > 0)
                    {   // 不透明のとき
                        return false;
                    }
                }
            }
            return true;   // 四辺すべて透明のとき
        }
 
        /// <summary>
        /// Needs Source to be a BitmapSource; the hit point is mapped from element units to pixel
        /// units and then tested against the alpha channel.
        /// </summary>
        protected override HitTestResult HitTestCore(
                          PointHitTestParameters hitTestParameters)
        {
            // ソースをビットマップにキャスト
            BitmapSource source = (BitmapSource)this.Source;
            // 元の画像内で点座標を求める
            int pointX = (int)(hitTestParameters.HitPoint.X
                                 / this.ActualWidth * source.PixelWidth);
            // Example: a 100-pixel-wide bitmap shown 50 units wide maps a hit at X 25 to pixel 50,
            // and a hit on the right edge at X 50 to 100.
            int pointY = (int)(hitTestParameters.HitPoint.Y
                                 / this.ActualHeight * source.PixelHeight);
            // 点座標がソースに一致したとき、最大値 - 1 にする
            if (pointX == source.PixelWidth)
            {
                // A hit exactly on the right or bottom edge maps one past the last pixel, so it is
                // pulled back to the last one.
                pointX--;
            }
            if (pointY == source.PixelHeight)
            {
                pointY--;
            }
            // ソースの内側か外部にあるかで場合分け
            if (IsTransparent(source, 0, pointY, pointX, pointY) ||  // 左外部
                IsTransparent(source, pointX, pointY,
                              source.PixelWidth - 1, pointY) ||  // 右外部
                IsTransparent(source, pointX, 0, pointX, pointY) ||// 上外部
                IsTransparent(source, pointX, pointY,
                              pointX, source.PixelHeight - 1)) // 下外部
            {
                // The four scans run from the point to the left, right, top and bottom edges along
                // its row and column, each including the point. If any one of them is fully
                // transparent the point is not a hit, so only points with opaque pixels in all
                // four directions count; transparent gaps enclosed by an outline still count as
                // hits.
                return null;  // 透明領域のとき
            }
            // 不透明領域のときPointHitTestResultの戻り値を返す
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
    }
}
