/*
 * Lays out key buttons at fixed coordinates that are computed once per table type and language.
 * Subclasses give rows of key codes and a width for each key. The constructor turns these into
 * key-to-Rect pairs held in a static cache, and ArrangeOverride places each child by looking up
 * its KeyCode attached property. The panel's height comes from the last cached rectangle.
 */
using PCWidget.Communication;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCWidget.View
{
    public abstract class ListKeyPanel : Panel
    {
        private const int ITEM_HEIGHT = 28;
        protected const int ITEM_WIDTH = 28;

        private static readonly double WIDTH = 528;
        private static readonly int ITEM_SPACING = 4;
        private static readonly int LEFT_MARGIN = 10;
        private static readonly double TOP_MARGIN = 12;
        private static readonly double BOTTOM_MARGIN = 4;

        /// <summary>
        /// Static cache keyed by table type, then by language. Every instance shares it and it is
        /// never cleared, so only the first instance for each pair builds a table.
        /// </summary>
        private static Dictionary<string, Dictionary<MULTI_LANGUAGE, List<KeyValuePair<Enum, Rect>>>> keyCodeTableCollection = [];

        public static readonly DependencyProperty KeyCodeProperty = DependencyProperty.RegisterAttached(
            "KeyCode",
            typeof(Enum),
            typeof(ListKeyPanel),
            new FrameworkPropertyMetadata(STANDARD_KEY.RELEASE, new PropertyChangedCallback(OnKeyCodeChanged)));

        protected abstract IEnumerable<IEnumerable<Enum>> GetKeyCodes();

        protected abstract double GetKeyWidth(Enum keyCode);

        private string tableType { get; }

        private MULTI_LANGUAGE language { get; }

        /// <summary>
        /// Bottom of the last rectangle plus both margins. With three rows the last y is 2 × 32 +
        /// 12 = 76, giving 76 + 28 + 12 + 4 = 120. An empty table gives 0.
        /// </summary>
        private double panelHeight => keyCodeTableCollection[tableType][language]
            .Select(key => key.Value.Height + key.Value.Y + TOP_MARGIN + BOTTOM_MARGIN)
            .LastOrDefault();

        public static Enum GetKeyCode(DependencyObject obj)
        {
            return (Enum)obj.GetValue(KeyCodeProperty);
        }

        public static void SetKeyCode(DependencyObject obj, Enum value)
        {
            obj.SetValue(KeyCodeProperty, value);
        }

        protected static void OnKeyCodeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is UIElement element && VisualTreeHelper.GetParent(element) is ListKeyPanel panel)
            {
                panel.InvalidateArrange();
            }
        }

        protected virtual bool IsSameSizePreviousKey(Enum keyCode)
        {
            return false;
        }

        /// <summary>
        /// GetKeyCodes and GetKeyWidth run from here, before any derived constructor body, so their
        /// overrides may rely only on static data.
        /// </summary>
        public ListKeyPanel(string tableType, MULTI_LANGUAGE language)
        {
            this.tableType = tableType;
            this.language = language;

            if (keyCodeTableCollection.TryGetValue(tableType, out var languageTables))
            {
                if (!languageTables.ContainsKey(language))
                {
                    languageTables.Add(language, MakeKeyCodeTable().ToList());
                }
            }
            else
            {
                keyCodeTableCollection.Add(tableType, new Dictionary<MULTI_LANGUAGE, List<KeyValuePair<Enum, Rect>>>
                {
                    { language, MakeKeyCodeTable().ToList() }
                });
            }
        }

        private IEnumerable<KeyValuePair<Enum, Rect>> MakeKeyCodeTable()
        {
            int row = 0;
            double x = LEFT_MARGIN;
            double y = TOP_MARGIN;
            double width = 0;

            foreach (IEnumerable<Enum> keys in GetKeyCodes().ToList())
            {
                x = LEFT_MARGIN;
                y = row * (ITEM_HEIGHT + ITEM_SPACING) + TOP_MARGIN;

                foreach (Enum keyCode in keys)
                {
                    // A key flagged by IsSameSizePreviousKey keeps the previous x and width, so it
                    // gets the same rectangle as the key before it. Otherwise the row's first key
                    // starts at LEFT_MARGIN and each later key at previous x + width + 4; for
                    // widths 28 and 28 that gives x = 10, then 42.
                    if (!IsSameSizePreviousKey(keyCode))
                    {
                        x = keys.First().Equals(keyCode) ? LEFT_MARGIN : x + width + ITEM_SPACING;
                        width = GetKeyWidth(keyCode);
                    }

                    yield return new KeyValuePair<Enum, Rect>(keyCode, new Rect(new Point(x, y), new Size(width, ITEM_HEIGHT)));
                }

                row++;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(WIDTH, panelHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                // Enum.Equals also compares enum types, so STANDARD_KEY.L_CTRL and
                // KEYCODE_MODIFY.L_CTRL are separate entries. A key missing from the table yields
                // an empty Rect, and its child is collapsed.
                Rect rect = keyCodeTableCollection[tableType][language]
                    .FirstOrDefault(k => k.Key.Equals(GetKeyCode(child)))
                    .Value;

                child.Visibility = rect.Width > 0 && rect.Height > 0 ? Visibility.Visible : Visibility.Collapsed;
                child.Arrange(rect);
            }

            return new Size(WIDTH, panelHeight);
        }
    }
}
