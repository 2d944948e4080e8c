/*
 * Builds the settings tab for a keyboard device and keeps the badge on its system settings menu in
 * step with the tab's own badge. The constructor fills MenuTabItems with four menu tabs in a fixed
 * order, each pointing back to this tab. SetNotifyIconBadge runs the base handling first, then
 * copies the same flag onto that one menu entry.
 */
using PCWidget.Properties;
using PCWidget.ViewModel;
using System.Linq;

namespace PCWidget.Communication
{
    class KeyboardDeviceTab : DeviceTabItemBase
    {
        /// <summary>
        /// Keyboards get no status panel, so callers receive null here.
        /// </summary>
        public override System.Windows.Controls.UserControl DeviceStatusContents => null;

        public KeyboardDeviceTab(KeyboardDeviceChangedEventArgs args) : base(args)
        {
            this.MenuTabItems.Add(new MenuTab(StringResources.STR_KEY_ASSIGNMENT_SETTINGS,
                                              MENU_TAB_TYPES.KEYBOARD_KEYBIND_SETTING,
                                              this,
                                              false, false));
            this.MenuTabItems.Add(new MenuTab(StringResources.STR_KEYBOARD_PERFORMANCE_SETTINGS,
                                              MENU_TAB_TYPES.KEYBOARD_PERFORMANCE_SETTINGS,
                                              this,
                                              false,false));
            this.MenuTabItems.Add(new MenuTab(StringResources.STR_ILLUMINATION_SETTINGS,
                                              MENU_TAB_TYPES.KEYBOARD_ILLUMINATION_SETTINGS,
                                              this,
                                              false, false));
            // Only this last entry, the system settings tab, passes true as its final flag.
            this.MenuTabItems.Add(new MenuTab(StringResources.STR_SYSTEM_SETTINGS,
                                              MENU_TAB_TYPES.KEYBOARD_SYSTEM_SETTINGS,
                                              this,
                                              false, true));
        }

        public override void SetNotifyIconBadge(bool isNotify)
        {
            base.SetNotifyIconBadge(isNotify);

            // If MenuTabItems is null or has no system settings entry, systemMenu is null and the
            // badge change ends with the base call.
            var systemMenu = this.MenuTabItems?.FirstOrDefault(tabItem => tabItem.MenuTabType == MENU_TAB_TYPES.KEYBOARD_SYSTEM_SETTINGS);
            if (systemMenu != null)
            {
                systemMenu.IsNotifyIconVisible = isNotify;
            }
        }
    }
}
