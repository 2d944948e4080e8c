/*
 * Keeps a single-selection list of keybind cards in step with the key-layout buttons inherited
 * from the base class: choosing a card selects the layout button at the same location. When the
 * selected layout button changes, hover coloring is turned on only while no button is selected,
 * and the mouse-up command is told to re-check whether it can run. Derived classes fill the card
 * list and override the empty card-changed and mouse-up hooks. SetCurrentParam writes one
 * parameter to both the selected button and the selected card, so both must already be set.
 */
using System.Linq;
using System.Windows.Controls;

using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.ViewModel;

/// <summary>
/// マウス キー割当画面および、キーボード キー割当画面の上部にある、
/// キー割当の一覧の ViewModel です。
/// </summary>
public abstract class KeybindSettingViewModel<T, U, V, W> : KeyboardMouseButtonsViewModel<T, U, V, W>
    where T : KeyboardMouseProfile
    where U : KeyboardMouseButtonViewModelBase<V>
    where V : System.Enum
    where W : IKeyboardMouseParamElement
{
    private U selectedKeybindSettingCard;

    public BulkObservableCollection<U> KeybindSettingCardCollection { get; } = [];

    public U SelectedKeybindSettingCard
    {
        get => selectedKeybindSettingCard;
        set
        {
            if (this.SetProperty(ref selectedKeybindSettingCard, value))
            {
                // The hook runs before SelectedButton is updated, so an override sees the new card
                // but still the previous button.
                OnSelectedKeybindSettingCardChanged();
                // A null card, or a card whose location matches no button, gives a null button; if
                // that changes SelectedButton, the override below clears the card again.
                SelectedButton = ButtonCollection.FirstOrDefault(b => value != null && b.Location.Equals(value.Location));
            }
        }
    }

    private RelayCommand onMouseUpCommand;

    public RelayCommand OnMouseUpCommand
    {
        // Built once on first access; its CanExecute follows IsMouseHoverColorChangeEnabled, so
        // whoever changes that flag must call RaiseCanExecuteChanged, as done below.
        get => onMouseUpCommand ??= new RelayCommand(OnMouseUp, _ => IsMouseHoverColorChangeEnabled);
    }

    public KeybindSettingViewModel(KeyboardMouseViewModelBase<T> viewModel, KeyboardMouseCommunicationBase<T> communication)
        : base(viewModel, communication, SelectionMode.Single)
    {
    }

    public override void OnCurrentProfileChanged()
    {
        base.OnCurrentProfileChanged();

        // Runs after the base has cleared SelectedButton, so no card from the previous profile
        // stays selected.
        SelectedKeybindSettingCard = null;
    }

    public override void OnSavedProfile()
    {
        base.OnSavedProfile();
    }

    protected override void OnSelectedKeyboardSwitchChanged()
    {
        base.OnSelectedKeyboardSwitchChanged();

        if (SelectedButton is null)
        {
            SelectedKeybindSettingCard = null;
            IsMouseHoverColorChangeEnabled = true;
            OnMouseUpCommand.RaiseCanExecuteChanged();

            return;
        }

        IsMouseHoverColorChangeEnabled = false;
        OnMouseUpCommand.RaiseCanExecuteChanged();
    }

    public override void OnLanguageChanged()
    {
        base.OnLanguageChanged();
    }

    public virtual void OnSelectedKeybindSettingCardChanged()
    {
    }

    protected virtual void OnMouseUp(object e)
    {
    }

    public virtual U GetFirstViewCard()
    {
        // Returns null when the list is empty.
        return KeybindSettingCardCollection.FirstOrDefault();
    }

    /// <summary>
    /// Both SelectedButton and SelectedKeybindSettingCard must be non-null here, or the first
    /// access throws a NullReferenceException.
    /// </summary>
    protected void SetCurrentParam(W param)
    {
        SelectedButton.Status.SetCurrentParam(param);
        SelectedButton.RaiseAllPropertyChanged();

        SelectedKeybindSettingCard.Status.SetCurrentParam(param);
        SelectedKeybindSettingCard.RaiseAllPropertyChanged();
    }

    protected void OnDefaultKeySettingChanged()
    {
        // Refreshing the default view re-applies any sorting or filtering bound to the card list;
        // the null check covers a collection with no view.
        System.Windows.Data.CollectionViewSource.GetDefaultView(KeybindSettingCardCollection)?.Refresh();
    }
}
