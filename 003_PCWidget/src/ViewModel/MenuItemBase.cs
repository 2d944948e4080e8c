/*
 * Base state for menu entries: a label plus flags for selection, visibility, tray-icon visibility,
 * system-settings grouping and bottom placement, with each setter going through the inherited
 * SetProperty. Derived entries choose one of two protected constructors, and each one sets a
 * different flag.
 */
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public abstract class MenuItemBase : ObservableObject
    {
        private string text = null!;
        private bool isSelected = false;
        /// <summary>
        /// Entries start visible, and this is the only flag that defaults to true.
        /// </summary>
        private bool isVisible = true;
        private bool isNotifyIconVisible = false;
        private bool isSystemSettings = false;
        private bool isBottomItem = false;

        /// <summary>
        /// Reports the runtime class name of the derived entry, not MenuItemBase.
        /// </summary>
        public string TypeName => GetType().Name;

        public string Text { get => text; set => SetProperty(ref text, value); }
        public bool IsSelected { get => isSelected; set => SetProperty(ref isSelected, value); }
        public bool IsVisible { get => isVisible; set => SetProperty(ref isVisible, value); }
        public bool IsNotifyIconVisible { get => isNotifyIconVisible; set => SetProperty(ref isNotifyIconVisible, value); }
        public bool IsSystemSettings { get => isSystemSettings; set => SetProperty(ref isSystemSettings, value); }
        public bool IsBottomItem { get => isBottomItem; set => SetProperty(ref isBottomItem, value); }


        protected MenuItemBase(string text,bool IsSystemSettings)
        {
            this.text = text;
            // isBottomItem keeps its false default on this path.
            isSystemSettings = IsSystemSettings;
        }

        /// <summary>
        /// Menu entry with a label, placed at the bottom of the menu when isBottomItem is set. The
        /// icon name is left to the derived entries that draw an icon.
        /// </summary>
        protected MenuItemBase(string text, string iconName = null, bool isBottomItem = false)
        {
            this.text = text;
            // isSystemSettings stays false on this path.
            this.isBottomItem = isBottomItem;
        }

        /// <summary>
        /// Leaves text null, so ToString returns null until Text is assigned.
        /// </summary>
        public MenuItemBase() : this(null!,false)
        {
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
