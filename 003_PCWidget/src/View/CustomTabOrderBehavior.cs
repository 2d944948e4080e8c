/*
 * Keyboard focus handling for a WPF element. The behavior hooks PreviewKeyDown and KeyDown on the
 * element it is attached to, and AssociatedObject_PreviewKeyDown picks a handler from the type and
 * visual-tree ancestors of Keyboard.FocusedElement: combo boxes, list boxes, the macro editor
 * dialog, keyboard and mouse key lists, keybind cards, or a default path. Most handlers first pass
 * the arrow key through ToDirection, so NavigateDirection decides which arrows count as
 * navigation. Spatial targets come from PredictFocus and may then be corrected by
 * ValidateDirection or AjustNextFocusElement. Keys the behavior takes over are marked handled so
 * the control's own handling does not run as well.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;
using PCWidget.Utility;
using PCWidget.Communication;
using PCWidget.ViewModel;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;

namespace PCWidget.View;

public class CustomTabOrderBehavior : Behavior<FrameworkElement>
{
    /// <summary>
    /// Selects which arrow keys ToDirection turns into a direction: UpToDown takes only Up and
    /// Down, LeftToRight takes only Left and Right, and UpDownLeftRight takes all four.
    /// </summary>
    public enum NavigateDirectionFlow
    {
        UpToDown,
        LeftToRight,
        UpDownLeftRight
    };

    /// <summary>
    /// Read only from AssociatedObject in the default branch of the preview handler. FirstEdge
    /// blocks the move for Up or Left, and LastEdge blocks it for Down or Right, but the key is
    /// still handled, so focus stays where it is.
    /// </summary>
    public enum PositionParams
    {
        FirstEdge,
        NotEdge,
        LastEdge,
    }

    /// <summary>
    /// All turns on the coordinate comparison in ValidateDirection. ExcludeDiagonallyCheck skips it
    /// and keeps only the list box membership checks.
    /// </summary>
    public enum ValidationParams
    {
        All,
        ExcludeDiagonallyCheck
    }

    /// <summary>
    /// Tag value checked in OnAttached. An element whose Tag has this string form removes the
    /// behavior instead of hooking its key events.
    /// </summary>
    public static string DISABLE_CUSTOM_TAB_ORDER_BEHAVIOR = "DISABLE_CUSTOM_TAB_ORDER_BEHAVIOR";

    /// <summary>
    /// Defaults to false, so the default branch of the preview handler swallows on-axis arrows
    /// without moving focus unless this is set true.
    /// </summary>
    public static readonly DependencyProperty IsDerectionalNavigateEnabledProperty =
        DependencyProperty.Register(nameof(IsDirectionalNavigateEnabled),
        typeof(bool), typeof(CustomTabOrderBehavior), new PropertyMetadata(false));

    /// <summary>
    /// Defaults to true. When true, ListBox_PreviewKeyDown changes SelectedIndex on arrows. When
    /// false, it only moves focus from the focused element.
    /// </summary>
    public static readonly DependencyProperty IsAutoSelectProperty =
        DependencyProperty.Register(nameof(IsAutoSelect),
        typeof(bool), typeof(CustomTabOrderBehavior), new PropertyMetadata(true));

    public static readonly DependencyProperty NavigateDirectionProperty =
        DependencyProperty.Register(nameof(NavigateDirection),
        typeof(NavigateDirectionFlow), typeof(CustomTabOrderBehavior),
        new PropertyMetadata(NavigateDirectionFlow.UpToDown));

    /// <summary>
    /// Registered as attached so markup can set it on any element, but only the value on
    /// AssociatedObject is read.
    /// </summary>
    public static readonly DependencyProperty PositionProperty =
        DependencyProperty.RegisterAttached("Position",
        typeof(PositionParams), typeof(CustomTabOrderBehavior),
        new PropertyMetadata(PositionParams.NotEdge));

    public static readonly DependencyProperty ValidationConditionProperty =
        DependencyProperty.Register(nameof(ValidationCondition), typeof(ValidationParams),
        typeof(CustomTabOrderBehavior), new PropertyMetadata(ValidationParams.All));

    public bool IsDirectionalNavigateEnabled
    {
        get => System.Convert.ToBoolean(
            GetValue(IsDerectionalNavigateEnabledProperty),
            System.Globalization.CultureInfo.InvariantCulture);
        set => SetValue(IsDerectionalNavigateEnabledProperty, value);
    }

    public bool IsAutoSelect
    {
        get => System.Convert.ToBoolean(
            GetValue(IsAutoSelectProperty),
            System.Globalization.CultureInfo.InvariantCulture);
        set => SetValue(IsAutoSelectProperty, value);
    }

    public NavigateDirectionFlow NavigateDirection
    {
        get => (NavigateDirectionFlow)GetValue(NavigateDirectionProperty);
        set => SetValue(NavigateDirectionProperty, value);
    }

    public static PositionParams GetPosition(DependencyObject target)
        => (PositionParams)target.GetValue(PositionProperty);

    public static void SetPosition(DependencyObject target, PositionParams value)
        => target.SetValue(PositionProperty, value);

    public ValidationParams ValidationCondition
    {
        get => (ValidationParams)GetValue(ValidationConditionProperty);
        set => SetValue(ValidationConditionProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        // The Tag is compared through ToString, so a Tag of any type matches if its string form
        // equals the marker.
        if (AssociatedObject.Tag is not null && AssociatedObject.Tag.ToString().Equals(DISABLE_CUSTOM_TAB_ORDER_BEHAVIOR))
        {
            // Removal is queued on the dispatcher rather than run inline, so the behaviors
            // collection is not changed from within this attach call. No key handlers are hooked
            // on this path.
            _ = AssociatedObject.Dispatcher.BeginInvoke(RemoveSelf);
        }
        else
        {
            // Preview handling runs before the focused control acts on arrows and Tab. The
            // bubbling KeyDown handles Enter and Space after the control has had its turn.
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }
    }

    /// <summary>
    /// Runs from the dispatcher queue. It calls the base OnDetaching directly and not this class's
    /// override, because nothing was hooked on this path. The Contains check keeps it from removing
    /// the behavior when it is no longer in the collection.
    /// </summary>
    private void RemoveSelf()
    {
        base.OnDetaching();
        var behaviors = Interaction.GetBehaviors(AssociatedObject);
        if (behaviors.Contains(this))
        {
            _ = behaviors.Remove(this);
        }
    }

    protected override void OnDetaching()
    {
        // Handlers are removed before the base detach, while AssociatedObject is still set.
        AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
        base.OnDetaching();
    }

    /// <summary>
    /// Returns a direction only when the key lies on an axis allowed by NavigateDirection, and null
    /// otherwise. For example, with LeftToRight, Key.Up yields null, so callers treat Up as a key
    /// that does not navigate.
    /// </summary>
    private FocusNavigationDirection? ToDirection(Key key)
    {
        var directionFlow = NavigateDirection;

        switch (key)
        {
            case Key.Up when directionFlow is
                NavigateDirectionFlow.UpToDown or
                NavigateDirectionFlow.UpDownLeftRight:
                return FocusNavigationDirection.Up;

            case Key.Left when directionFlow is
                NavigateDirectionFlow.LeftToRight or
                NavigateDirectionFlow.UpDownLeftRight:
                return FocusNavigationDirection.Left;

            case Key.Down when directionFlow is
                NavigateDirectionFlow.UpToDown or
                NavigateDirectionFlow.UpDownLeftRight:
                return FocusNavigationDirection.Down;

            case Key.Right when directionFlow is
                NavigateDirectionFlow.LeftToRight or
                NavigateDirectionFlow.UpDownLeftRight:
                return FocusNavigationDirection.Right;

            default:
                return null;
        };
    }

    /// <summary>
    /// Returns true unless one of its checks rejects the move. If any argument is null, the move is
    /// allowed without checks. Callers focus the predicted element only when this returns true.
    /// </summary>
    private bool ValidateDirection(Visual? container, Visual? prevItem, Visual? nextItem, FocusNavigationDirection direction)
    {
        if (container is not null && prevItem is not null && nextItem is not null)
        {
            if (container is ListBox listbox)
            {
                // itemTemplate中的binding集合不完整的话，为了方便ItemContainerGenerator访问而为其包装的一层ListBoxItem可能被移除
                if (prevItem is ListBoxItem prevItemContainer &&
                    !listbox.Items.Contains(prevItemContainer.Content))
                {
                    // The current row's content is gone from Items, so a move up or left is
                    // refused, while down or right is still allowed. The next check mirrors this
                    // for the target row.
                    if (direction == FocusNavigationDirection.Up || direction == FocusNavigationDirection.Left)
                    {
                        return false;
                    }
                }

                if (nextItem is ListBoxItem nextItemContainer &&
                    !listbox.Items.Contains(nextItemContainer.Content))
                {
                    if (direction == FocusNavigationDirection.Down || direction == FocusNavigationDirection.Right)
                    {
                        return false;
                    }
                }
            }

            if (ValidationCondition == ValidationParams.All &&
                container.IsAncestorOf(prevItem) && container.IsAncestorOf(nextItem))
            {
                // TransformToAncestor throws when the item is not a descendant of the container,
                // so the offsets are only compared when both items sit under the same list box.
                Point pts = prevItem.TransformToAncestor(container).Transform(new(0, 0));
                Point pte2 = nextItem.TransformToAncestor(container).Transform(new(0, 0));

                // Right is refused when the target row's top-left point is more than 1 unit above
                // the current row. Down is refused when it is more than 1 unit to the left. For
                // example, rows at (100,40) and (200,0) moving Right give a Y difference of -40,
                // so the move is refused. A row at (0,80) gives +40 and is allowed.
                if ((direction == FocusNavigationDirection.Right && (pte2.Y - pts.Y < -1)) ||
                    (direction == FocusNavigationDirection.Down && (pte2.X - pts.X < -1)))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Acts only when AssociatedObject is itself an open ComboBox. Tab closes the dropdown and
    /// moves focus from the combo box to the next element, or to the previous one when Shift is
    /// held.
    /// </summary>
    private void ComboBoxItem_PreviewKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Tab)
        {
            if (AssociatedObject is ComboBox comboBox && comboBox.IsDropDownOpen)
            {
                FocusNavigationDirection direction =
                    (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift
                    ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next;

                comboBox.IsDropDownOpen = false;

                comboBox.MoveFocus(new TraversalRequest(direction));
                // Handled so the Tab is not also processed by the item inside the popup.
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Space on a closed combo box opens it and focuses the container of the selected item. The key
    /// is marked handled only when there is a selection, so with no selection Space still reaches
    /// the combo box. Any key other than Space is passed to the macro editor handler when the combo
    /// box lies inside a MacroEditorDialog.
    /// </summary>
    private void ComboBox_PreviewKeyDown(ComboBox comboBox, KeyEventArgs e)
    {
        if (e.Key == Key.Space)
        {
            if (!comboBox.IsDropDownOpen)
            {
                comboBox.IsDropDownOpen = true;

                if (comboBox.SelectedItem is not null)
                {
                    (comboBox.ItemContainerGenerator.ContainerFromItem(comboBox.SelectedItem) as ComboBoxItem)?.Focus();
                    e.Handled = true;
                }
            }
        }
        else if (FindFrameworkElement.GetVisualTreeParent(comboBox, typeof(MacroEditorDialog)) is MacroEditorDialog macroEditor)
        {
            MacroEditor_PreviewKeyDown(macroEditor, comboBox, e);
        }
    }

    private void ListBox_PreviewKeyDown(ListBox listBox, KeyEventArgs e)
    {
        // Keys that do not map to a direction fall through untouched, so the list box keeps its
        // own handling of them.
        FocusNavigationDirection? direction = ToDirection(e.Key);

        // 处理自行的导航
        if (direction.HasValue)
        {
            if (IsAutoSelect)
            {
                // For example, with UpToDown and SelectedIndex 2, Down gives 3, which is selected
                // and focused. At the last index, Down gives Count, which fails the range check,
                // so the selection stays but the key is still consumed.
                int newIndex = listBox.SelectedIndex;

                if (newIndex < 0)
                {
                    // With no selection, any allowed arrow selects the first item, whatever its
                    // direction.
                    newIndex = 0;
                }
                else if (NavigateDirection == NavigateDirectionFlow.UpDownLeftRight)
                {
                    // In grid mode focus moves spatially from the selected item's container. Right
                    // on the last item is not forwarded, so focus does not leave the list from its
                    // end.
                    if (newIndex < listBox.Items.Count - 1 || e.Key != Key.Right)
                    {
                        (listBox.ItemContainerGenerator.ContainerFromIndex(newIndex) as ListBoxItem)?.MoveFocus(new(direction.Value));
                    }
                    // A value of -1 fails the range check below, so in grid mode the selection is
                    // left to whatever the focus move does.
                    newIndex = -1;
                }
                else if (e.Key == Key.Up || e.Key == Key.Left)
                {
                    newIndex--;
                }
                else if (e.Key == Key.Down || e.Key == Key.Right)
                {
                    newIndex++;
                }

                if (0 <= newIndex && newIndex < listBox.Items.Count)
                {
                    listBox.SelectedIndex = newIndex;
                    (listBox.ItemContainerGenerator.ContainerFromIndex(newIndex) as ListBoxItem)?.Focus();
                }
                // Handled even when the index did not change, so the list box's own arrow
                // navigation never runs while auto-select is on.
                e.Handled = true;
            }
            else
            {
                (Keyboard.FocusedElement as FrameworkElement)?.MoveFocus(new(direction.Value));
            }
        }
    }

    /// <summary>
    /// Handles a control nested inside a ListBoxItem. The predicted target is focused only if
    /// ValidateDirection accepts the move between the ListBoxItem ancestors of the current and
    /// target elements. An on-axis arrow is always consumed, so focus stays put when there is no
    /// target or the move is refused.
    /// </summary>
    private void FrameworkElement_PreviewKeyDown(FrameworkElement element, KeyEventArgs e)
    {
        FocusNavigationDirection? direction = ToDirection(e.Key);

        // 处理自行的导航
        if (direction.HasValue)
        {
            if (element.PredictFocus(direction.Value) is FrameworkElement pfe)
            {
                var parentListBox = FindFrameworkElement.GetVisualTreeParent(element, typeof(ListBox));
                var prevLargestParentItemContainer = FindFrameworkElement.GetVisualTreeParent(element, typeof(ListBoxItem));
                var nextLargestParentItemContainer = FindFrameworkElement.GetVisualTreeParent(pfe, typeof(ListBoxItem));

                if (ValidateDirection(parentListBox, prevLargestParentItemContainer, nextLargestParentItemContainer, direction.Value))
                {
                    (pfe as UIElement)?.Focus();
                }
            }
            e.Handled = true;
        }
    }

    /// <summary>
    /// Moves focus to the control named name in a row of the macro editor. Interval controls live
    /// in ListBox2 and all others in ListBox1. The target row is SelectedIndex plus delta, with
    /// int.MinValue meaning the first row and int.MaxValue meaning past the end.
    /// </summary>
    private void MacroEditor_MoveFocus(MacroEditorDialog dialog, string name, int delta)
    {
        ListBox listBox = name == "Interval" ? dialog.ListBox2 : dialog.ListBox1;
        // Read before name is rewritten, and the list is chosen from the original name, so an
        // empty name or AddTailButton uses ListBox1.
        int baseIndex = listBox.SelectedIndex;

        if (string.IsNullOrEmpty(name))
        {
            name = "KeyType";
        }
        else if (name == "AddTailButton")
        {
            name = "KeyType";
            // Starting from the tail button counts rows from Count, so delta -1 lands on the last
            // row.
            baseIndex = listBox.Items.Count;
        }

        // For example, with 20 rows and baseIndex 5, PageUp (-12) gives Math.Max(0, -7) = 0, and
        // PageDown (+12) gives 17.
        int num = delta switch
        {
            int.MinValue => 0,
            int.MaxValue => listBox.Items.Count,
            _ => Math.Max(0, baseIndex + delta),
        };

        // A nonzero move that stays on the same row does nothing. For example, at row 0 with delta
        // -1, Math.Max clamps the result back to 0.
        if (delta != 0 && num == baseIndex)
        {
            return;
        }

        // Moving past the last row focuses the tail button. In the Interval list, the last row
        // also goes to the tail button.
        if (num >= listBox.Items.Count ||
            (name == "Interval" && num == listBox.Items.Count - 1))
        {
            dialog.AddTailButton.Focus();
            return;
        }

        DependencyObject element = listBox.ItemContainerGenerator.ContainerFromIndex(num);

        FrameworkElement? nextFocusableElement = FindFrameworkElement.FindChildByName<FrameworkElement>(
            element, name);

        // If the named control is missing or not visible, the keyboard and mouse key-code controls
        // stand in for each other. The add and delete buttons retry the same delta in the Interval
        // list. The substitute key-code control is focused without a further visibility check.
        if (nextFocusableElement?.Visibility != Visibility.Visible)
        {
            if (name == "KeyboardKeyCode")
            {
                nextFocusableElement = FindFrameworkElement.FindChildByName<FrameworkElement>(element, "MouseKeyCode");
            }
            else if (name == "MouseKeyCode")
            {
                nextFocusableElement = FindFrameworkElement.FindChildByName<FrameworkElement>(element, "KeyboardKeyCode");
            }
            else if (name == "AddButton" || name == "DeleteButton")
            {
                MacroEditor_MoveFocus(dialog, "Interval", delta);
                return;
            }
        }

        nextFocusableElement?.Focus();
    }

    /// <summary>
    /// Only takes over arrows whose predicted target is bound to a KeyboardMouseSilkObject holding
    /// a USB_KEY_LOCATION_TABLE value. For other targets the key is left unhandled, and default
    /// navigation runs. Enter and Space select the item in single mode and toggle it otherwise.
    /// </summary>
    private void KeyboardMousePreviewButton_PreviewKeyDown(ListBoxItem item, KeyEventArgs e)
    {
        if (FindFrameworkElement.GetVisualTreeParent(item, typeof(ListBox)) is ListBox listBox)
        {
            FocusNavigationDirection? direction = ToDirection(e.Key);

            // 处理自行的导航
            if (direction.HasValue)
            {
                if (item.PredictFocus(direction.Value) is FrameworkElement nextFocusableElement)
                {
                    if (nextFocusableElement.DataContext is KeyboardMouseSilkObject nextMouse &&
                        nextMouse.SilkEnum is USB_KEY_LOCATION_TABLE nextKeyEnum)
                    {
                        // Moving Right onto ENTER on a layout other than US keeps the raw
                        // prediction and skips the row correction.
                        if (direction.Value == FocusNavigationDirection.Right &&
                            nextMouse.MultiLanguage != MULTI_LANGUAGE.US &&
                            nextKeyEnum == USB_KEY_LOCATION_TABLE.ENTER)
                        {
                            // Nop
                        }
                        else
                        {
                            nextFocusableElement = AjustNextFocusElement(listBox, item, direction);
                        }

                        (nextFocusableElement as UIElement)?.Focus();
                        e.Handled = true;
                        return;
                    }
                }
            }
            // 处理App的快捷键
            else if (e.Key is Key.Enter or Key.Space || e.ImeProcessedKey is Key.Enter or Key.Space)
            {
                if (listBox.SelectionMode == SelectionMode.Single)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = !item.IsSelected;
                }
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Takes over arrows only when both the current and the predicted element are bound to
    /// STANDARD_KEY values. On a layout other than US, any move from or to ENTER keeps the raw
    /// prediction. On JP, Left from R_CTRL keeps the raw prediction. All other moves go through
    /// AjustNextFocusElement.
    /// </summary>
    private void MiniKeyboardButton_PreviewKeyDown(ListBoxItem item, KeyEventArgs e)
    {
        if (FindFrameworkElement.GetVisualTreeParent(item, typeof(ListBox)) is ListBox listBox)
        {
            FocusNavigationDirection? direction = ToDirection(e.Key);

            // 处理自行的导航
            if (direction.HasValue)
            {
                if (item.PredictFocus(direction.Value) is FrameworkElement nextFocusableElement)
                {
                    if (item.DataContext is KeyboardMouseSilkObject prevKey &&
                        prevKey.SilkEnum is STANDARD_KEY prevKeyEnum &&
                        nextFocusableElement.DataContext is KeyboardMouseSilkObject nextKey &&
                        nextKey.SilkEnum is STANDARD_KEY nextKeyEnum)
                    {
                        if (prevKey.MultiLanguage != MULTI_LANGUAGE.US &&
                            (prevKeyEnum == STANDARD_KEY.ENTER ||
                            nextKeyEnum == STANDARD_KEY.ENTER))
                        {
                            // Nop
                        }
                        else
                        {
                            if (direction.Value == FocusNavigationDirection.Left &&
                                prevKey.MultiLanguage == MULTI_LANGUAGE.JP &&
                                prevKeyEnum == STANDARD_KEY.R_CTRL)
                            {
                                // Nop
                            }
                            else
                            {
                                nextFocusableElement = AjustNextFocusElement(listBox, item, direction);
                            }
                        }
                        (nextFocusableElement as UIElement)?.Focus();
                        e.Handled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Predicts again from item and does not use the caller's candidate, so direction must have a
    /// value. For a Left or Right move to a non-mouse element inside listBox, a target whose top
    /// edge is more than 3 units off vertically is replaced by its neighbour back toward the
    /// current row. May return null.
    /// </summary>
    private FrameworkElement? AjustNextFocusElement(
        ListBox listBox, ListBoxItem item, FocusNavigationDirection? direction)
    {
        if (item.PredictFocus(direction.Value) is FrameworkElement nextFocusableElement)
        {
            // 调整垂直共用边键的顺序体验
            if (nextFocusableElement.DataContext is not MouseButtonViewModel &&
                direction is FocusNavigationDirection.Left or FocusNavigationDirection.Right &&
                listBox.IsAncestorOf(nextFocusableElement))
            {
                Point pp = item.TransformToAncestor(listBox).Transform(new(0, 0));
                Point pn = nextFocusableElement.TransformToAncestor(listBox).Transform(new(0, 0));

                double diffY = pn.Y - pp.Y;

                // For example, with the item at y=0 and the target at y=40, diffY is 40, so focus
                // takes the element above the target. With the target at y=-40, it takes the
                // element below.
                if (3.0 < diffY)
                {
                    nextFocusableElement = nextFocusableElement.PredictFocus(FocusNavigationDirection.Up) as FrameworkElement;
                }
                else if (diffY < -3.0)
                {
                    nextFocusableElement = nextFocusableElement.PredictFocus(FocusNavigationDirection.Down) as FrameworkElement;
                }
            }

            return nextFocusableElement;
        }
        return null;
    }

    /// <summary>
    /// Arrow moves go to the predicted element. When nothing is predicted, focus falls back to the
    /// card's visible focus border, unless focus is already on it. Enter or Space on the border
    /// selects the card.
    /// </summary>
    private void KeybindCard_PreviewKeyDown(FrameworkElement currentFocusedElement,
        CustomListBoxItemWithFocusableChildren listBoxItem, KeyEventArgs e, FrameworkElement focusBorder)
    {
        FocusNavigationDirection? direction = ToDirection(e.Key);

        // 处理自行的导航
        if (direction.HasValue)
        {
            if (currentFocusedElement.PredictFocus(direction.Value) is FrameworkElement pfe)
            {
                switch (pfe.Name)
                {
                    // The side buttons are reached only by a move in their own direction. For
                    // example, Down onto PART_LeftButton predicts Down again from the button,
                    // while Left onto it stops there.
                    case "PART_LeftButton" when direction != FocusNavigationDirection.Left:
                        {
                            pfe = pfe.PredictFocus(direction.Value) as FrameworkElement;
                            break;
                        }
                    case "PART_RightButton" when direction != FocusNavigationDirection.Right:
                        {
                            pfe = pfe.PredictFocus(direction.Value) as FrameworkElement;
                            break;
                        }
                }
                (pfe as UIElement)?.Focus();
                e.Handled = true;
            }
            else if (currentFocusedElement != focusBorder &&
                focusBorder is not null &&
                focusBorder.IsVisible)
            {
                focusBorder.Focus();
                e.Handled = true;
            }
        }
        else if (e.Key == Key.Enter || e.Key == Key.Space)
        {
            if (currentFocusedElement == focusBorder)
            {
                listBoxItem.IsSelected = true;
            }
        }
    }

    /// <summary>
    /// Outside MacroEditPanel, Tab uses normal traversal and arrows are swallowed. Inside it, keys
    /// step between named row controls through MacroEditor_MoveFocus. The exception is a
    /// MacroEditTextBox in editing mode, which keeps every key.
    /// </summary>
    private void MacroEditor_PreviewKeyDown(MacroEditorDialog dialog, FrameworkElement element, KeyEventArgs e)
    {
        if (!dialog.MacroEditPanel.IsAncestorOf(element))
        {
            switch (e.Key)
            {
                case Key.Tab:
                    {
                        // Ctrl+Tab is returned unhandled so it reaches other handlers.
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) return;

                        string? focusedName = (dialog.DataContext as MacroEditorDialogViewModel)?.FocusedColumn;
                        FocusNavigationDirection direction = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift
                            ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next;

                        // Only when the traversal succeeds is the landing spot checked. If it is
                        // inside the panel, focus is moved to the column recorded in the view
                        // model's FocusedColumn on the selected row.
                        if (element.MoveFocus(new(direction)))
                        {
                            // Tab/Shift + Tab导航逻辑
                            if (dialog.MacroEditPanel.IsKeyboardFocusWithin)
                            {
                                if (focusedName == "AddTailButton")
                                {
                                    dialog.AddTailButton.Focus();
                                }
                                else
                                {
                                    // A null or empty FocusedColumn becomes KeyType inside
                                    // MacroEditor_MoveFocus.
                                    MacroEditor_MoveFocus(dialog, focusedName, 0);
                                }
                            }
                        }

                        e.Handled = true;
                        break;
                    }
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    // Arrows outside the panel are consumed without moving focus.
                    e.Handled = true;
                    break;
            }
        }
        else
        {
            if (element is MacroEditTextBox editor && editor.IsEditing)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Tab:
                    // Shift+Tab and Ctrl+Tab inside the panel are left unhandled.
                    if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0) return;
                    // Traversal starts from the tail button, so a single Tab leaves the whole row
                    // list.
                    dialog.AddTailButton.MoveFocus(new(FocusNavigationDirection.Next));
                    e.Handled = true;
                    break;
                case Key.PageUp:
                    // Page keys move twelve rows at a time and keep the same column.
                    MacroEditor_MoveFocus(dialog, element.Name, -12);
                    e.Handled = true;
                    break;
                case Key.PageDown:
                    MacroEditor_MoveFocus(dialog, element.Name, 12);
                    e.Handled = true;
                    break;
                case Key.Home:
                    MacroEditor_MoveFocus(dialog, element.Name, int.MinValue);
                    e.Handled = true;
                    break;
                case Key.End:
                    MacroEditor_MoveFocus(dialog, element.Name, int.MaxValue);
                    e.Handled = true;
                    break;
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    {
                        switch (e.Key)
                        {
                            // Fixed moves inside a row. Left from Interval goes to KeyStatus.
                            // Right from KeyStatus goes to AddButton, or to Interval if that
                            // button is hidden. Up and Down from the buttons go to Interval on the
                            // previous row or on the same row.
                            case Key.Left when element.Name == "Interval":
                                {
                                    MacroEditor_MoveFocus(dialog, "KeyStatus", 0);
                                    break;
                                }
                            case Key.Right when element.Name == "KeyStatus":
                                {
                                    MacroEditor_MoveFocus(dialog, "AddButton", 0);
                                    break;
                                }
                            case Key.Up when element.Name == "AddButton" || element.Name == "DeleteButton":
                                {
                                    MacroEditor_MoveFocus(dialog, "Interval", -1);
                                    break;
                                }
                            case Key.Down when element.Name == "AddButton" || element.Name == "DeleteButton":
                                {
                                    MacroEditor_MoveFocus(dialog, "Interval", 0);
                                    break;
                                }
                            default:
                                {
                                    if (string.IsNullOrEmpty(element.Name))
                                    {
                                        // An element with no name, such as the row container,
                                        // sends focus to the KeyType column.
                                        MacroEditor_MoveFocus(dialog, "KeyType", 0);
                                    }
                                    else if (ToDirection(e.Key) is FocusNavigationDirection direction)
                                    {
                                        // Arrows off the NavigateDirection axis give no direction
                                        // here, so they do nothing, yet they are still handled
                                        // below.
                                        element.MoveFocus(new(direction));
                                    }
                                    break;
                                }
                        }
                        e.Handled = true;
                        break;
                    }
            }
        }
    }

    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The first matching case wins, so order matters. A ListBoxItem inside the macro editor is
        // matched before the key-list and generic ListBoxItem cases. The FrameworkElement cases
        // are tried from the most specific container to the least specific.
        switch (Keyboard.FocusedElement)
        {
            case ComboBoxItem comboBoxItem:
                {
                    ComboBoxItem_PreviewKeyDown(e);
                    break;
                }
            case ComboBox comboBox:
                {
                    ComboBox_PreviewKeyDown(comboBox, e);
                    break;
                }
            case ListBox listBox:
                {
                    ListBox_PreviewKeyDown(listBox, e);
                    break;
                }
            case ListBoxItem item when FindFrameworkElement.GetVisualTreeParent(item, typeof(MacroEditorDialog)) is MacroEditorDialog macroEditor:
                {
                    MacroEditor_PreviewKeyDown(macroEditor, item, e);
                    break;
                }
            case KeyboardMouseButtonListBoxItem item:
                {
                    KeyboardMousePreviewButton_PreviewKeyDown(item, e);
                    break;
                }
            case ListBoxItem item when FindFrameworkElement.GetVisualTreeParent(item, typeof(ListBox)) is ListBox listBox:
                {
                    ListBox_PreviewKeyDown(listBox, e);
                    break;
                }
            // A ListBoxItem with no ListBox ancestor gets no custom handling and keeps default key
            // behavior.
            case ListBoxItem:
                {
                    break;
                }
            case FrameworkElement element when FindFrameworkElement.GetVisualTreeParent(element, typeof(MacroEditorDialog)) is MacroEditorDialog macroEditor:
                {
                    MacroEditor_PreviewKeyDown(macroEditor, element, e);
                    break;
                }
            case FrameworkElement element when
                FindFrameworkElement.GetVisualTreeParent(
                    element, typeof(KeyboardMouseButtonListBoxItem)) is KeyboardMouseButtonListBoxItem item:
                {
                    KeyboardMousePreviewButton_PreviewKeyDown(item, e);
                    break;
                }
            case FrameworkElement element when
            FindFrameworkElement.GetVisualTreeParent(
                element, typeof(CustomListBoxItemWithFocusableChildren)) is CustomListBoxItemWithFocusableChildren item &&
                FindFrameworkElement.FindChildByName<FrameworkElement>(
                    item, "KeybindSettingCardListBoxItemFocusBorder") is FrameworkElement focusBorder:
                {
                    KeybindCard_PreviewKeyDown(element, item, e, focusBorder);
                    break;
                }
            // Matched by the ListBox name, so this path applies only to the list named
            // MiniKeyList.
            case FrameworkElement element when FindFrameworkElement.GetVisualTreeParent(
                element, typeof(ListBox)) is ListBox listBox && listBox.Name == "MiniKeyList" &&
                FindFrameworkElement.GetVisualTreeParent(
                    element, typeof(ListBoxItem)) is ListBoxItem item_:
                {
                    MiniKeyboardButton_PreviewKeyDown(item_, e);
                    break;
                }
            case FrameworkElement element when FindFrameworkElement.GetVisualTreeParent(
                element, typeof(ListBoxItem)) is ListBoxItem:
                {
                    FrameworkElement_PreviewKeyDown(element, e);
                    break;
                }
            default:
                {
                    // Elements outside every list. Off-axis arrows are swallowed. On-axis arrows
                    // move focus unless AssociatedObject is at that edge. With UpDownLeftRight no
                    // case below matches, so arrows keep default handling.
                    FocusNavigationDirection? direction = null;

                    switch (e.Key)
                    {
                        case Key.Left or Key.Right when NavigateDirection == NavigateDirectionFlow.UpToDown:
                        case Key.Up or Key.Down when NavigateDirection == NavigateDirectionFlow.LeftToRight:
                            {
                                // A Slider keeps its off-axis arrows unhandled so it can still
                                // change its value with them.
                                if (AssociatedObject is Slider)
                                {
                                    break;
                                }
                                e.Handled = true;
                                break;
                            }
                        case Key.Up when NavigateDirection == NavigateDirectionFlow.UpToDown:
                        case Key.Left when NavigateDirection == NavigateDirectionFlow.LeftToRight:
                            {
                                // For example, with UpToDown and Position FirstEdge, Up is
                                // consumed without a move, while Down still moves.
                                if (GetPosition(AssociatedObject) != PositionParams.FirstEdge)
                                {
                                    direction = ToDirection(e.Key);
                                }
                                e.Handled = true;
                                break;
                            }
                        case Key.Down when NavigateDirection == NavigateDirectionFlow.UpToDown:
                        case Key.Right when NavigateDirection == NavigateDirectionFlow.LeftToRight:
                            {
                                if (GetPosition(AssociatedObject) != PositionParams.LastEdge)
                                {
                                    direction = ToDirection(e.Key);
                                }
                                e.Handled = true;
                                break;
                            }
                    }

                    // When directional navigation is disabled, on-axis arrows are still handled,
                    // so focus does not move at all.
                    if (direction.HasValue && IsDirectionalNavigateEnabled)
                    {
                        AssociatedObject.MoveFocus(new(direction.Value));
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Runs after the preview handlers, for Enter and Space that were not already handled. A
    /// focused ListBoxItem is only ever selected here, never deselected.
    /// </summary>
    private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Enter:
            case Key.Space:
                {
                    switch (Keyboard.FocusedElement)
                    {
                        case ListBoxItem listViewItem:
                            {
                                if (!listViewItem.IsSelected)
                                {
                                    listViewItem.IsSelected = true;
                                }
                                break;
                            }
                        case MouseButtonImage image:
                            {
                                // A focused MouseButtonImage selects its enclosing ListBoxItem,
                                // which must itself sit in a ListBox.
                                if (FindFrameworkElement.GetVisualTreeParent(
                                    image, typeof(ListBoxItem)) is ListBoxItem item &&
                                    FindFrameworkElement.GetVisualTreeParent(
                                        item, typeof(ListBox)) is ListBox OpsListBox)
                                {
                                    if (!item.IsSelected)
                                    {
                                        item.IsSelected = true;
                                    }
                                    else if (OpsListBox.Name == "MiniKeyList")
                                    {
                                        // In MiniKeyList, a second press on an already selected
                                        // item deselects it.
                                        item.IsSelected = !item.IsSelected;
                                    }
                                }
                                break;
                            }
                    }
                    break;
                }
        }
    }
}
