/*
 * Settings menu entry that forwards its text, icon name and bottom flag to MenuItemBase; the
 * parameterless form uses empty text.
 */
namespace PCWidget.ViewModel
{
    public class SettingsMenuItem : MenuItemBase
    {
        public SettingsMenuItem(string text, string iconName = null, bool isBottomItem = false) : base(text, iconName, isBottomItem)
        {

        }

        public SettingsMenuItem() : this(string.Empty) { }
    }
}
