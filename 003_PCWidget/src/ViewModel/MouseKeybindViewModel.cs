/*
 * Defines the mouse-specific view-model types for rebinding mouse buttons. Key items and assign
 * items wrap MouseLayoutInfo, which carries a button's code, labels, preview position and a set of
 * state images. MouseLayout fixes the five buttons shown in the preview. MouseKeybindViewModel
 * opens a bottom editing panel for the selected button, built from a new status object rather than
 * the button's own. When the panel reports OK, it writes the edited parameter into the current
 * profile's KeyAssignSettings entry for that button. Any callback then clears the selection.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static PCWidget.Communication.MouseParam;
using static PCWidget.View.MouseAssign;


namespace PCWidget.ViewModel
{
    public class MouseKeyItem : KeyItem
    {
        public MouseKeyItem() { }
        public MouseKeyItem(MouseLayoutInfo info, bool isChanged = false, bool isEditing = false) : base(info, isChanged, isEditing)
        {
        }

        /// <summary>
        /// Builds a list-style entry labelled with the LEFT select type's name, sized LIST_LABEL
        /// and not marked as the default view.
        /// </summary>
        public static MouseKeyItem DefaultButtonInstance()
        {
            var info = new MouseLayoutInfo(MOUSE_SELECT_TYPE.LEFT, MOUSE_SELECT_TYPE.LEFT.ToName(), false, assignKeySize: KEYSIZE.LIST_LABEL);
            var item = new MouseKeyItem(info);
            return item;
        }
        /// <summary>
        /// Builds a placeholder key slot with code STANDARD_KEY.RELEASE and the label "?". The slot
        /// size defaults to KEY_E28 and selection defaults to off.
        /// </summary>
        public static MouseKeyItem DefaultKeyItemInstance(bool isSelected = false, KEYSIZE keySize = KEYSIZE.KEY_E28)
        {
            var info = new MouseLayoutInfo(STANDARD_KEY.RELEASE, "?", isDefaultView: false, assignKeySize: keySize);
            var item = new MouseKeyItem(info) { IsSelected = isSelected };
            return item;
        }
    }
    public class MouseAssignItem : AssignItem
    {
        public MouseAssignItem() : this(ASSIGN_TYPE.MOUSE) { }
        public MouseAssignItem(ASSIGN_TYPE type) : base(new AssignTypeInfo(new Assign(type))) { }
        /// <summary>
        /// Pairs the button being edited with its element; setting it goes through SetProperty so
        /// bindings are notified.
        /// </summary>
        private KeyValuePair<BUTTONS, KeyInfoElement> _editedSettings;
        public KeyValuePair<BUTTONS, KeyInfoElement> EditedSettings
        {
            get => _editedSettings;
            set => SetProperty(ref _editedSettings, value);
        }
    }

    public class MouseKeyAssignItem : MouseAssignItem
    {
        public MouseKeyAssignItem() : base(ASSIGN_TYPE.MOUSE) { }
        public MouseKeyAssignItem(MouseKeyItem keyItem, ASSIGN_TYPE assignType = ASSIGN_TYPE.MOUSE) : base(assignType)
        {
            KeyItem1 = keyItem;
        }
    }
    public class MouseKeyboardAssignItem : MouseAssignItem
    {
        public MouseKeyboardAssignItem() : base(ASSIGN_TYPE.KEYBOARD) { }
        /// <summary>
        /// Fills the three slots from the front of the list. A null list leaves all three null, and
        /// a two-item list leaves KeyItem3 null. Items past the third are ignored. maxCount is only
        /// stored here and is not applied to the list.
        /// </summary>
        public MouseKeyboardAssignItem(List<MouseKeyItem> redefineds, int maxCount = 3) : base(ASSIGN_TYPE.KEYBOARD)
        {
            KeyItem1 = redefineds?.Count > 0 ? redefineds[0] : null;
            KeyItem2 = redefineds?.Count > 1 ? redefineds[1] : null;
            KeyItem3 = redefineds?.Count > 2 ? redefineds[2] : null;
            MaxCount = maxCount;
        }

        private int _maxCount;
        public int MaxCount
        {
            get => _maxCount;
            set => SetProperty(ref _maxCount, value);
        }
    }

    public class MouseMediaKeyAssignItem : MouseAssignItem
    {
        public MouseMediaKeyAssignItem() : base(ASSIGN_TYPE.MEDIA) { }
        public MouseMediaKeyAssignItem(MouseKeyItem mediaItem) : base(ASSIGN_TYPE.MEDIA)
        {
            KeyItem1 = mediaItem;
        }
    }

    public class MouseLayoutInfo : KeyLayoutInfo
    {
        public MouseLayoutInfo() { }

        /// <summary>
        /// Constructor for preview buttons. It gives one label that has an image source, a preview
        /// key size of KEY36 and an assign size of KEY_E28. It places the button with the given
        /// margin in the PREVIEW_MOUSE placement.
        /// </summary>
        public MouseLayoutInfo(BUTTONS mouseButton, string imageSource, string beforeLabel, string label, System.Drawing.Point point, Thickness margin, int zIndex = 0, bool isDefaultView = true, KeybindDeviceType targetDevice = KeybindDeviceType.Mouse) :
            base(mouseButton, [new(label, imageSource, isDefaultView: isDefaultView)], targetDevice, keySize: KEYSIZE.KEY36, assignKeySize: KEYSIZE.KEY_E28)
        {
            BeforeLabel = beforeLabel;
            LayoutPoint = point;
            Placement = new(margin, PlacementType.PREVIEW_MOUSE);
            ZIndex = zIndex;
        }
        /// <summary>
        /// Constructor for list and assign entries. The single label has no image, and only the
        /// assign size can be chosen.
        /// </summary>
        public MouseLayoutInfo(Enum keyCode, string label, bool isDefaultView = false, KEYSIZE assignKeySize = KEYSIZE.KEY_E28, KeybindDeviceType targetDevice = KeybindDeviceType.Mouse) :
            base(keyCode, [new(label, null, isDefaultView: isDefaultView)], targetDevice, keySize: KEYSIZE.KEY36, assignKeySize: assignKeySize) { }

        /// <summary>
        /// The key item's layout info must be a KeyboardLayoutInfo; any other type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public MouseLayoutInfo(KeyboardKeyItem keyItem, bool isDefaultView = false) : this((KeyboardLayoutInfo)keyItem.KeyLayoutInfo, isDefaultView) { }
        /// <summary>
        /// Copies the code, value type name and both sizes from the keyboard layout. It then sets
        /// IsDefaultView on the first label, so the labels must contain at least one entry or the
        /// indexer throws.
        /// </summary>
        public MouseLayoutInfo(KeyboardLayoutInfo keylayoutInfo, bool isDefaultView = false) : base(keylayoutInfo.KeyLabels)
        {
            KeyCode = keylayoutInfo.KeyCode;
            ValueTypeName = keylayoutInfo.ValueTypeName;
            KeySize = keylayoutInfo.KeySize;
            AssignKeySize = keylayoutInfo.AssignKeySize;
            KeyLabels[0].IsDefaultView = isDefaultView;
        }

        /// <summary>
        /// Static lookup from each of the five buttons to its image set. Each entry loads 16
        /// bitmaps in its constructor, so all 80 images are decoded when this static field is
        /// initialised.
        /// </summary>
        private static readonly ReadOnlyDictionary<BUTTONS, MouseKeyVisualImageInfo> VisualImageInfomations = new(new Dictionary<BUTTONS, MouseKeyVisualImageInfo>()
        {
            { BUTTONS.LEFT_BUTTON, new(BUTTONS.LEFT_BUTTON, "MOUSE_LEFT") },
            { BUTTONS.RIGHT_BUTTON, new(BUTTONS.RIGHT_BUTTON, "MOUSE_RIGHT") },
            { BUTTONS.MIDDLE_BUTTON, new(BUTTONS.MIDDLE_BUTTON, "MOUSE_RING") },
            { BUTTONS.SIDE_BUTTON1, new(BUTTONS.SIDE_BUTTON1, "MOUSE_SIDE_B") },
            { BUTTONS.SIDE_BUTTON2, new(BUTTONS.SIDE_BUTTON2, "MOUSE_SIDE_A") },
        });

        public string BeforeLabel { get; set; }
        public System.Drawing.Point LayoutPoint { get; set; }
        public Placement Placement { get; set; }
        public int ZIndex { get; set; }

        /// <summary>
        /// Mouse bindings always target the STANDARD layer, whatever the instance.
        /// </summary>
        public static KEYBOARD_LAYER TargetLayer => KEYBOARD_LAYER.STANDARD;

        /// <summary>
        /// Excluded from JSON and looked up on every read. The table holds only the five buttons,
        /// so a code outside them, such as STANDARD_KEY.RELEASE, makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public MouseKeyVisualImageInfo KeyVisualImageInfo => VisualImageInfomations[(BUTTONS)(byte)KeyCode];

        /// <summary>
        /// Returns the localised name for each of the five buttons and an empty string for any
        /// other code.
        /// </summary>
        public override string ToString()
        {
            switch ((BUTTONS)(byte)this.KeyCode)
            {
                case BUTTONS.LEFT_BUTTON:
                    return Properties.StringResources.STR_MOUSE_BUTTON_L;
                case BUTTONS.RIGHT_BUTTON:
                    return Properties.StringResources.STR_MOUSE_BUTTON_R;
                case BUTTONS.MIDDLE_BUTTON:
                    return Properties.StringResources.STR_MOUSE_BUTTON_SCLOLL;
                case BUTTONS.SIDE_BUTTON1:
                    return Properties.StringResources.STR_MOUSE_BUTTON_4;
                case BUTTONS.SIDE_BUTTON2:
                    return Properties.StringResources.STR_MOUSE_BUTTON_5;
                default:
                    return string.Empty;
            }
        }
    }

    public class MouseKeyVisualImageInfo : ObservableObject
    {
        #region Constructor

        public MouseKeyVisualImageInfo() { }
        /// <summary>
        /// Loads one image for each combination of Default/Changed, optional Editing, optional
        /// Selected, and Rest/Hover, 16 in all. For example, name MOUSE_LEFT with DefaultHover
        /// resolves to Resources/MOUSE_LEFT_DefaultHover.png in the application package.
        /// </summary>
        public MouseKeyVisualImageInfo(BUTTONS button, string name)
        {
            this.Button = button;
            this.DefaultRest = GetImage(name, "DefaultRest");
            this.DefaultHover = GetImage(name, "DefaultHover");
            this.DefaultSelectedRest = GetImage(name, "DefaultSelectedRest");
            this.DefaultSelectedHover = GetImage(name, "DefaultSelectedHover");
            this.DefaultEditingRest = GetImage(name, "DefaultEditingRest");
            this.DefaultEditingHover = GetImage(name, "DefaultEditingHover");
            this.DefaultEditingSelectedRest = GetImage(name, "DefaultEditingSelectedRest");
            this.DefaultEditingSelectedHover = GetImage(name, "DefaultEditingSelectedHover");
            this.ChangedRest = GetImage(name, "ChangedRest");
            this.ChangedHover = GetImage(name, "ChangedHover");
            this.ChangedSelectedRest = GetImage(name, "ChangedSelectedRest");
            this.ChangedSelectedHover = GetImage(name, "ChangedSelectedHover");
            this.ChangedEditingRest = GetImage(name, "ChangedEditingRest");
            this.ChangedEditingHover = GetImage(name, "ChangedEditingHover");
            this.ChangedEditingSelectedRest = GetImage(name, "ChangedEditingSelectedRest");
            this.ChangedEditingSelectedHover = GetImage(name, "ChangedEditingSelectedHover");
        }

        /// <summary>
        /// OnLoad decodes the whole image during EndInit, so no stream stays open afterwards.
        /// IgnoreImageCache makes each call decode afresh rather than reuse a cached bitmap for the
        /// same URI. Freeze makes the bitmap read-only so it can be shared across threads and
        /// bindings.
        /// </summary>
        private static BitmapImage GetImage(string partsName, string statusName)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri($@"pack://application:,,,/Resources/{partsName}_{statusName}.png");
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.EndInit();
            image.Freeze();
            return image;
        }

        #endregion

        #region Property

        public BUTTONS Button { get; }
        public ImageSource DefaultRest { get; }
        public ImageSource DefaultHover { get; }
        public ImageSource DefaultSelectedRest { get; }
        public ImageSource DefaultSelectedHover { get; }
        public ImageSource DefaultEditingRest { get; }
        public ImageSource DefaultEditingHover { get; }
        public ImageSource DefaultEditingSelectedRest { get; }
        public ImageSource DefaultEditingSelectedHover { get; }
        public ImageSource ChangedRest { get; }
        public ImageSource ChangedHover { get; }
        public ImageSource ChangedSelectedRest { get; }
        public ImageSource ChangedSelectedHover { get; }
        public ImageSource ChangedEditingRest { get; }
        public ImageSource ChangedEditingHover { get; }
        public ImageSource ChangedEditingSelectedRest { get; }
        public ImageSource ChangedEditingSelectedHover { get; }

        #endregion
    }


    /// <summary>
    /// Fixed preview layout for the five mouse buttons. Each entry gives its DefaultRest image
    /// name, a numbered badge label, the select-type name, a layout point, a margin and a z-index.
    /// The three top buttons use z-indexes -1 to -3, while the side buttons keep 0. The side
    /// buttons are listed with SIDE_BUTTON2 first.
    /// </summary>
    class MouseLayout : MainLayout
    {
        public MouseLayout() : base(KeybindDeviceType.Mouse, KEYBOARD_LAYER.STANDARD)
        {
            this._mainLayout = new(KEYBOARD_LAYER.STANDARD, KEY_LIST_FUNCTION_TYPE.STANDARD)
            {
                new(BUTTONS.LEFT_BUTTON, "MOUSE_LEFT_DefaultRest", "❶", MOUSE_SELECT_TYPE.LEFT.ToName(), new(168, 09), new(0, 40, 0, 0), -1) ,
                new(BUTTONS.RIGHT_BUTTON, "MOUSE_RIGHT_DefaultRest", "❷", MOUSE_SELECT_TYPE.RIGHT.ToName(), new(240, 09), new(0, 40, 0, 0), -2) ,
                new(BUTTONS.MIDDLE_BUTTON, "MOUSE_RING_DefaultRest", "❸", MOUSE_SELECT_TYPE.MIDDLE.ToName(), new(230, 44), new(0, -25, 0, 0), -3) ,
                new(BUTTONS.SIDE_BUTTON2, "MOUSE_SIDE_B_DefaultRest", "❺", MOUSE_SELECT_TYPE.SIDE2.ToName(), new(728, 141), new(0, -1.75, 0, 0)) ,
                new(BUTTONS.SIDE_BUTTON1, "MOUSE_SIDE_A_DefaultRest", "❹", MOUSE_SELECT_TYPE.SIDE1.ToName(), new(775, 141), new(0, -1.25, -5, 0)) ,
            };
        }

        /// <summary>
        /// Assigned once in the constructor and exposed read-only through MainLayout.
        /// </summary>
        private readonly KeyboardLayouts<MouseLayoutInfo, Enum> _mainLayout;

        internal KeyboardLayouts<MouseLayoutInfo, Enum> MainLayout => _mainLayout;
    }

    public class MouseKeybindViewModel : KeybindSettingViewModel<MouseProfile, MouseButtonViewModel, BUTTONS, KeyInfoElement>
    {
        #region Property

        /// <summary>
        /// The as-cast yields null when the communication object is not a MouseCommunication, and
        /// moParam then yields null too.
        /// </summary>
        private MouseCommunication moCom => KeyboardMouseCommunication as MouseCommunication;
        private MouseParam moParam => moCom?.Params as MouseParam;

        public RelayCommand DeleteCommand => null;

        #endregion

        #region Constructor

        public MouseKeybindViewModel(KeyboardMouseViewModelBase<MouseProfile> viewModel, KeyboardMouseCommunicationBase<MouseProfile> communication) : base(viewModel, communication) { }

        #endregion

        #region Method


        /// <summary>
        /// After the base class handles the profile switch, the default key settings are refreshed
        /// for the new profile.
        /// </summary>
        public override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();
            this.OnDefaultKeySettingChanged();
        }
        public override void OnSavedProfile() => base.OnSavedProfile();

        /// <summary>
        /// Closes the bottom editing panel whenever the profile number is announced, so no panel
        /// stays open against another profile.
        /// </summary>
        public override void NotifyCurrentProfileNumber()
        {
            base.NotifyCurrentProfileNumber();
            this.BottomAreaContents = null;
        }

        protected override void OnSelectedKeyboardSwitchChanging(MouseButtonViewModel previous, MouseButtonViewModel changing)
        {
            base.OnSelectedKeyboardSwitchChanging(previous, changing);
        }
        /// <summary>
        /// Once the base class has updated the selection, this finds the setting card whose
        /// Location matches the button. It opens a panel on a new status object built from the
        /// button's status. If that status is not a MouseKeybindStatusManagement, the as-cast
        /// passes null to that constructor. With no selection, the panel is closed.
        /// </summary>
        protected override void OnSelectedKeyboardSwitchChanged()
        {
            base.OnSelectedKeyboardSwitchChanged();
            if (this.SelectedButton is not null)
            {
                this.SelectedKeybindSettingCard = this.KeybindSettingCardCollection.FirstOrDefault(k => k.Location == this.SelectedButton.Location);
                // The panel gets its own status object, so edits are written back only through the
                // OK path in OnBottomAreaContentsButtonCommand.
                var selectedStatus = new MouseKeybindStatusManagement(this.SelectedButton.Status as MouseKeybindStatusManagement);
                selectedStatus.SetSavedParamFromCurrent(null);
                this.BottomAreaContents = new MouseKeybindContent(this.SelectedButton.Location, selectedStatus, this.OnBottomAreaContentsButtonCommand);
            }
            else
            {
                this.BottomAreaContents = null;
            }
        }

        /// <summary>
        /// Rebuilds the panel only if one is already open, repeating the steps used on selection
        /// change. This reads SelectedButton.Location, so it relies on the panel being open only
        /// while a button is selected, as the selection handler ensures.
        /// </summary>
        protected override void OnMouseUp(object e)
        {
            base.OnMouseUp(e);
            if (this.BottomAreaContents is not null)
            {
                this.SelectedKeybindSettingCard = this.KeybindSettingCardCollection.FirstOrDefault(k => k.Location == this.SelectedButton.Location);
                var selectedStatus = new MouseKeybindStatusManagement(this.SelectedButton.Status as MouseKeybindStatusManagement);
                selectedStatus.SetSavedParamFromCurrent(null);
                this.BottomAreaContents = new MouseKeybindContent(this.SelectedButton.Location, selectedStatus, this.OnBottomAreaContentsButtonCommand);
            }
        }

        /// <summary>
        /// Handles the panel's result. On OK, it takes the profile's KeyAssignSettings entry for
        /// the selected button and stores the panel's current parameter in it. That happens only if
        /// the parameter is a KeyInfoElement. It then passes the entry to SetCurrentParam.
        /// </summary>
        private void OnBottomAreaContentsButtonCommand(DialogCallbackParam p)
        {
            if (p == DialogCallbackParam.OK)
            {
                // 保存したならKeyAssignSettingsに保存する
                if (this.BottomAreaContents is MouseKeybindContent content)
                {
                    // This entry is changed in place by SetParam; SetCurrentParam still runs when
                    // the panel returns no KeyInfoElement.
                    var params_ = this.KeySettingViewModel.CurrentProfile.KeyAssignSettings[this.SelectedButton.Location];
                    if (content.Status.GetCurrentParam(null) is KeyInfoElement param)
                    {
                        params_.SetParam(param);
                    }
                    this.SetCurrentParam(params_);
                }
            }
            // Runs for every result, OK or not, so a non-OK result leaves the profile unchanged
            // and clears both the selected button and the selected card.
            this.SelectedButton = null;
            this.SelectedKeybindSettingCard = null;
        }
        #endregion
    }
}
