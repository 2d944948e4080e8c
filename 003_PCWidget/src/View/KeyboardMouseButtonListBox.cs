/*
 * Makes a plain click in a multi-select list select only the clicked item, and moves keyboard
 * focus to that item or to the selected button with the lowest Location. The pressed item is
 * recorded on left-button down, dropped if the release lands on another item, and consumed in
 * OnSelectionChanged. When no press is recorded and Enter or Space is held, the focused item is
 * used instead. _isSelecting marks the rewrite of SelectedItems inside OnSelectionChanged, so the
 * nested SelectionChanged it raises skips the rewrite. Outside range selection, every selection
 * change is reported to an IMultipleSelectingDataContext view model.
 */
using PCWidget.Utility;
using PCWidget.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    public class KeyboardMouseButtonListBox : CustomListBoxCommon
    {
        /// <summary>
        /// True only while OnSelectionChanged is editing SelectedItems itself.
        /// </summary>
        private bool _isSelecting;

        public bool IsRangeSelecting
        {
            get { return (bool)GetValue(IsRangeSelectingProperty); }
            set { SetValue(IsRangeSelectingProperty, value); }
        }

        /// <summary>
        /// While true, selection changes only refocus; both the single-item rewrite and the view
        /// model notification are skipped.
        /// </summary>
        public static readonly DependencyProperty IsRangeSelectingProperty = DependencyProperty.Register(nameof(IsRangeSelecting), typeof(bool), typeof(KeyboardMouseButtonListBox), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Container under the last left-button press. It is null once it has been used, after a
        /// release elsewhere, or after a press outside any item.
        /// </summary>
        private ListBoxItem _clickedItem;

        public KeyboardMouseButtonListBox()
        {
            ItemContainerType = typeof(KeyboardMouseButtonListBoxItem);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _clickedItem = FindFrameworkElement.GetVisualTreeParent(e.OriginalSource as FrameworkElement, typeof(ListBoxItem)) as ListBoxItem;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            // Releasing over a different container, or outside any, forgets the press, so
            // UpdateFocusItem falls back to the selected items.
            if (FindFrameworkElement.GetVisualTreeParent(e.OriginalSource as FrameworkElement, typeof(ListBoxItem)) != _clickedItem)
            {
                _clickedItem = null;
            }

            UpdateFocusItem();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // The rewrite runs only in multi-select lists, outside a nested call, with neither
            // Ctrl nor Shift held and with something selected; Ctrl and Shift clicks keep the base
            // ListBox handling.
            if (SelectionMode != SelectionMode.Single && !_isSelecting && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0 && SelectedItems.Count > 0)
            {
                if (IsRangeSelecting)
                {
                    UpdateFocusItem();
                }
                else
                {
                    _isSelecting = true;

                    if(_clickedItem is null)
                    {
                        // With no pointer press recorded, a selection made with Enter or Space
                        // uses the container that holds keyboard focus instead.
                        if(Keyboard.IsKeyDown(Key.Enter) || Keyboard.IsKeyDown(Key.Space))
                        {
                            _clickedItem = FindFrameworkElement.GetVisualTreeParent(Keyboard.FocusedElement as FrameworkElement, typeof(ListBoxItem)) as ListBoxItem;
                        }
                    }

                    // 중복 선택 문제를 막기 위해 마우스로 짧게 클릭한 ListBoxItem만 선택되도록 함.
                    if (_clickedItem is ListBoxItem item)
                    {
                        // 과거에 선택한 항목을 취소하고 새로운 항목을 선택함(SelectionChanged 이벤트 핸들러 안에서는 제일 처음 선택된 항목이 무시됨. 무슨 이유로 그런지는 모름)
                        // https://devblogs.microsoft.com/oldnewthing/20070212-00/?p=27003

                        SelectedItems.Clear();

                        // ObservableCollection에 추가 후 바로 삭제하는 경우 SelectedItem이 리셋되지 않을 수 있으므로 체크 필요함.(e.g. LShft 키를 누른 상태로 마우스로 Ctrl 클릭, ObservableCollection - 삭제-추가)
                        if (!e.RemovedItems.Contains(item.DataContext))
                        {
                            item.IsSelected = true;
                            SelectedItems.Add(item);
                        }
                    }

                    // Clearing _clickedItem here means a later selection change without a fresh
                    // press or key leaves the selection as the base class made it.
                    _isSelecting = false;

                    _clickedItem = null;
                }
            }

            // UI 선택 상태를 반영하기 위해 추가
            if (!IsRangeSelecting)
            {
                if (DataContext is IMultipleSelectingDataContext viewModel)
                {
                    viewModel.OnSelectingChanged();
                }
            }
        }

        /// <summary>
        /// Focus goes first to the pressed container (or its first focusable child), then to the
        /// container of the selected button view model with the lowest Location, and last to the
        /// list itself; e.g. with buttons at Locations 30 and 17 selected, the item for 17 gets
        /// focus.
        /// </summary>
        internal void UpdateFocusItem()
        {
            if (_clickedItem is not null)
            {
                if (_clickedItem.Focusable)
                {
                    Keyboard.Focus(_clickedItem);
                }
                else
                {
                    Keyboard.Focus(FindFrameworkElement.FindFirstFocusableChild(_clickedItem));
                }
            }
            else
            {
                // Once anything is selected, the method returns after this block even if no
                // container is found, so the list itself takes focus only when nothing is
                // selected.
                if (SelectedItems.Count > 0)
                {
                    var buttonVMs = SelectedItems.OfType<KeyboardRangeSelectableButtonViewModelBase>();

                    if (buttonVMs is not null)
                    {
                        var buttonVM = buttonVMs.OrderBy(i => i.Location).FirstOrDefault();

                        if (buttonVM is not null)
                        {
                            // ContainerFromItem returns null for an item whose container has not
                            // been generated, and focus is then left where it is.
                            var item = ItemContainerGenerator.ContainerFromItem(buttonVM) as ListBoxItem;

                            if (item is not null)
                            {
                                if (item.Focusable)
                                {
                                    Keyboard.Focus(item);
                                }
                                else
                                {
                                    Keyboard.Focus(FindFrameworkElement.FindFirstFocusableChild(item));
                                }
                            }
                        }

                        return;
                    }
                }

                if (Focusable)
                {
                    Keyboard.Focus(this);
                }
                else
                {
                    Keyboard.Focus(FindFrameworkElement.FindFirstFocusableChild(this));
                }
            }
        }
    }
}
