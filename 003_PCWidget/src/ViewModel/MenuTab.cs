/*
 * A menu entry bound to a tab kind and its owning device tab item, built through the base
 * constructor that sets the system-settings flag.
 */
using System.Windows;

namespace PCWidget.ViewModel
{
    public class MenuTab : MenuItemBase
    {
        public MENU_TAB_TYPES MenuTabType { get; }
        public DeviceTabItemBase Parent { get; }

        public MenuTab(string text, MENU_TAB_TYPES menuTabType, DeviceTabItemBase parent, bool visible = false, bool isSystemSettings = false) : base(text,isSystemSettings)
        {
            MenuTabType = menuTabType;
            Parent = parent;
            // Unlike the base default, a tab starts hidden unless visible is passed as true.
            IsVisible = visible;
        }
    }
}
