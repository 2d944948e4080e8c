/*
 * A MenuItemBase tab entry that forwards both constructors unchanged and adds no state of its own.
 */
using LOG = PCWidget.Utility.LogWrapper;

#pragma warning disable CS1591, CS1591

namespace PCWidget.ViewModel
{   
    public class HeadsetTabItem : MenuItemBase
    {
        public HeadsetTabItem(string text, string iconName = null, bool isBottomItem = false)
            : base(text, iconName, isBottomItem)
        {
        }

        public HeadsetTabItem()
            : base()
        {
        }
    }
}
