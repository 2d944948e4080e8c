/*
 * Button that carries bindable key display state: a key size, a hover-suppression flag, selected,
 * changed and editing flags, and a label. NeedStatusView is derived from KeySize and is false only
 * for the RING size. The values are held as dependency properties so bindings and templates can
 * read them; the class adds no behaviour of its own.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PCWidget.View
{
    public class KeyboardButton : Button
    {
        public KEYSIZE KeySize
        {
            get { return (KEYSIZE)GetValue(KeySizeProperty); }
            set { SetValue(KeySizeProperty, value); }
        }

        /// <summary>
        /// Keys default to the KEY36 size when no size is set.
        /// </summary>
        public static readonly DependencyProperty KeySizeProperty = DependencyProperty.Register(nameof(KeySize), typeof(KEYSIZE), typeof(KeyboardButton), new PropertyMetadata(KEYSIZE.KEY36));

        public bool IgnoreHover
        {
            get { return (bool)GetValue(IgnoreHoverProperty); }
            set { SetValue(IgnoreHoverProperty, value); }
        }

        public static readonly DependencyProperty IgnoreHoverProperty = DependencyProperty.Register(nameof(IgnoreHover), typeof(bool), typeof(KeyboardButton), new PropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(KeyboardButton), new PropertyMetadata(false));

        public bool IsChanged
        {
            get { return (bool)GetValue(IsChangedProperty); }
            set { SetValue(IsChangedProperty, value); }
        }

        public static readonly DependencyProperty IsChangedProperty = DependencyProperty.Register(nameof(IsChanged), typeof(bool), typeof(KeyboardButton), new PropertyMetadata(false));


        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(KeyboardButton), new PropertyMetadata(false));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string, not null, so code that reads an unset label gets an empty
        /// string.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(KeyboardButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Plain computed property with no change notification, so a binding to it is not refreshed
        /// when KeySize changes after the binding has read it.
        /// </summary>
        public bool NeedStatusView
        {
            get => KeySize != KEYSIZE.RING;
        }
    }
}
