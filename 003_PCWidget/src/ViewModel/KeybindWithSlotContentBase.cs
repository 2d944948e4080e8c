/*
 * Abstract WPF view model for editing a keybind made of up to three key slots, built on
 * KeybindContentBase with KeybindTileKeysContent as the edited value. The user picks a content
 * type, which yields a menu from the derived GetKeybindMenuContent, then a slot, then a key enum;
 * writing SelectedKeyEnum stores the enum into that slot's KeyboardMouseSilkObject. Each slot
 * object of the current content has OnSilkEnumChanged as its SilkEnumChanged handler. That handler
 * rebuilds the slot objects through the injected makeTileKeyContent factory and records the slot
 * enums per content type in SelectedKeyCodes. Handlers are moved from old to new slot objects
 * whenever the whole content or its slot objects are replaced, and derived classes supply the
 * menu, the starting content type and SetStatus.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.ViewModel
{
    public abstract class KeybindWithSlotContentBase : KeybindContentBase<KeybindTileKeysContent>
    {
        #region [Content]
        /// <summary>
        /// Forty shared key objects: A to Z, the digits 1 to 9 and 0, then semicolon, quote, left
        /// bracket and minus, each tagged KEYBIND_KEY_LIST. Being static, the same instances serve
        /// every derived view model, so a change made to one of these objects is visible to every
        /// instance.
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> ALPHA_NUMERIC_KEYS
            = new([
                new (STANDARD_KEY.A, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.B, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.C, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.D, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.E, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.G, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.H, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.I, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.J, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.K, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.L, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.M, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.N, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.O, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.P, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.Q, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.R, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.S, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.T, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.U, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.V, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.W, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.X, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.Y, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.Z, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_1, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_2, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_3, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_4, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_5, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_6, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_7, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_8, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_9, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_0, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.SEMICOLON, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.QUOTE, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.BRACKET_LEFT, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.MINUS, SILK_TYPES.KEYBIND_KEY_LIST),
            ]);
        /// <summary>
        /// Twenty-two shared symbol key objects. Several entries (minus, semicolon, left bracket,
        /// quote, some digits and M) also appear in ALPHA_NUMERIC_KEYS, but each list creates its
        /// own object instances.
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> SYMBOL_KEYS
            = new([
                new (STANDARD_KEY.MINUS, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.SLASH, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.BACK_SLASH, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.COMMA, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.PERIOD, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.SEMICOLON, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.BRACKET_LEFT, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.BRACKET_RIGHT, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.QUOTE, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.REVERSE_SINGLE_QUOTE, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.EQUALS, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.RESERVE_24, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.RESERVE_1, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.RESERVE_22, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.RESERVE_2, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_1, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_3, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_4, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_5, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_6, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.ALPHANUMERIC_8, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.M, SILK_TYPES.KEYBIND_KEY_LIST),
            ]);
        /// <summary>
        /// F1 through F24 in order, 24 shared objects.
        /// </summary>
        protected static readonly ReadOnlyCollection<KeyboardMouseSilkObject> FUNCTION_KEYS
            = new([
                new (STANDARD_KEY.F1, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F2, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F3, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F4, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F5, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F6, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F7, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F8, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F9, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F10, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F11, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F12, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F13, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F14, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F15, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F16, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F17, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F18, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F19, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F20, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F21, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F22, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F23, SILK_TYPES.KEYBIND_KEY_LIST),
                new (STANDARD_KEY.F24, SILK_TYPES.KEYBIND_KEY_LIST),
            ]);
        /// <summary>
        /// Per content type, the last recorded enum in each of the three slots; a slot entry is
        /// null when that slot has no object. The constructor fills it, and OnSilkEnumChanged
        /// refreshes it only for the content type selected at that moment.
        /// </summary>
        protected Dictionary<USER_KEY_TYPE, Dictionary<Slots, Enum>> SelectedKeyCodes = [];
        #endregion [Content]

        /// <summary>
        /// Source of the MultiLanguage value passed to GetKeybindMenuContent and, in the
        /// constructor, to the base content factory.
        /// </summary>
        private KeyboardMouseSilkObject targetButtonSilkContent;
        private Slots selectedSlot;
        private object? keybindMenuContents;
        private USER_KEY_TYPE selectedContentType;
        private Enum? selectedKeyEnum;

        /// <summary>
        /// Replacing this object does not rebuild KeybindMenuContents; its language is read again
        /// only the next time the menu is built.
        /// </summary>
        public KeyboardMouseSilkObject TargetButtonSilkContent { get => targetButtonSilkContent; set => SetProperty(ref targetButtonSilkContent, value); }

        /// <summary>
        /// Changing the slot copies that slot's current enum into SelectedKeyEnum, or null if the
        /// slot has no object. Example: switching from Slot1 to Slot2 whose object holds enum X
        /// sets SelectedKeyEnum to X, and that setter then writes X back into Slot2, because the
        /// backing field already holds Slot2. Setting the same slot again does nothing, and a Slots
        /// value outside the three cases leaves SelectedKeyEnum as it was.
        /// </summary>
        public Slots SelectedSlot
        {
            get => selectedSlot; set
            {
                if (SetProperty(ref selectedSlot, value))
                {
                    switch (value)
                    {
                        case Slots.Slot1:
                            SelectedKeyEnum = CurrentValueContent.KeyCode1Content?.SilkEnum;
                            break;
                        case Slots.Slot2:
                            SelectedKeyEnum = CurrentValueContent.KeyCode2Content?.SilkEnum;
                            break;
                        case Slots.Slot3:
                            SelectedKeyEnum = CurrentValueContent.KeyCode3Content?.SilkEnum;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Items offered as content types; SelectingContentTypeCommand acts only on items whose
        /// Value is a USER_KEY_TYPE.
        /// </summary>
        public ObservableCollection<EnumItem> KeybindContentTypes { get; }

        /// <summary>
        /// Menu object produced by GetKeybindMenuContent. Every change resets the slot through
        /// OnKeybindMenuContentsChanged.
        /// </summary>
        public object? KeybindMenuContents
        {
            get => keybindMenuContents; set
            {
                if (SetProperty(ref keybindMenuContents, value))
                {
                    OnKeybindMenuContentsChanged();
                }
            }
        }

        public USER_KEY_TYPE SelectedContentType
        {
            get => selectedContentType; set
            {
                if (SetProperty(ref selectedContentType, value))
                {
                    // A new type rebuilds the menu, and the KeybindMenuContents setter then resets
                    // the slot to Slot1.
                    KeybindMenuContents = GetKeybindMenuContent(value, targetButtonSilkContent.MultiLanguage);
                }
                else
                {
                    // still update KeybindMenuContents to notify update view when current selection retouch.
                    RaisePropertyChanged(nameof(KeybindMenuContents));
                    // The menu object is unchanged here, so its setter never runs; the reset to
                    // Slot1 has to be called explicitly.
                    OnKeybindMenuContentsChanged();
                }
            }
        }

        private RelayCommand? selectingContentTypeCommand;

        /// <summary>
        /// Created once on first access. The command ignores any argument that is not an EnumItem
        /// holding a USER_KEY_TYPE, and also ignores the type that is already selected.
        /// </summary>
        public RelayCommand SelectingContentTypeCommand =>
            selectingContentTypeCommand ??= new RelayCommand((context) =>
            {
                if (context is EnumItem { Value: USER_KEY_TYPE type })
                {
                    if (!SelectedContentType.Equals(type))
                    {
                        // Invoke runs the update on the UI thread at Render priority and waits for
                        // it. The backing fields are written directly, skipping the
                        // SelectedContentType setter, so only KeybindMenuContents and, through
                        // OnKeybindMenuContentsChanged, SelectedSlot are announced here.
                        Application.Current!.Dispatcher.Invoke(() =>
                        {
                            this.selectedContentType = type;
                            this.keybindMenuContents = GetKeybindMenuContent(type, targetButtonSilkContent.MultiLanguage);
                            RaisePropertyChanged(nameof(KeybindMenuContents));
                            OnKeybindMenuContentsChanged();
                        }, DispatcherPriority.Render);
                    }
                }
            }, null);

        /// <summary>
        /// Writes the chosen enum into the object of the currently selected slot; nothing is
        /// written when that slot has no object. If the slot object raises SilkEnumChanged for this
        /// write, OnSilkEnumChanged rebuilds the contents.
        /// </summary>
        public Enum? SelectedKeyEnum
        {
            get => selectedKeyEnum; set
            {
                if (SetProperty(ref selectedKeyEnum, value))
                {
                    switch (SelectedSlot)
                    {
                        case Slots.Slot1:
                            if (CurrentValueContent.KeyCode1Content is not null) CurrentValueContent.KeyCode1Content.SilkEnum = value;
                            break;
                        case Slots.Slot2:
                            if (CurrentValueContent.KeyCode2Content is not null) CurrentValueContent.KeyCode2Content.SilkEnum = value;
                            break;
                        case Slots.Slot3:
                            if (CurrentValueContent.KeyCode3Content is not null) CurrentValueContent.KeyCode3Content.SilkEnum = value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Factory that builds new tile contents from the status, the previous contents, the slot
        /// being edited and the language. The constructor also hands it to the base class with the
        /// slot fixed to Slot1.
        /// </summary>
        private Func<IKeyboardMouseButtonStatus, KeybindTileKeysContent, Slots, MULTI_LANGUAGE, KeybindTileKeysContent> makeTileKeyContent { get; }

        /// <summary>
        /// The base constructor runs first with the Slot1-bound factory, so CurrentValueContent is
        /// already available in this body. GetSelectedContentType and GetKeybindMenuContent are
        /// overridden methods that run before the derived class's constructor body, so overrides
        /// can rely only on field initializers and on the fields assigned above them here. The
        /// three slot enums are then recorded under the starting content type.
        /// </summary>
        public KeybindWithSlotContentBase(KeyboardMouseSilkObject targetButtonSilkContent, IKeyboardMouseButtonStatus status, IEnumerable<EnumItem> keybindContentTypes, Action<DialogCallbackParam> action, Func<IKeyboardMouseButtonStatus, KeybindTileKeysContent, Slots, MULTI_LANGUAGE, KeybindTileKeysContent> makeTileKeyContent)
            : base(status, (a, previous) => makeTileKeyContent(a, previous, Slots.Slot1, targetButtonSilkContent.MultiLanguage), action)
        {
            this.targetButtonSilkContent = targetButtonSilkContent;
            this.KeybindContentTypes = new(keybindContentTypes);
            this.selectedKeyEnum = CurrentValueContent?.KeyCode1Content?.SilkEnum;
            this.makeTileKeyContent = makeTileKeyContent;
            this.selectedContentType = GetSelectedContentType(status);
            this.keybindMenuContents = GetKeybindMenuContent(selectedContentType, targetButtonSilkContent.MultiLanguage);
            SelectedKeyCodes.AddOrUpdate(this.SelectedContentType, new()
            {
                {Slots.Slot1, CurrentValueContent.KeyCode1Content?.SilkEnum },
                {Slots.Slot2, CurrentValueContent.KeyCode2Content?.SilkEnum },
                {Slots.Slot3, CurrentValueContent.KeyCode3Content?.SilkEnum },
            });
        }

        #region [Override methods]
        /// <summary>
        /// Resets the slot through the backing field, so the SelectedSlot setter's copy into
        /// SelectedKeyEnum does not run; only the notification is raised. An override that skips
        /// the base call loses this reset.
        /// </summary>
        protected virtual void OnKeybindMenuContentsChanged()
        {
            this.selectedSlot = Slots.Slot1;
            RaisePropertyChanged(nameof(SelectedSlot));
        }
        /// <summary>
        /// Called after the content object is replaced and before each rebuild in
        /// OnSilkEnumChanged.
        /// </summary>
        protected abstract void SetStatus();
        protected abstract object GetKeybindMenuContent(USER_KEY_TYPE contentType, MULTI_LANGUAGE language);
        protected abstract USER_KEY_TYPE GetSelectedContentType(IKeyboardMouseButtonStatus status);
        /// <summary>
        /// Moves the SilkEnumChanged handler from the old content's three slot objects to the new
        /// content's, so edits to discarded content no longer reach OnSilkEnumChanged. When both
        /// values are equal, nothing is moved.
        /// </summary>
        protected override void OnCurrentValueContentChanging(KeybindTileKeysContent? prevousValue, KeybindTileKeysContent newValue)
        {
            base.OnCurrentValueContentChanging(prevousValue, newValue);
            if (prevousValue != newValue)
            {
                RefleshSilkEnumChangedHandler(prevousValue?.KeyCode1Content, newValue?.KeyCode1Content, OnSilkEnumChanged);
                RefleshSilkEnumChangedHandler(prevousValue?.KeyCode2Content, newValue?.KeyCode2Content, OnSilkEnumChanged);
                RefleshSilkEnumChangedHandler(prevousValue?.KeyCode3Content, newValue?.KeyCode3Content, OnSilkEnumChanged);
            }
        }

        protected override void OnCurrentValueContentChanged()
        {
            base.OnCurrentValueContentChanged();
            RaisePropertyChanged(nameof(CurrentValueContent));
            this.SetStatus();
            // Clears the key selection through the backing field, so nothing is written into a
            // slot of the new content.
            selectedKeyEnum = null;
            RaisePropertyChanged(nameof(SelectedKeyEnum));
        }
        /// <summary>
        /// Handler attached to each live slot object. It runs SetStatus, then asks the factory for
        /// fresh contents for the selected slot, using the language of the Slot1 object. Rather
        /// than replacing CurrentValueContent, it swaps the three slot objects inside it. That
        /// bypasses OnCurrentValueContentChanging, so the handlers are moved here first. When a
        /// slot object is reused, the removal followed by the addition leaves it with exactly one
        /// subscription.
        /// </summary>
        protected void OnSilkEnumChanged(object? sender, Enum e)
        {
            SetStatus();
            var content = this.makeTileKeyContent(Status, CurrentValueContent, SelectedSlot, CurrentValueContent.KeyCode1Content.MultiLanguage);
            if (content is not null)
            {
                RefleshSilkEnumChangedHandler(CurrentValueContent.KeyCode1Content, content.KeyCode1Content, OnSilkEnumChanged);
                RefleshSilkEnumChangedHandler(CurrentValueContent.KeyCode2Content, content.KeyCode2Content, OnSilkEnumChanged);
                RefleshSilkEnumChangedHandler(CurrentValueContent.KeyCode3Content, content.KeyCode3Content, OnSilkEnumChanged);
                CurrentValueContent.KeyCode1Content = content.KeyCode1Content;
                CurrentValueContent.KeyCode2Content = content.KeyCode2Content;
                CurrentValueContent.KeyCode3Content = content.KeyCode3Content;
            }
            // The slot enums are stored under the selected content type even when the factory
            // returned null.
            SelectedKeyCodes
                .AddOrUpdate(this.SelectedContentType,
                    new()
                    {
                        {Slots.Slot1, CurrentValueContent.KeyCode1Content?.SilkEnum },
                        {Slots.Slot2, CurrentValueContent.KeyCode2Content?.SilkEnum },
                        {Slots.Slot3, CurrentValueContent.KeyCode3Content?.SilkEnum },
                    });
        }
        #endregion [Override methods]

        #region [Silk Enum Handler]
        /// <summary>
        /// Walks the three-level tree of group, subgroup and key list, and for every key object
        /// calls KeyboardMouseSilkObjects.SetSilkObject with that object's own enum and the given
        /// language.
        /// </summary>
        protected static void UpdateLanguageSilkObject(MULTI_LANGUAGE language, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>> keyCollection)
        {
            foreach (var key in keyCollection.SelectMany(contents => contents.Value.SelectMany(keys => keys.Value)))
            {
                KeyboardMouseSilkObjects.SetSilkObject(key.SilkEnum, key, language);
            }
        }

        /// <summary>
        /// Either side may be null: a null previous only subscribes dest, and a null dest only
        /// unsubscribes previous.
        /// </summary>
        protected static void RefleshSilkEnumChangedHandler(KeyboardMouseSilkObject? previous, KeyboardMouseSilkObject? dest, EventHandler<Enum> handler)
        {
            if (previous is not null)
            {
                previous.SilkEnumChanged -= handler;
            }
            if (dest is not null)
            {
                dest.SilkEnumChanged += handler;
            }
        }
        #endregion [Silk Enum Handler]
    }
}
