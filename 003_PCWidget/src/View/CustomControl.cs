/*
 * Two families of list boxes turn a left press on an item into a press-then-release selection. A
 * press sets the IsClicked and IsMouseOverClicked flags on the item, takes mouse capture and
 * records the item's content on its list. While the item holds capture, moving the pointer toggles
 * IsMouseOverClicked. A release inside the item's bounds selects the item by index, and the
 * capture is then released. CustomListBox and CustomListBoxItem pair directly, while
 * CustomListBoxCommon builds containers from a type given in ItemContainerType, which
 * CustomListBoxPressable sets to its pressable item. CustomListBoxWithFocusableChildren adds
 * keyboard focus routing into items and between an item and its named left and right template
 * parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.View {
    /// <summary>
    /// Generates CustomListBoxItem for each entry, so those items' press handlers decide selection
    /// through MouseDownSelectedItem.
    /// </summary>
    public class CustomListBox : ListBox {
        /// <summary>
        /// Content of the item under the latest press, written on button down and cleared on button
        /// up. A release selects only while this is non-null, so a release without a matching press
        /// on this list selects nothing.
        /// </summary>
        public object MouseDownSelectedItem = null;

        protected override DependencyObject GetContainerForItemOverride() {
            return new CustomListBoxItem();
        }

        /// <summary>
        /// Items that already are CustomListBoxItem serve as their own containers; any other item
        /// gets one from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item) {
            return item is CustomListBoxItem;
        }

        /// <summary>
        /// PageUp/PageDownキーで選択項目を移動させない
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            // Key navigation lives in the base call, so skipping it for these two keys is what
            // stops paging; e.Handled is not set here.
            switch (e.Key) {
                case Key.PageUp:
                case Key.PageDown:
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Moves keyboard focus to the list itself on any mouse button press within it, after the
        /// base handling.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            this.Focus();
        }
    }

    /// <summary>
    /// Container that exposes its pressed state through two attached booleans for styles to read:
    /// IsClicked while the left button is down on it, IsMouseOverClicked while a held press is over
    /// it.
    /// </summary>
    public class CustomListBoxItem : ListBoxItem {
        public static readonly DependencyProperty IsClickedProperty =
            DependencyProperty.RegisterAttached(
                "IsClicked",
                typeof(bool),
                typeof(CustomListBoxItem),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsMouseOverClickedProperty =
            DependencyProperty.RegisterAttached(
                "IsMouseOverClicked",
                typeof(bool),
                typeof(CustomListBoxItem),
                new PropertyMetadata(false));

        /// <summary>
        /// When true, a press is neither captured nor marked handled, so a child control in the
        /// item still gets the click. OnMouseLeave then resets both flags, since without capture
        /// the item may never see the release.
        /// </summary>
        public bool NeedChildEventKickFirst {
            get { return (bool)GetValue(NeedChildEventKickFirstProperty); }
            set { SetValue(NeedChildEventKickFirstProperty, value); }
        }

        public static readonly DependencyProperty NeedChildEventKickFirstProperty =
            DependencyProperty.Register(
                "NeedChildEventKickFirst",
                typeof(bool),
                typeof(CustomListBoxItem),
                new PropertyMetadata(false));

        /// <summary>
        /// True only while this item holds capture it took on press, so the release handler frees
        /// capture only when it was taken here.
        /// </summary>
        private bool isCaptured = false;

        /// <summary>
        /// Handlers are attached per instance; the static ones recover the item from sender.
        /// </summary>
        public CustomListBoxItem() {
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            MouseMove += OnMouseMove;
            MouseLeave += OnMouseLeave;
        }

        ~CustomListBoxItem() {
            PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            MouseMove -= OnMouseMove;
            MouseLeave -= OnMouseLeave;
        }

        public static bool GetIsClicked(DependencyObject d) {
            return (bool)d.GetValue(IsClickedProperty);
        }

        public static void SetIsClicked(DependencyObject d, bool value) {
            d.SetValue(IsClickedProperty, value);
        }

        public static bool GetIsMouseOverClicked(DependencyObject d) {
            return (bool)d.GetValue(IsMouseOverClickedProperty);
        }

        public static void SetIsMouseOverClicked(DependencyObject d, bool value) {
            d.SetValue(IsMouseOverClickedProperty, value);
        }

        public static bool GetNeedChildEventKickFirst(DependencyObject d) {
            return (bool)d.GetValue(NeedChildEventKickFirstProperty);
        }

        public static void SetNeedChildEventKickFirst(DependencyObject d, bool value) {
            d.SetValue(NeedChildEventKickFirstProperty, value);
        }

        /// <summary>
        /// Marking the event handled keeps the item's default press handling, which would select at
        /// once, from running, so selection waits for the release. With NeedChildEventKickFirst the
        /// event keeps routing to the clicked child, and isCaptured stays false.
        /// </summary>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var me = sender as CustomListBoxItem;
            if (me != null) {
                var list = ItemsControl.ItemsControlFromItemContainer(me);
                // Exact type match: a subclass of CustomListBox does not receive
                // MouseDownSelectedItem here.
                if (list.GetType() == typeof(CustomListBox)) {
                    ((CustomListBox)list).MouseDownSelectedItem = me.Content;
                }
                me.SetValue(IsMouseOverClickedProperty, true);
                me.SetValue(IsClickedProperty, true);
                if (!GetNeedChildEventKickFirst(me)) {
                    me.CaptureMouse();
                    me.isCaptured = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 選択しているCustomListBoxItemをあげる
        /// </summary>
        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Clears IsClicked, then selects only when the release point lies inside the item and
            // a press was recorded on the list. Example: on a 200×40 item, a release at (210, 10)
            // fails because 210 ≥ 200, so nothing is selected, though MouseDownSelectedItem is
            // still cleared.
            var me = sender as CustomListBoxItem;
            if (me != null) {
                me.SetValue(IsClickedProperty, false);

                var list = ItemsControl.ItemsControlFromItemContainer(me);
                if (list.GetType() == typeof(CustomListBox)) {
                    var listBox = (CustomListBox)list;
                    var curPoint = e.GetPosition(me);
                    // Half-open bounds relative to the item: X in [0, ActualWidth), Y in [0,
                    // ActualHeight).
                    if (0.0 <= curPoint.X && curPoint.X < me.ActualWidth &&
                        0.0 <= curPoint.Y && curPoint.Y < me.ActualHeight &&
                        listBox.MouseDownSelectedItem != null) {

                        // The index is looked up by content, so when equal content appears twice
                        // IndexOf yields the first occurrence.
                        listBox.SelectedIndex = listBox.Items.IndexOf(me.Content);
                    }
                    // Cleared whether or not a selection happened, so the next release needs a
                    // fresh press.
                    listBox.MouseDownSelectedItem = null;
                }
                if (me.isCaptured) {
                    me.ReleaseMouseCapture();
                    me.isCaptured = false;
                }
            }
        }

        /// <summary>
        /// 選択しているCustomListBoxItemを動かした場合クリックしてない状態に戻す
        /// </summary>
        private static void OnMouseMove(object sender, MouseEventArgs e) {
            // Only a capturing item keeps receiving moves after the pointer leaves it.
            // IsMouseOverClicked follows the same half-open bounds test, so a style can drop the
            // pressed look when the pointer is dragged off and restore it on return.
            var me = sender as CustomListBoxItem;
            if (me != null) {
                if (me.isCaptured) {
                    var curPoint = e.GetPosition(me);
                    if (0.0 <= curPoint.X && curPoint.X < me.ActualWidth &&
                        0.0 <= curPoint.Y && curPoint.Y < me.ActualHeight) {
                        me.SetValue(IsMouseOverClickedProperty, true);
                    } else {
                        me.SetValue(IsMouseOverClickedProperty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Only items using NeedChildEventKickFirst, which never capture, clear their flags on
        /// leave; capturing items rely on OnMouseMove and the release handler instead.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e) {
            var me = sender as CustomListBoxItem;
            if (me != null) {
                if (GetNeedChildEventKickFirst(me)) {
                    me.SetValue(IsClickedProperty, false);
                    me.SetValue(IsMouseOverClickedProperty, false);
                }
            }
        }
    }

    /// <summary>
    /// Base list box whose containers come from ItemContainerType through its parameterless
    /// constructor. It falls back to the standard container when the type is null or not a
    /// ListBoxItem.
    /// </summary>
    public abstract class CustomListBoxCommon : ListBox {
        protected override DependencyObject GetContainerForItemOverride() {
            if(this.ItemContainerType != null && typeof(ListBoxItem).IsAssignableFrom(this.ItemContainerType)) {
                return (DependencyObject)Activator.CreateInstance(this.ItemContainerType);
            }
            return base.GetContainerForItemOverride();
        }

        protected override bool IsItemItsOwnContainerOverride(object item) {
            // With a null type no item counts as its own container; otherwise any item already of
            // that type is used as is.
            return this.ItemContainerType?.IsInstanceOfType(item) ?? false;
        }

        public Type ItemContainerType {
            get => (Type)GetValue(ItemContainerTypeProperty);
            set => SetValue(ItemContainerTypeProperty, value);
        }

        public static readonly DependencyProperty ItemContainerTypeProperty =
            DependencyProperty.Register(nameof(ItemContainerType),
                                        typeof(Type),
                                        typeof(CustomListBoxCommon),
                                        new PropertyMetadata(typeof(ListBoxItem)));
    }

    public class CustomListBoxPressable : CustomListBoxCommon {
        public object MouseDownSelectedItem = null;

        public CustomListBoxPressable() {
            // Set in the constructor, so a value assigned later from markup replaces it.
            this.ItemContainerType = typeof(CustomListBoxItemPressable);
        }

        /// <summary>
        /// PageUp/PageDownキーで選択項目を移動させない
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            // Same paging block as CustomListBox: only the base call moves the selection.
            switch (e.Key) {
                case Key.PageUp:
                case Key.PageDown:
                    break;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }
    }

    /// <summary>
    /// Pressable container like CustomListBoxItem, but it decides per press instead of by flag. A
    /// press whose original source has a ButtonBase ancestor is left to that button.
    /// </summary>
    public class CustomListBoxItemPressable : ListBoxItem {
        public static readonly DependencyProperty IsClickedProperty =
            DependencyProperty.RegisterAttached(
                "IsClicked",
                typeof(bool),
                typeof(CustomListBoxItemPressable),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsMouseOverClickedProperty =
            DependencyProperty.RegisterAttached(
                "IsMouseOverClicked",
                typeof(bool),
                typeof(CustomListBoxItemPressable),
                new PropertyMetadata(false));

        /// <summary>
        /// True only while this item holds capture it took on press.
        /// </summary>
        private bool isCaptured = false;

        public CustomListBoxItemPressable() {
            PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            MouseMove += OnMouseMove;
        }

        ~CustomListBoxItemPressable() {
            PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            MouseMove -= OnMouseMove;
        }

        public static bool GetIsClicked(DependencyObject d) {
            return (bool)d.GetValue(IsClickedProperty);
        }

        public static void SetIsClicked(DependencyObject d, bool value) {
            d.SetValue(IsClickedProperty, value);
        }

        public static bool GetIsMouseOverClicked(DependencyObject d) {
            return (bool)d.GetValue(IsMouseOverClickedProperty);
        }

        public static void SetIsMouseOverClicked(DependencyObject d, bool value) {
            d.SetValue(IsMouseOverClickedProperty, value);
        }

        /// <summary>
        /// When FindFrameworkElement.GetParent finds a ButtonBase above the pressed element, no
        /// content is recorded and no capture is taken, so the button gets its own click. Both
        /// pressed flags are still set in that case.
        /// </summary>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var me = sender as CustomListBoxItemPressable;
            if (me != null) {
                var sourceElement = ((RoutedEventArgs)e).OriginalSource as FrameworkElement;
                bool isFocusOnButton = FindFrameworkElement.GetParent(sourceElement, typeof(ButtonBase)) != null;

                // An as-cast accepts CustomListBoxPressable and its subclasses, unlike the exact
                // type check in CustomListBoxItem.
                var listBoxPressable = ItemsControl.ItemsControlFromItemContainer(me) as CustomListBoxPressable;
                if (listBoxPressable != null && !isFocusOnButton) {
                    listBoxPressable.MouseDownSelectedItem = me.Content;
                }
                me.SetValue(IsMouseOverClickedProperty, true);
                me.SetValue(IsClickedProperty, true);
                if (!isFocusOnButton) {
                    me.CaptureMouse();
                    me.isCaptured = true;
                    // Focus goes to the item together with capture; CustomListBox instead focuses
                    // the list in its OnPreviewMouseDown.
                    me.Focus();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 選択しているCustomListBoxItemをあげる
        /// </summary>
        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // The button test is repeated on the release's source; when it finds a button, neither
            // selection nor clearing of MouseDownSelectedItem happens, but capture taken on press
            // is still released.
            var me = sender as CustomListBoxItemPressable;
            if (me != null) {
                me.SetValue(IsClickedProperty, false);

                var listBoxPressable = ItemsControl.ItemsControlFromItemContainer(me) as CustomListBoxPressable;
                if (listBoxPressable != null && FindFrameworkElement.GetParent(((RoutedEventArgs)e).OriginalSource as FrameworkElement, typeof(ButtonBase)) == null) {
                    var curPoint = e.GetPosition(me);
                    // Same half-open bounds test as on press-move; selection again resolves by
                    // content through IndexOf.
                    if (0.0 <= curPoint.X && curPoint.X < me.ActualWidth &&
                        0.0 <= curPoint.Y && curPoint.Y < me.ActualHeight &&
                        listBoxPressable.MouseDownSelectedItem != null) {

                        listBoxPressable.SelectedIndex = listBoxPressable.Items.IndexOf(me.Content);
                    }
                    listBoxPressable.MouseDownSelectedItem = null;
                }
                if (me.isCaptured) {
                    me.ReleaseMouseCapture();
                    me.isCaptured = false;
                }
            }
        }

        /// <summary>
        /// 選択しているCustomListBoxItemを動かした場合クリックしてない状態に戻す
        /// </summary>
        private static void OnMouseMove(object sender, MouseEventArgs e) {
            // Tracks whether a captured press is still over the item, using the same bounds as
            // selection.
            var me = sender as CustomListBoxItemPressable;
            if (me != null) {
                if (me.isCaptured) {
                    var curPoint = e.GetPosition(me);
                    if (0.0 <= curPoint.X && curPoint.X < me.ActualWidth &&
                        0.0 <= curPoint.Y && curPoint.Y < me.ActualHeight) {
                        me.SetValue(IsMouseOverClickedProperty, true);
                    } else {
                        me.SetValue(IsMouseOverClickedProperty, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pressable list that forwards keyboard focus landing on the list itself to its first visible,
    /// enabled item, or, when a key brought focus, to that item's first focusable child.
    /// </summary>
    public class CustomListBoxWithFocusableChildren : CustomListBoxPressable {
        public static readonly DependencyProperty FocusedElementIsFirstItemProperty =
            DependencyProperty.Register(
                "FocusedElementIsFirstItem",
                typeof(bool),
                typeof(CustomListBoxWithFocusableChildren),
                new PropertyMetadata(false));

        public bool FocusedElementIsFirstItem {
            get { return (bool)GetValue(FocusedElementIsFirstItemProperty); }
            set { SetValue(FocusedElementIsFirstItemProperty, value); }
        }

        /// <summary>
        /// Raised by any key that tunnels through the list and lowered when the deferred focus step
        /// ends, letting that step tell keyboard arrival from other focus changes.
        /// </summary>
        private bool isKeyboardFocus = false;

        public CustomListBoxWithFocusableChildren() {
            this.ItemContainerType = typeof(CustomListBoxItemWithFocusableChildren);
            // The list itself draws no focus visual, since focus is forwarded to items.
            this.FocusVisualStyle = null;
        }

        /// <summary>
        /// Restores the previous index when it is still in range. Example: index 4 with 5 items,
        /// one removed: 4 is not below the new count 4, so the base result stands. An index of -1
        /// is always restored.
        /// </summary>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            var temp = this.SelectedIndex;
            base.OnItemsChanged(e);
            if(temp < this.Items.Count) {
                this.SelectedIndex = temp;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            // Set before base handling so a focus change caused by this key sees the flag.
            this.isKeyboardFocus = true;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) {
            base.OnGotKeyboardFocus(e);

            // Focus landing on the list itself is forwarded to an item; focus reaching a
            // descendant is handled in the else branch.
            if (e.OriginalSource == this) {
                //フォーカス変更が終わったらフォーカス設定するメソッドをDispatcherのキューに入れる。
                this.Dispatcher.BeginInvoke(new Action(() => {
                    bool found = false;

                    // Containers are scanned in index order. Ungenerated ones come back null and
                    // are skipped, and the first visible, enabled container ends the scan even if
                    // nothing in it can take focus.
                    for (int i = 0; i < this.Items.Count; i++) {
                        ListBoxItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                        if (item != null && item.IsVisible && item.IsEnabled) {
                            if (item.Focusable) {
                                // A focusable item takes focus itself; a non-focusable one hands
                                // it to its first focusable child only on keyboard arrival.
                                FocusManager.SetFocusedElement(this, item);
                            } else if (this.isKeyboardFocus) {
                                var firstFocusable= FindFrameworkElement.FindFirstFocusableChild(item);
                                if (firstFocusable != null) {
                                    FocusManager.SetFocusedElement(this, firstFocusable);
                                }
                            }
                            found = true;
                            break;
                        }
                    }

                    // 表示可能なアイテムが無い場合は次の要素へフォーカスを移動する。
                    if(!found) {
                        this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }

                    // Lowered after every deferred run, whichever branch was taken.
                    isKeyboardFocus = false;
                }), System.Windows.Threading.DispatcherPriority.Input);

                // Handled at once; the actual forwarding happens later in the queued action.
                e.Handled = true;
            } else {
                // When a button inside an item gains focus from outside that item, focus is pulled
                // to the item, or to its first focusable child if the item cannot take focus. The
                // OldFocus checks leave the button focused when focus came from the item or its
                // first focusable child.
                if (e.OriginalSource is ButtonBase button) {
                    if (button.TemplatedParent is ContentPresenter contentPresenter) {
                        // The button's templated parent presents the data item, which maps back to
                        // its container.
                        var container = this.ItemContainerGenerator.ContainerFromItem(contentPresenter?.Content) as CustomListBoxItemWithFocusableChildren;
                        if (container != null && e.OldFocus != container && e.OldFocus != FindFrameworkElement.FindFirstFocusableChild(container)) {
                            if(container.Focusable) {
                                container.Focus();
                            }else {
                                FindFrameworkElement.FindFirstFocusableChild(container)?.Focus();
                            }
                            e.Handled = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// プリセットパネル選択部分ListBox用
    /// </summary>
    public class CustomListBoxItemWithFocusableChildren : CustomListBoxItemPressable {
        /// <summary>
        /// Template part names looked up when the item loads; either part may be absent.
        /// </summary>
        public const string PART_LEFT_BUTTON_NAME = "PART_LeftButton";
        public const string PART_RIGHT_BUTTON_NAME = "PART_RightButton";

        /// <summary>
        /// Null until Loaded runs or when the template lacks the part; the key handler checks for
        /// null before focusing.
        /// </summary>
        private UIElement leftElement;
        private UIElement rightElement;

        static CustomListBoxItemWithFocusableChildren() {
            // Style lookup uses this type as its key, so a theme style for it supplies the
            // template with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomListBoxItemWithFocusableChildren), new FrameworkPropertyMetadata(typeof(CustomListBoxItemWithFocusableChildren)));
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // The parts are looked up on Loaded rather than here.
            this.Loaded += CustomListBoxItemWithFocusableChildren_Loaded;
        }

        private void CustomListBoxItemWithFocusableChildren_Loaded(object sender, RoutedEventArgs e) {
            leftElement = FindFrameworkElement.FindChildByName<FrameworkElement>(this, PART_LEFT_BUTTON_NAME);
            rightElement = FindFrameworkElement.FindChildByName<FrameworkElement>(this, PART_RIGHT_BUTTON_NAME);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e) {
            // A release outside the item with the left button up takes focus away from the item's
            // parts. These bounds include the right and bottom edges, unlike the selection test.
            // Example: on a 200-wide item, a release at X = 200 counts as inside here but would
            // not select.
            base.OnPreviewMouseLeftButtonUp(e);

            var currentPoint = e.GetPosition(this);
            if(ItemsControl.ItemsControlFromItemContainer(this) is CustomListBoxWithFocusableChildren) {
                if (0.0 <= currentPoint.X && currentPoint.X <= this.ActualWidth &&
                    0.0 <= currentPoint.Y && currentPoint.Y <= this.ActualHeight) {
                    // 範囲内 Do nothing
                } else {
                    //ユーザーの操作でボタンから離れたので、フォーカスを移動させる
                    if (e.LeftButton == MouseButtonState.Released && e.ButtonState == MouseButtonState.Released) {
                        SetKeyboardMainElementFocus();
                    }
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            base.OnPreviewKeyDown(e);

            // Right from the left part, or Left from the right part, returns focus to the item and
            // consumes the key.
            if(Keyboard.FocusedElement?.Equals(leftElement) ?? false) {
                if(e.Key == Key.Right) {
                    this.Focus();
                    e.Handled = true;
                    return;
                }
            }
            else if(Keyboard.FocusedElement?.Equals(rightElement) ?? false) {
                if (e.Key == Key.Left) {
                    this.Focus();
                    e.Handled = true;
                    return;
                }
            } else if(this.IsAncestorOf(Keyboard.FocusedElement as DependencyObject)){
                // From within the item, Left or Right jumps to a visible, hit-testable part. Enter
                // and Space put keyboard focus on the item but leave the key unhandled, so it
                // keeps routing.
                switch(e.Key){
                    case Key.Left:
                        if (leftElement != null && leftElement.IsVisible && leftElement.IsHitTestVisible) {
                            leftElement.Focus();
                            e.Handled = true;
                            return;
                        }
                        break;
                    case Key.Right:
                        if (rightElement != null && rightElement.IsVisible && rightElement.IsHitTestVisible) {
                            rightElement.Focus();
                            e.Handled = true;
                            return;
                        }
                        break;
                    case Key.Enter:
                    case Key.Space:
                        Keyboard.Focus(this);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// A focused left part is first moved right, a focused right part moved left. Keyboard
        /// focus is then cleared whenever the focused element is a FrameworkElement.
        /// </summary>
        internal void SetKeyboardMainElementFocus() {
            var focusedElement = Keyboard.FocusedElement as FrameworkElement;

            if (focusedElement != null) {
                if (leftElement == focusedElement) {
                    focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                }else if(rightElement == focusedElement) {
                    focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
                }
                Keyboard.ClearFocus();
            }
        }
    }

}
