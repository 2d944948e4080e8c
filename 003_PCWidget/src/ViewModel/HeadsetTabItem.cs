/*
 * Headset tab menu entry that forwards its text, icon name and bottom flag to MenuItemBase; the
 * parameterless form uses empty text.
 */
namespace PCWidget.ViewModel
{
    public class HeadsetTabItem : MenuItemBase
    {
        public HeadsetTabItem(string text, string iconName = null, bool isBottomItem = false) : base(text, iconName, isBottomItem)
        {

        }

        public HeadsetTabItem() : this(string.Empty) { }
    }
}
