/*
 * Menu item for the settings menu. The three-argument constructor runs the parameterless one
 * first, then assigns text, icon name and bottom flag in one tuple assignment through the base
 * class's notifying setters.
 */
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ViewModel for settings menu item.
    /// </summary>
    public class SettingsMenuItem : MenuItemBase
    {
        #region Constructor
        public SettingsMenuItem(
            string text, string iconName = null, bool isBottomItem = false) : this()
            => (this.Text, this.IconName, this.IsBottomItem) = (text, iconName, isBottomItem);

        public SettingsMenuItem() { }
        #endregion
    }
}
