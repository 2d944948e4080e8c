/*
 * Adds extended multi-selection and rectangle selection to the key layout. Each button added to
 * ButtonCollection is subscribed to and each removed one unsubscribed, so every change of a
 * button's IsSelected re-raises IsAnySelectedButton and, when exactly one button is selected,
 * records it as FirstSelectedButton. Rectangle selecting is allowed only while the keyboard base
 * is enabled, and the drag state is mirrored in IsRangeSelecting.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel;

/// <summary>
/// 範囲選択が可能なキー配置図に対応する ViewModel です。
/// </summary>
public abstract class KeyboardRangeSelectableButtonsViewModel<T, U, W> : KeyboardMouseButtonsViewModel<T, U, USB_KEY_LOCATION_TABLE, W>, View.IRectangleSelectingDataContext, IMultipleSelectingDataContext
    where T : KeyboardMouseProfile
    where U : KeyboardRangeSelectableButtonViewModelBase
    where W : ObservableObject
{
    /// <summary>
    /// Null when the communication object is not a KeyboardCommunication; kbParam then yields null
    /// as well.
    /// </summary>
    protected KeyboardCommunication kbCom => KeyboardMouseCommunication as KeyboardCommunication;

    public RelayCommand OnMouseUpCommand { get; }

    protected KeyboardParam kbParam => kbCom?.Params as KeyboardParam;

    public bool IsAnySelectedButton => SelectedButtons.Any();

    private bool isRangeSelecting;

    public bool IsRangeSelecting
    {
        get => isRangeSelecting;

        set => this.SetProperty(ref isRangeSelecting, value);
    }

    /// <summary>
    /// Re-queried on every access, so each use scans the whole collection.
    /// </summary>
    protected IEnumerable<U> SelectedButtons => ButtonCollection.Where(button => button.IsSelected);

    /// <summary>
    /// Set only when the selection count is exactly one and never cleared, so it keeps the last
    /// single selection after everything is deselected.
    /// </summary>
    protected U FirstSelectedButton { get; private set; }

    protected KeyboardRangeSelectableButtonsViewModel(KeyboardMouseViewModelBase<T> vm, KeyboardMouseCommunicationBase<T> com)
        : base(vm, com, SelectionMode.Extended)
    {
        // ButtonCollection is one get-only instance, so this single subscription also covers
        // buttons added later by lazy loading.
        ButtonCollection.CollectionChanged += ButtonCollection_CollectionChanged;
    }

    public override void OnCurrentProfileChanged()
    {
        base.OnCurrentProfileChanged();

        // The base has just cleared SelectedButton, so bindings on the selection flag are
        // refreshed.
        RaisePropertyChanged(nameof(IsAnySelectedButton));
    }

    public bool IsSelectingAvailable()
    {
        return IsKeyboardBaseEnabled;
    }

    public IEnumerable<View.IRectangleSelectingItemDataContext> GetItemDataContexts()
    {
        return ButtonCollection
            .Where(button => button.Location != USB_KEY_LOCATION_TABLE.VOLUME_UP) // Volume Up は Layer ボタンにマージされるので、選択対象から除く
            .OfType<View.IRectangleSelectingItemDataContext>();
    }

    public virtual void OnSelectingChanged(bool isSelecting)
    {
        IsRangeSelecting = isSelecting;

        return;
    }

    public virtual void OnSelectingChanged()
    {
    }

    private void ButtonCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems is not null)
        {
            foreach (var oldItem in e.OldItems.OfType<U>())
            {
                oldItem.PropertyChanged -= OnButtonPropertyChanged;
            }
        }

        if (e.NewItems is not null)
        {
            foreach (var newItem in e.NewItems.OfType<U>())
            {
                newItem.PropertyChanged += OnButtonPropertyChanged;
            }
        }

        return;
    }

    private void OnButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(KeyboardMouseButtonViewModelBase<USB_KEY_LOCATION_TABLE>.IsSelected))
        {
            RaisePropertyChanged(nameof(IsAnySelectedButton));

            // Example: selecting A makes the count 1, so A is recorded; then selecting B makes it
            // 2 and A stays recorded as the first button.
            if (SelectedButtons.Count() == 1)
            {
                FirstSelectedButton = SelectedButtons.First();
            }
        }
    }
}
