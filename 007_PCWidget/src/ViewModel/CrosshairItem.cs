/*
 * Describes one crosshair choice as a name and an icon stored in WPF dependency properties, so
 * items can be declared in XAML and bound like any element property. ToString returns the name,
 * which an items control shows when no template is given.
 */
using LOG = PCWidget.Utility.LogWrapper;

using System.Windows;
using System.Windows.Media;

#pragma warning disable CS1591

namespace PCWidget.ViewModel
{
    public class CrosshairItem : FrameworkContentElement
    {
        #region Dependency Property
        /// <summary>
        /// Registered against CrosshairItem with a null default. WPF sets it through SetValue and
        /// bypasses the CLR wrapper, so the wrapper below must do nothing but forward.
        /// </summary>
        public static readonly DependencyProperty CrosshairNameProperty =
            DependencyProperty.Register(
                nameof(CrosshairName)
                , typeof(string)
                , typeof(CrosshairItem)
                , new PropertyMetadata(default(string))
            );

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(
                nameof(Icon)
                , typeof(ImageSource)
                , typeof(CrosshairItem)
                , new PropertyMetadata(default(ImageSource))
            );
        #endregion

        #region Property Accessor
        public string CrosshairName
        {
            get { return (string)GetValue(CrosshairNameProperty); }
            set { SetValue(CrosshairNameProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        #endregion

        #region Method
        public override string ToString()
        {
            return CrosshairName;
        }
        #endregion
    }
}
