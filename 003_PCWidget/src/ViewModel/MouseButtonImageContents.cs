/*
 * Holds the sixteen button images for one mouse part as WPF dependency properties, one for each
 * combination of default or changed, saved or unsaved, selected or not, and hover or rest. A
 * constructor takes either a BUTTONS value, which is mapped to a part prefix, or a prefix given
 * directly. The private static SetValue then walks this type's own public ImageSource properties
 * by reflection. It loads each image from an application pack resource whose name joins the prefix
 * and the property name, so the property names double as the file-name suffixes. All loading
 * happens once, in the constructor, and the images are stored as local values.
 */
using PCWidget.Communication;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Class to store button images.
    /// </summary>
    public class MouseButtonImageContents : FrameworkContentElement
    {
        /// <summary>
        /// Normal image: unselected, no mouse over
        /// </summary>
        public static readonly DependencyProperty DefaultRestProperty = DependencyProperty.Register(nameof(DefaultRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        /// <summary>
        /// Like every wrapper here, it only forwards to GetValue and SetValue on its registered
        /// property, so bindings and styles see the same value. For part MOUSE_LEFT this one is
        /// loaded from Resources/MOUSE_LEFT_DefaultRest.png, and renaming the property changes
        /// which file is loaded.
        /// </summary>
        public ImageSource DefaultRest { get => (ImageSource)GetValue(DefaultRestProperty); set => SetValue(DefaultRestProperty, value); }

        /// <summary>
        /// Normal image: unselected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultHoverProperty = DependencyProperty.Register(nameof(DefaultHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultHover { get => (ImageSource)GetValue(DefaultHoverProperty); set => SetValue(DefaultHoverProperty, value); }

        /// <summary>
        /// Normal image: selected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultSelectedRestProperty = DependencyProperty.Register(nameof(DefaultSelectedRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultSelectedRest { get => (ImageSource)GetValue(DefaultSelectedRestProperty); set => SetValue(DefaultSelectedRestProperty, value); }

        /// <summary>
        /// Normal image: selected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultSelectedHoverProperty = DependencyProperty.Register(nameof(DefaultSelectedHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultSelectedHover { get => (ImageSource)GetValue(DefaultSelectedHoverProperty); set => SetValue(DefaultSelectedHoverProperty, value); }

        /// <summary>
        /// Unsaved: unselected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultUnsaveRestProperty = DependencyProperty.Register(nameof(DefaultUnsaveRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        /// <summary>
        /// The Unsave group loads files with the Unsave suffixes, for example
        /// Resources/MOUSE_RING_DefaultUnsaveRest.png for the middle button.
        /// </summary>
        public ImageSource DefaultUnsaveRest { get => (ImageSource)GetValue(DefaultUnsaveRestProperty); set => SetValue(DefaultUnsaveRestProperty, value); }

        /// <summary>
        /// Unsaved: unselected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultUnsaveHoverProperty = DependencyProperty.Register(nameof(DefaultUnsaveHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultUnsaveHover { get => (ImageSource)GetValue(DefaultUnsaveHoverProperty); set => SetValue(DefaultUnsaveHoverProperty, value); }

        /// <summary>
        /// Unsaved: selected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultUnsaveSelectedRestProperty = DependencyProperty.Register(nameof(DefaultUnsaveSelectedRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultUnsaveSelectedRest { get => (ImageSource)GetValue(DefaultUnsaveSelectedRestProperty); set => SetValue(DefaultUnsaveSelectedRestProperty, value); }

        /// <summary>
        /// Unsaved: selected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty DefaultUnsaveSelectedHoverProperty = DependencyProperty.Register(nameof(DefaultUnsaveSelectedHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource DefaultUnsaveSelectedHover { get => (ImageSource)GetValue(DefaultUnsaveSelectedHoverProperty); set => SetValue(DefaultUnsaveSelectedHoverProperty, value); }

        /// <summary>
        /// Changed: unselected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedRestProperty = DependencyProperty.Register(nameof(ChangedRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        /// <summary>
        /// The Changed group mirrors the four Default images under Changed names, for example
        /// Resources/MOUSE_SIDE_A_ChangedRest.png.
        /// </summary>
        public ImageSource ChangedRest { get => (ImageSource)GetValue(ChangedRestProperty); set => SetValue(ChangedRestProperty, value); }

        /// <summary>
        /// Changed: unselected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedHoverProperty = DependencyProperty.Register(nameof(ChangedHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedHover { get => (ImageSource)GetValue(ChangedHoverProperty); set => SetValue(ChangedHoverProperty, value); }

        /// <summary>
        /// Changed: selected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedSelectedRestProperty = DependencyProperty.Register(nameof(ChangedSelectedRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedSelectedRest { get => (ImageSource)GetValue(ChangedSelectedRestProperty); set => SetValue(ChangedSelectedRestProperty, value); }

        /// <summary>
        /// Changed: selected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedSelectedHoverProperty = DependencyProperty.Register(nameof(ChangedSelectedHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedSelectedHover { get => (ImageSource)GetValue(ChangedSelectedHoverProperty); set => SetValue(ChangedSelectedHoverProperty, value); }

        /// <summary>
        /// Changed and unsaved: unselected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedUnsaveRestProperty = DependencyProperty.Register(nameof(ChangedUnsaveRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        /// <summary>
        /// The ChangedUnsave group completes the sixteen combinations; each property name must have
        /// a matching resource file for every part prefix in use.
        /// </summary>
        public ImageSource ChangedUnsaveRest { get => (ImageSource)GetValue(ChangedUnsaveRestProperty); set => SetValue(ChangedUnsaveRestProperty, value); }

        /// <summary>
        /// Changed and unsaved: unselected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedUnsaveHoverProperty = DependencyProperty.Register(nameof(ChangedUnsaveHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedUnsaveHover { get => (ImageSource)GetValue(ChangedUnsaveHoverProperty); set => SetValue(ChangedUnsaveHoverProperty, value); }

        /// <summary>
        /// Changed and unsaved: selected, no mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedUnsaveSelectedRestProperty = DependencyProperty.Register(nameof(ChangedUnsaveSelectedRest), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedUnsaveSelectedRest { get => (ImageSource)GetValue(ChangedUnsaveSelectedRestProperty); set => SetValue(ChangedUnsaveSelectedRestProperty, value); }

        /// <summary>
        /// Changed and unsaved: selected, with mouse over.
        /// </summary>
        public static readonly DependencyProperty ChangedUnsaveSelectedHoverProperty = DependencyProperty.Register(nameof(ChangedUnsaveSelectedHover), typeof(ImageSource), typeof(MouseButtonImageContents), new PropertyMetadata(null));
        public ImageSource ChangedUnsaveSelectedHover { get => (ImageSource)GetValue(ChangedUnsaveSelectedHoverProperty); set => SetValue(ChangedUnsaveSelectedHoverProperty, value); }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="button">Target button.</param>
        public MouseButtonImageContents(BUTTONS button)
        {
            // Any button outside the five listed keeps the empty name, so every URI becomes
            // Resources/_<property>.png.
            string name = string.Empty;

            switch (button)
            {
                case BUTTONS.LEFT_BUTTON:
                    name = "MOUSE_LEFT";
                    break;
                case BUTTONS.RIGHT_BUTTON:
                    name = "MOUSE_RIGHT";
                    break;
                case BUTTONS.MIDDLE_BUTTON:
                    name = "MOUSE_RING";
                    break;
                // The numbered side buttons map to lettered parts the other way round:
                // SIDE_BUTTON1 takes the B images and SIDE_BUTTON2 takes the A images.
                case BUTTONS.SIDE_BUTTON1:
                    name = "MOUSE_SIDE_B";
                    break;
                case BUTTONS.SIDE_BUTTON2:
                    name = "MOUSE_SIDE_A";
                    break;
                default:
                    break;
            }

            // All sixteen images are loaded here, during construction.
            SetValue(name, this);
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="partsName">Part name to display.</param>
        public MouseButtonImageContents(string partsName)
        {
            // The prefix is used as given, with no check that matching resources exist.
            SetValue(partsName, this);
        }

        /// <summary>
        /// Set value.
        /// </summary>
        /// <param name="partsName">Part name.</param>
        /// <param name="target">Setting target.</param>
        private static void SetValue(string partsName, MouseButtonImageContents target)
        {
            // GetType() returns the runtime type, and DeclaredOnly limits the search to properties
            // declared on that exact type. Inherited FrameworkContentElement properties are
            // therefore skipped; on a subclass, only the subclass's own properties would be
            // scanned.
            PropertyInfo[] infos = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            foreach (PropertyInfo info in infos)
            {
                // Every one of the sixteen wrappers declared here is typed ImageSource, so each
                // one receives an image.
                if (info.PropertyType == typeof(ImageSource))
                {
                    // The reflected setter calls the CLR wrapper, which stores the image as a
                    // local value. A BitmapImage is an ImageSource, so the assignment matches the
                    // property type.
                    info.SetValue(target, GetImage(partsName, info.Name));
                }
            }
        }

        /// <summary>
        /// Load image.
        /// </summary>
        /// <param name="partsName">Part name.</param>
        /// <param name="statusName">Status name.</param>
        /// <returns>Image information.</returns>
        private static BitmapImage GetImage(string partsName, string statusName)
        {
            Uri uri = new Uri($"pack://application:,,,/Resources/{partsName}_{statusName}.png");
            // The URI is passed to KeyboardMouseSilkObjects.GetImage unchanged, so what a missing
            // resource yields depends on that method.
            return KeyboardMouseSilkObjects.GetImage(uri);
        }
    }
}
