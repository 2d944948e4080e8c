/*
 * Holds one crosshair entry as a name and an icon, both stored as WPF dependency properties so
 * they can be bound and styled, with ToString giving the name for display.
 */
using System.Windows;
using System.Windows.Media;
namespace PCWidget.ViewModel
{
    public class CrosshairItem : FrameworkContentElement
    {
        public static readonly DependencyProperty CrosshairNameProperty =
            DependencyProperty.Register("CrosshairName", typeof(string), typeof(CrosshairItem), new PropertyMetadata(null));
        public string CrosshairName
        {
            get { return (string)GetValue(CrosshairNameProperty); }
            set { SetValue(CrosshairNameProperty, value); }
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(CrosshairItem), new PropertyMetadata(null));
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public CrosshairItem() { }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, not this one, so Icon
        /// stays null either way.
        /// </summary>
        public CrosshairItem(ImageSource icon = null)
        {
            Icon = icon;
        }

        // ComboBox에서 이름만 보이게
        public override string ToString()
        {
            // Returns null until a name is set, because the property's default is null.
            return CrosshairName;
        }
    }
}
