using PCWidget.Utility;
using System.Windows;
using System.Windows.Media;
using PCWidget.Model;
using System.Runtime.CompilerServices;


namespace PCWidget.ViewModel
{
    public partial class MenuItemBase : ObservableObject
    {
        /// <summary>
        /// Gets or sets the text of item.
        /// </summary>
        public string Text
        {
            // Text and IconName are stored in Model fields and raise change notification when set
            // through SetProperty.
            get => Model.Text;
            set => SetProperty(ref Model.Text, value);
        }

        /// <summary>
        /// Gets or sets the icon name of item.
        /// </summary>
        public string IconName
        {
            get => Model.IconName;
            set => SetProperty(ref Model.IconName, value);
        }

        /// <summary>
        /// Gets the icon of item.
        /// </summary>
        public ImageSource Icon { get; }

        /// <summary>
        /// Gets or sets to notify icon is visible.
        /// </summary>
        public bool IsNotifyIconVisible
        {
            get => Model.IsNotifyIconVisible;
            set => SetProperty(ref Model.IsNotifyIconVisible, value);
        }
        public bool IsBottomItem
        {
            get => Model.IsBottomItem;
            set => SetProperty(ref Model.IsBottomItem, value);
        }

        #region Constructor
        /// <summary>
        /// Chains to the parameterless constructor, whose setup therefore runs before this body.
        /// </summary>
        public MenuItemBase(
            string text, string iconName = null, bool isBottomItem = false) : this()
        {
        }


        public MenuItemBase()
        {
        }
        #endregion

        #region Method

        /// <summary>
        /// Menu items display their Text wherever they are converted to a string, such as a list
        /// without a template.
        /// </summary>
        public override string ToString() => Text;
        #endregion
    }
}
