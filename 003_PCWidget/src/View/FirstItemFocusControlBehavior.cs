using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace PCWidget.View
{
    /**
    * Class:  FirstItemFocusControlBehavior
    * Description: Moving focus to first item control behavior class.
    */
    public class FirstItemFocusControlBehavior : Behavior<FrameworkElement>
    {
        #region dependency properties
        public static readonly DependencyProperty FirstItemProperty =
        DependencyProperty.Register(nameof(FirstItem), typeof(UIElement), typeof(FirstItemFocusControlBehavior), new PropertyMetadata(null));

        public UIElement FirstItem
        {
            get => (UIElement)GetValue(FirstItemProperty);
            set => SetValue(FirstItemProperty, value);
        }

        /// <summary>
        /// declare NeedMoveFocusProperty
        /// </summary>
        public static readonly DependencyProperty NeedMoveFocusProperty =
             DependencyProperty.Register("NeedMoveFocus", typeof(bool), typeof(FirstItemFocusControlBehavior), new PropertyMetadata(false, OnNeedMoveFocusPropertyChanged));
        #endregion

        #region private fields

        /// <summary>
        /// enable KeyPressed state
        /// </summary>
        private bool _enableKeyPressed;

        #endregion

        #region properties

        /// <summary>
        /// declare NeedMoveFocus property
        /// </summary>
        public bool NeedMoveFocus
        {
            get
            {
                return (bool)GetValue(NeedMoveFocusProperty);
            }
            set
            {
                SetValue(NeedMoveFocusProperty, value);
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// Handles the change of the NeedMoveFocus property.
        /// if needmovefocus value is false then skip setting.
        /// else move the item control's focus to first item.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnNeedMoveFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FirstItemFocusControlBehavior view)
            {
                view.SetFirstFocusItemControl(e.NewValue);
            }
        }

        /// <summary>
        /// Called after Behavior.Attach has been called.
        /// Override this method to hook up functionality in AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AssociatedObject_IsVisibleChanged);
            this.AssociatedObject.LayoutUpdated += AssociatedObject_LayoutUpdated;
            SetFirstFocusItemControl(this.NeedMoveFocus);
        }

        /// <summary>
        /// Every layout pass drops the first-item key and focus hooks. The Enter/Space block
        /// therefore lasts only until the next layout update after focus moves.
        /// </summary>
        private void AssociatedObject_LayoutUpdated(object? sender, System.EventArgs e)
        {
            if(this.FirstItem != null)
            {
                FirstItem.PreviewKeyDown -= FirstItem_PreviewKeyDown;
                FirstItem.LostFocus -= FirstItem_LostFocus;
            }
        }

        /// <summary>
        /// if needmovefocus value is false then skip setting.
        /// else move the item control's focus to first item.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetFirstFocusItemControl(this.NeedMoveFocus);
        }


        /// <summary>
        /// Called when detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            // base.OnDetaching runs first, but only FirstItem is used afterwards, so the unhooking
            // does not depend on AssociatedObject.
            base.OnDetaching();
            if (this.FirstItem != null)
            {
                FirstItem.PreviewKeyDown -= FirstItem_PreviewKeyDown;
                FirstItem.LostFocus -= FirstItem_LostFocus;
            }
        }

        /// <summary>
        /// LostFocus event handler.
        /// Enable key pressing and stop watching the first item.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments</param>
        private void FirstItem_LostFocus(object sender, RoutedEventArgs e)
        {
            this._enableKeyPressed = true;
            FirstItem.PreviewKeyDown -= FirstItem_PreviewKeyDown;
            FirstItem.LostFocus -= FirstItem_LostFocus;
        }

        /// <summary>
        /// PreviewKeyDown event handler.
        /// Handle keydown for Enter and Space key
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments</param>
        private void FirstItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key;
            // Enter and Space are swallowed while the first item holds focus that came from mouse
            // input. This stops the key that opened the area from activating the first item.
            if (this._enableKeyPressed == false && (key == Key.Enter || key == Key.Space))
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Focus moves only when the flag is true, the area is visible and the first item exists
        /// and is focusable. Otherwise the hooks are removed and keys are allowed.
        /// </summary>
        private void SetFirstFocusItemControl(object needMoveFocus)
        {
            // if NeedMoveFocus value is false, don't move the area focus.
            if (needMoveFocus is bool val && val && this.AssociatedObject.IsVisible && this.FirstItem != null && this.FirstItem.Focusable)
            {
                // This sets logical focus within the area's focus scope; keyboard focus may not
                // follow if the area is not the active scope.
                FocusManager.SetFocusedElement(this.AssociatedObject, this.FirstItem);
                FirstItem.PreviewKeyDown += FirstItem_PreviewKeyDown;
                FirstItem.LostFocus += FirstItem_LostFocus;

                // Blocking is armed only after mouse input; keyboard or other input leaves keys
                // enabled.
                this._enableKeyPressed = InputManager.Current.MostRecentInputDevice is MouseDevice ? false : true;
            }
            else
            {
                if (this.FirstItem != null)
                {
                    this.FirstItem.PreviewKeyDown -= FirstItem_PreviewKeyDown;
                    this.FirstItem.LostFocus -= FirstItem_LostFocus;
                    this._enableKeyPressed = true;
                }
            }
        }
    }
}
