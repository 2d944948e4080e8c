/*
 * View models for keyboard key tiles, built on the generic button base. The base class here adds
 * four background brushes. On top of it sit a key-bind tile that tracks a layer and shows the
 * assigned action, a tile that reacts to rectangle selection, and a performance tile that exposes
 * unsaved and changed flags for each trigger point. Each RaiseAllPropertyChanged override calls
 * its base first and then raises its own properties. Each SetParam copies state from another view
 * model of the same kind, so one tile can be refreshed in place from another.
 */
using System.Windows.Media;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    // o----------------------------------------------------------------------------------------------o
    //
    // キーボード用
    //
    // o----------------------------------------------------------------------------------------------o
    public abstract class KeyboardButtonViewModelBase : KeyboardMouseButtonViewModelBase<USB_KEY_LOCATION_TABLE>
    {
        /// <summary>
        /// Brushes for a tile's background at rest and under the pointer, one pair for the default
        /// look and one for a changed key. The constructor sets them, and SetParam replaces them as
        /// a whole.
        /// </summary>
        private SolidColorBrush defaultRestBackground;
        private SolidColorBrush defaultHoverBackground;
        private SolidColorBrush changedRestBackground;
        private SolidColorBrush changedHoverBackground;

        public SolidColorBrush DefaultRestBackground
        {
            get { return defaultRestBackground; }
            set { SetProperty(ref defaultRestBackground, value); }
        }

        public SolidColorBrush DefaultHoverBackground
        {
            get { return defaultHoverBackground; }
            set { SetProperty(ref defaultHoverBackground, value); }
        }

        public SolidColorBrush ChangedRestBackground
        {
            get { return changedRestBackground; }
            set { SetProperty(ref changedRestBackground, value); }
        }

        public SolidColorBrush ChangedHoverBackground
        {
            get { return changedHoverBackground; }
            set { SetProperty(ref changedHoverBackground, value); }
        }

        /// <summary>
        /// The base constructor already calls RaiseAllPropertyChanged before the brushes below are
        /// assigned, and each brush setter then notifies on its own.
        /// </summary>
        protected KeyboardButtonViewModelBase(
            USB_KEY_LOCATION_TABLE location,
            IKeyboardMouseButtonStatus status,
            SILK_TYPES silkType,
            MouseButtonImageContents imageContents = null,
            Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US) : base(location, status, silkType, imageContents, lang)
        {
            // The default brushes are black and white with partial opacity (0.3 at rest, 0.22 on
            // hover), so the key image stays visible beneath them; the changed brushes below are
            // fully opaque.
            DefaultRestBackground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0X00, 0X00, 0X00))
            {
                Opacity = 0.3
            };
            DefaultHoverBackground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF))
            {
                Opacity = 0.22
            };

            ChangedRestBackground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0X5E, 0X23, 0XA9));
            ChangedHoverBackground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0X86, 0X5a, 0XbE));

            // For FN and LIGHT_MODE the changed brushes point at the same brush objects as the
            // default ones, so these two keys look the same whether or not they count as changed.
            // All other locations keep the separate changed colours.
            switch (location)
            {
                case USB_KEY_LOCATION_TABLE.FN:
                case USB_KEY_LOCATION_TABLE.LIGHT_MODE:
                    ChangedRestBackground = DefaultRestBackground;
                    ChangedHoverBackground = DefaultHoverBackground;
                    break;
            }
        }

        /// <summary>
        /// Runs the base copy first, then takes the four brush references from the source when it
        /// is also a keyboard tile, so the same brush objects end up used by both view models. A
        /// source of another type leaves the brushes as they were.
        /// </summary>
        public override void SetParam(KeyboardMouseButtonViewModelBase<USB_KEY_LOCATION_TABLE> source)
        {
            base.SetParam(source);
            if (source is KeyboardButtonViewModelBase kbview)
            {
                DefaultRestBackground = kbview.DefaultRestBackground;
                DefaultHoverBackground = kbview.DefaultHoverBackground;
                ChangedRestBackground = kbview.ChangedRestBackground;
                ChangedHoverBackground = kbview.ChangedHoverBackground;
            }
        }
    }

    // o----------------------------------------------------------------------------------------------o
    //
    // キーボードタイルにターゲット可能なレイヤー情報を持たせたカテゴリー
    //
    // o----------------------------------------------------------------------------------------------o
    public class KeyboardKeyBindButtonViewModel : KeyboardButtonViewModelBase
    {
        /// <summary>
        /// Layer this tile is bound to, set in the constructor and by SetParam.
        /// </summary>
        private KEYBOARD_LAYER layer;

        private bool isPreviewSelected = false;

        /// <summary>
        /// Read from Status each time it is used. It is null when Status holds a value of another
        /// type, which KeybindContentTypeText turns into no text.
        /// </summary>
        private KeySettingInfoElementValue currentParam => (Status.GetCurrentParam() as KeySettingInfoElementValue);

        public KEYBOARD_LAYER Layer
        {
            get => layer;
            set
            {
                SetProperty(ref layer, value);
            }
        }

        public override bool IsPreviewSelected
        {
            get => isPreviewSelected;
            set
            {
                SetProperty(ref isPreviewSelected, value);
            }
        }

        /// <summary>
        /// Maps the current key type to a localized action label. Standard and special keys share
        /// the key label; a type not listed here, or no setting at all, gives null.
        /// </summary>
        public string KeybindContentTypeText
        {
            get
            {
                var type = currentParam?.KeyType;
                if (type != null)
                {
                    switch (type)
                    {
                        case USER_KEY_TYPE.STANDARD_KEY:
                        case USER_KEY_TYPE.SPECIAL_KEY:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_KEY;
                        case USER_KEY_TYPE.MOUSE_BUTTON:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_MOUSE;
                        case USER_KEY_TYPE.CONSUMER_KEY:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_MEDIA;
                        case USER_KEY_TYPE.COMBINE_KEY:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_SHORTCUT;
                        case USER_KEY_TYPE.MACRO_KEY:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_MACRO;
                        case USER_KEY_TYPE.NO_FUNCTION:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_NONE;
                        case USER_KEY_TYPE.DEFAULT_FUNCTION:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_DEFAULT;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Content object shown on the tile for the current setting. RaiseAllPropertyChanged
        /// rebuilds it; it does not follow Status by itself.
        /// </summary>
        private object currentSetting;
        public object CurrentSetting
        {
            get { return currentSetting; }
            set { SetProperty(ref  currentSetting, value); }
        }

        /// <summary>
        /// The layer field is assigned only after the base constructor has run, so an override
        /// reached from that constructor still sees the field's default value.
        /// </summary>
        public KeyboardKeyBindButtonViewModel(USB_KEY_LOCATION_TABLE location, KeyboardKeybindStatusManagement status, KEYBOARD_LAYER layer, SILK_TYPES silkType, MouseButtonImageContents imageContents = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US) : base(location, status, silkType, imageContents, lang)
        {
            this.layer = layer;
        }

        /// <summary>
        /// After the base notifications, raises the label change and replaces CurrentSetting with a
        /// new KeyboardKeybindTileKeysContent built from the current status value, so every call
        /// hands the view a fresh content object.
        /// </summary>
        public override void RaiseAllPropertyChanged()
        {
            base.RaiseAllPropertyChanged();
            RaisePropertyChanged(nameof(KeybindContentTypeText));
            CurrentSetting = new KeyboardKeybindTileKeysContent(Status.GetCurrentParam(), SILK_TYPES.KEYBIND_CURRENT_STATIC_VALUE, MultiLanguage);
        }

        /// <summary>
        /// Layer and SilkType are copied before the base SetParam, so the base's silk rebuild and
        /// notifications run with the source's values.
        /// </summary>
        public override void SetParam(KeyboardMouseButtonViewModelBase<USB_KEY_LOCATION_TABLE> source)
        {
            if (source is KeyboardKeyBindButtonViewModel sourceVm)
            {
                Layer = sourceVm.Layer;
                SilkType = sourceVm.SilkType; // サイズが変わるのでSilkTypeを更新する
            }
            base.SetParam(source);
        }
    }

    // o----------------------------------------------------------------------------------------------o
    //
    // キーボードタイルに一括選択情報を持たせたカテゴリー
    //
    // o----------------------------------------------------------------------------------------------o
    public class KeyboardRangeSelectableButtonViewModelBase : KeyboardButtonViewModelBase, View.IRectangleSelectingItemDataContext
    {
        /// <summary>
        /// This tile has no layer, so Layer always returns null.
        /// </summary>
        public object Layer => null;

        public KeyboardRangeSelectableButtonViewModelBase(USB_KEY_LOCATION_TABLE location, IKeyboardMouseButtonStatus status, MouseButtonImageContents imageContents = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US) : base(location, status, SILK_TYPES.KEYBOARD_BASE, imageContents, lang) { }

        /// <summary>
        /// Selected sets IsSelected and UnSelected clears it; any other status leaves the selection
        /// unchanged. IsSelected only calls OnIsSelectedChanged when its value actually changes.
        /// </summary>
        public void Notify(View.RECTANGLE_SELECT_STATUS status)
        {
            switch (status)
            {
                case View.RECTANGLE_SELECT_STATUS.Selected:
                    // 音量増大のみスキップ
                    if (Location == USB_KEY_LOCATION_TABLE.VOLUME_UP) break;
                    IsSelected = true;
                    break;
                case View.RECTANGLE_SELECT_STATUS.UnSelected:
                    IsSelected = false;
                    break;
            }
        }
    }

    // o----------------------------------------------------------------------------------------------o
    //
    // キーボードタイルに一括選択情報を持たせたカテゴリー
    //
    // o----------------------------------------------------------------------------------------------o
    public class KeyboardPerformanceButtonViewModel : KeyboardRangeSelectableButtonViewModelBase
    {
        /// <summary>
        /// Each flag queries the performance status manager on demand and yields false when Status
        /// is of another type. The actuation point uses its overall unsaved and changed checks. The
        /// make and break points compare only their distance values, so toggling their enabled flag
        /// does not affect IsMPChanged or IsBPChanged.
        /// </summary>
        public bool IsAPUnsaved => (Status as KeyboardPerformanceButtonStatusManagement)?.ActuationPoint.GetIsUnsaved() ?? false;

        public bool IsMPUnsaved => (Status as KeyboardPerformanceButtonStatusManagement)?.MakePoint.GetIsValueUnsaved() ?? false;

        public bool IsBPUnsaved => (Status as KeyboardPerformanceButtonStatusManagement)?.BreakPoint.GetIsValueUnsaved() ?? false;

        public bool IsAPChanged => (Status as KeyboardPerformanceButtonStatusManagement)?.ActuationPoint.GetIsChanged() ?? false;

        public bool IsMPChanged => (Status as KeyboardPerformanceButtonStatusManagement)?.MakePoint.GetIsValueChanged() ?? false;

        public bool IsBPChanged => (Status as KeyboardPerformanceButtonStatusManagement)?.BreakPoint.GetIsValueChanged() ?? false;

        public KeyboardPerformanceButtonViewModel(USB_KEY_LOCATION_TABLE location, KeyboardPerformanceButtonStatusManagement status, MouseButtonImageContents imageContents = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US) : base(location, status, imageContents, lang)
        {
        }
        /// <summary>
        /// Adds the six flags to the base notifications. They are computed properties, so without
        /// these calls bindings keep stale values after Status changes.
        /// </summary>
        public override void RaiseAllPropertyChanged()
        {
            base.RaiseAllPropertyChanged();
            RaisePropertyChanged(nameof(IsAPUnsaved));
            RaisePropertyChanged(nameof(IsMPUnsaved));
            RaisePropertyChanged(nameof(IsBPUnsaved));
            RaisePropertyChanged(nameof(IsAPChanged));
            RaisePropertyChanged(nameof(IsMPChanged));
            RaisePropertyChanged(nameof(IsBPChanged));
        }
    }
}
