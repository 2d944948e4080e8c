/*
 * Base view model for a whole key-layout screen: it holds the button view models and the selected
 * button, and reuses existing button instances when profile data is reloaded. SetParam walks the
 * current, default, saved and extra data section by section in lock step, builds one view model
 * per accepted location, and either copies it into the button already at that position, appends
 * it, or, for lazy loading, queues it until ShowViewPage posts the adds to the dispatcher.
 * Selection changes call a changing hook before the field is set and a changed hook after it. The
 * pending queues are static, keyed by destination collection.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PCWidget.ViewModel;

/// <summary>
/// キーボード キー割当 キー配置図 全体の ViewModel です。
/// </summary>
public abstract class KeyboardMouseButtonsViewModel<T, U, V, W> : ViewModelBase
    where T : KeyboardMouseProfile
    where U : KeyboardMouseButtonViewModelBase<V>
    where V : System.Enum
{
    private bool isKeyboardBaseEnabled = true;

    public SelectionMode KeyboardMouseButtonSelectionMode { get; }

    protected KeyboardMouseViewModelBase<T> KeySettingViewModel;

    protected KeyboardMouseCommunicationBase<T> KeyboardMouseCommunication;

    public bool IsKeyboardBaseEnabled
    {
        get => isKeyboardBaseEnabled;
        set => this.SetProperty(ref isKeyboardBaseEnabled, value);
    }

    private bool isMouseHoverColorChangeEnabled = true;

    public bool IsMouseHoverColorChangeEnabled
    {
        get => isMouseHoverColorChangeEnabled;
        set => this.SetProperty(ref isMouseHoverColorChangeEnabled, value);
    }

    private U selectedButton;

    public U SelectedButton
    {
        get => selectedButton;
        set
        {
            // Called on every assignment, even when the value does not change, since it runs
            // before SetProperty compares.
            OnSelectedKeyboardSwitchChanging(selectedButton, value);
            if (this.SetProperty(ref selectedButton, value))
            {
                OnSelectedKeyboardSwitchChanged();
            }
        }
    }

    private object bottomAreaContents;

    public object BottomAreaContents
    {
        get => bottomAreaContents;
        set => this.SetProperty(ref bottomAreaContents, value);
    }

    public BulkObservableCollection<U> ButtonCollection { get; } = [];

    protected KeyboardMouseButtonsViewModel(KeyboardMouseViewModelBase<T> vm, KeyboardMouseCommunicationBase<T> com, SelectionMode selection)
    {
        KeySettingViewModel = vm;
        KeyboardMouseCommunication = com;

        KeyboardMouseButtonSelectionMode = selection;
    }

    public virtual void ShowViewPage()
    {
        foreach (var buttonQueue in buttonQueueDictionary)
        {
            // The queue length is read now, but each posted add dequeues only when it runs, so if
            // SetParam clears the queue first, the leftover adds do nothing.
            for (var i = buttonQueue.Value.Count; i > 0; --i)
            {
                // Buttons held back by lazy loading are added at Loaded priority, so they reach
                // the screen in batches after layout. Each button is taken from its queue only
                // when its add runs, so a second call adds nothing new.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (buttonQueue.Value.TryDequeue(out var button))
                    {
                        buttonQueue.Key.Add(button);
                    }
                }, DispatcherPriority.Loaded);
            }
        }
    }

    public virtual void OnCurrentProfileChanged()
    {
        SelectedButton = null;
    }

    public virtual void OnSavedProfile()
    {
    }

    public virtual void NotifyCurrentProfileNumber()
    {
        SelectedButton = null;
    }

    public virtual void OnLanguageChanged()
    {
        // With the collection emptied, the next SetParam starts at position 0 against no buttons
        // and builds fresh instances instead of reusing the old ones.
        ButtonCollection.Clear();
    }

    protected virtual void OnSelectedKeyboardSwitchChanging(U previous, U changing)
    {
    }

    protected virtual void OnSelectedKeyboardSwitchChanged()
    {
        if (SelectedButton != null)
        {
            // Only the newly selected button loses its preview flag.
            SelectedButton.IsPreviewSelected = false;
        }
    }

    /// <summary>
    /// Static in a generic class, so one dictionary is shared by all instances of the same closed
    /// type; entries are cleared but never removed.
    /// </summary>
    private static Dictionary<BulkObservableCollection<U>, Queue<U>> buttonQueueDictionary = [];

    protected static void SetParam(BulkObservableCollection<U> dest,
                                   VMKeyInfo<IDictionary<V, W>> defs,
                                   VMKeyInfo<IDictionary<V, W>> saveds,
                                   VMKeyInfo<IDictionary<V, W>> curs,
                                   VMKeyInfo<object> exs,
                                   System.Func<V, MULTI_LANGUAGE?, bool> locationValidate,
                                   System.Func<V, W, W, W, object, U> buttonViewModelFactory,
                                   MULTI_LANGUAGE? language = null,
                                   bool isLazyLoadButton = false
        )
    {
        // Position across all sections in zip order; buttons are matched to dest by this position,
        // not by location.
        var count = 0;

        // Drops buttons queued by an earlier call so they are not shown after the new data.
        if (buttonQueueDictionary.TryGetValue(dest, out var pendingButtons))
        {
            pendingButtons.Clear();
        }

        // Example: sections of 3 and 2 entries give total 5, and a dest holding 7 buttons is
        // trimmed to 5.
        var total = curs.Sum(dictionary => dictionary.Count);
        if (dest.Count > total)
        {
            dest.RemoveRange(total, dest.Count - total);
        }

        // Zip stops at the shortest of the four inputs, so only that many sections are processed.
        foreach (var zipData in curs.Zip(defs, (c, d) => (c, d)).Zip(saveds, (cd, s) => (cd.c, cd.d, s)).Zip(exs, (cds, e) => (cds.c, cds.d, cds.s, e)))
        {
            foreach (var buttonStatus in zipData.c)
            {
                var location = buttonStatus.Key;
                if (locationValidate(location, language) is false)
                {
                    continue;
                }

                // A null default or saved section passes default values; a non-null one must
                // contain every location of the current section, or the indexer throws
                // KeyNotFoundException.
                var viewModel = buttonViewModelFactory(
                    location,
                    zipData.d is null ? default : zipData.d[location],
                    zipData.s is null ? default : zipData.s[location],
                    zipData.c[location],
                    zipData.e);

                // Copies the new parameters into the existing button so the instance already bound
                // in the view stays in place.
                if (count < dest.Count)
                {
                    dest[count].SetParam(viewModel);
                }
                else if (isLazyLoadButton)
                {
                    if (buttonQueueDictionary.TryGetValue(dest, out var collection))
                    {
                        collection.Enqueue(viewModel);
                    }
                    else
                    {
                        buttonQueueDictionary.Add(dest, new Queue<U>([viewModel]));
                    }
                }
                else
                {
                    dest.Add(viewModel);
                }

                ++count;
            }
        }
    }
}
