/*
 * Adds model-number text and its visibility, top margins for text and icon, and a second text line
 * to a MenuItemBase tab entry, each held in a dependency property. The full constructor takes the
 * second line, and the parameterless one clears it to null.
 */
using System.Windows;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    public partial class DeviceTabItem : MenuItemBase
    {
        /// <summary>
        /// Each accessor only forwards to GetValue and SetValue, because bindings write the
        /// dependency property directly without calling the wrapper.
        /// </summary>
        public string ModelNumberText
        {
            get { return (string)GetValue(ModelNumberTextProperty); }
            set { SetValue(ModelNumberTextProperty, value); }
        }

        public bool IsModelNumberVisible
        {
            get { return (bool)GetValue(IsModelNumberVisibleProperty); }
            set { SetValue(IsModelNumberVisibleProperty, value); }
        }

        public double TextMarginTop
        {
            get { return (double)GetValue(TextMarginTopProperty); }
            set { SetValue(TextMarginTopProperty, value); }
        }

        public double IconMarginTop
        {
            get { return (double)GetValue(IconMarginTopProperty); }
            set { SetValue(IconMarginTopProperty, value); }
        }

        public string Text2nd
        {
            get { return (string)GetValue(Text2ndProperty); }
            set { SetValue(Text2ndProperty, value); }
        }

        /// <summary>
        /// A plain public field, not a dependency property, so it cannot be a binding target and
        /// raises no change notice; it starts at 0.
        /// </summary>
        public int monitorCollectionIndex = 0;

        public DeviceTabItem(string text, string text2nd, string iconName = null, bool isBottomItem = false)
            : base(text, iconName, isBottomItem)
        {
            Text2nd = text2nd;
        }

        public DeviceTabItem()
            : base()
        {
            Text2nd = null;
        }
    }
}
