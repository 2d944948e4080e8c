/*
 * Shows or hides the attached element according to the state of a target TextBox, in the manner of
 * a placeholder. While IsVisibleFlag is false, the element is hidden whenever the TextBox has
 * focus or holds text, and shown when it is empty and unfocused. While the flag is true, focus and
 * text changes leave the element alone. Focus gain, focus loss and text changes on the TextBox all
 * run one handler. On gaining focus, that handler also runs the ColorPicketInputFiledFocus command
 * of a ColorSelectViewModel found as the TextBox's DataContext.
 */
using Microsoft.Xaml.Behaviors;
using PCWidget.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /**
    * Class:  Dummtextbox To target Textbox Behaviour
    * Description: Dummy To Target Textbox Behaviour class.
    */
    public class DummyToTargetTextboxBehaviour : Behavior<UIElement>
    {
        /// <summary>
        /// Changing this value moves the focus and text subscriptions from the old TextBox to the
        /// new one.
        /// </summary>
        public static readonly DependencyProperty TargetTextBoxProperty =
            DependencyProperty.Register(nameof(TargetTextBox), typeof(TextBox), typeof(DummyToTargetTextboxBehaviour), new PropertyMetadata(null, OnTargetTextBoxChanged));

        public TextBox TargetTextBox
        {
            get => (TextBox)GetValue(TargetTextBoxProperty);
            set => this.SetValue(TargetTextBoxProperty, value);
        }

        public static readonly DependencyProperty IsVisibleFlagProperty =
            DependencyProperty.Register(nameof(IsVisibleFlag), typeof(bool), typeof(DummyToTargetTextboxBehaviour), new PropertyMetadata(true, OnChangedIsVisibleFlag));

        public bool IsVisibleFlag
        {
            get => (bool)GetValue(IsVisibleFlagProperty);
            set
            {
                this.SetValue(IsVisibleFlagProperty, value);
            }
        }


        /// <summary>
        /// True makes the element Visible and false makes it Hidden, which keeps its layout space.
        /// Values set before attachment are handled in OnAttached, since AssociatedObject is null
        /// until then.
        /// </summary>
        private static void OnChangedIsVisibleFlag(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DummyToTargetTextboxBehaviour view && view.AssociatedObject != null)
            {
                bool isVisible = (bool)e.NewValue;
                if (isVisible)
                {
                    view.AssociatedObject.Visibility = Visibility.Visible;
                }
                else
                {
                    view.AssociatedObject.Visibility = Visibility.Hidden;
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The flag's change callback cannot act before AssociatedObject exists, so a false
            // value present at attach time is applied here.
            if (!IsVisibleFlag)
            {
                AssociatedObject.Visibility = Visibility.Hidden;
            }

            if (TargetTextBox != null)
            {
                TargetTextBox.GotFocus += OnTargetTextBoxFocusChanged;
                TargetTextBox.LostFocus += OnTargetTextBoxFocusChanged;
            }
        }

        protected override void OnDetaching()
        {
            if (TargetTextBox != null)
            {
                TargetTextBox.GotFocus -= OnTargetTextBoxFocusChanged;
                TargetTextBox.LostFocus -= OnTargetTextBoxFocusChanged;
            }

            base.OnDetaching();
        }

        private static void OnTargetTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DummyToTargetTextboxBehaviour view)
            {
                // Unsubscribing the old TextBox keeps a replaced target from still driving this
                // element.
                if (e.OldValue is TextBox oldTextBox)
                {
                    oldTextBox.GotFocus -= view.OnTargetTextBoxFocusChanged;
                    oldTextBox.LostFocus -= view.OnTargetTextBoxFocusChanged;
                    oldTextBox.TextChanged -= view.OnTargetTextBoxFocusChanged;
                }

                if (e.NewValue is TextBox newTextBox)
                {
                    newTextBox.GotFocus += view.OnTargetTextBoxFocusChanged;
                    newTextBox.LostFocus += view.OnTargetTextBoxFocusChanged;
                    newTextBox.TextChanged += view.OnTargetTextBoxFocusChanged;
                }
            }
        }


        private void OnTargetTextBoxFocusChanged(object sender, RoutedEventArgs e)
        {
            // Comparing the routed event's name limits the view-model call to focus gain;
            // LostFocus and TextChanged skip it.
            if (e.RoutedEvent.Name == "GotFocus")
            {
                if (this.TargetTextBox.DataContext is ColorSelectViewModel vm)
                {
                    vm.ColorPicketInputFiledFocus.Execute(sender);
                }
            }

            // With the flag true, the element keeps the visibility the flag gave it.
            if (this.IsVisibleFlag)
            {
                return;
            }
            if (this.AssociatedObject != null)
            {
                // Focus takes precedence over text: a focused empty TextBox still hides the
                // element, and only an unfocused empty one shows it.
                if (this.TargetTextBox?.IsFocused == true)
                {
                    this.AssociatedObject.Visibility = Visibility.Hidden;
                }
                else if (!string.IsNullOrEmpty(this.TargetTextBox?.Text))
                {
                    this.AssociatedObject.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.AssociatedObject.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
