/*
 * View model for a mouse button tile, indexed by BUTTONS. It reads the button's current
 * KeyInfoElement from Status to produce the action label and the tile's content, and refreshes
 * both in RaiseAllPropertyChanged.
 */
using PCWidget.Communication;
using static PCWidget.Communication.MouseParam;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class MouseButtonViewModel : KeyboardMouseButtonViewModelBase<BUTTONS>
    {
        private bool isPreviewSelected = false;
        public override bool IsPreviewSelected
        {
            get => isPreviewSelected;
            set
            {
                SetProperty(ref isPreviewSelected, value);
            }
        }

        /// <summary>
        /// Mouse tiles have no layer, so this always returns null.
        /// </summary>
        public object Layer => null;

        /// <summary>
        /// Null when Status holds a value that is not a KeyInfoElement, which then gives no label.
        /// </summary>
        private KeyInfoElement currentParam => (Status.GetCurrentParam() as KeyInfoElement);

        /// <summary>
        /// OFF maps to the none label and DEFAULT to the mouse label. REDEFINED looks at KeyType:
        /// EMPTY and MOUSE give the mouse label, KEYBOARD the key-button label and CONSUMER the
        /// media label. Any other combination falls through to null.
        /// </summary>
        public string KeybindContentTypeText
        {
            get
            {
                var type = currentParam?.TypeDifinition;
                if (type != null)
                {
                    switch (type)
                    {
                        case TYPE_DEFINITION.OFF:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_NONE;
                        case TYPE_DEFINITION.REDEFINED:
                            var keyCode = currentParam?.KeyType;
                            switch (keyCode)
                            {
                                case KEYCODE_TYPE.EMPTY:
                                case KEYCODE_TYPE.MOUSE:
                                    return StringResources.STR_KEY_ASSIGNMENT_ACTION_MOUSE;
                                case KEYCODE_TYPE.KEYBOARD:
                                    return StringResources.STR_KEY_BUTTON_ASSIGNMENT_KEY;
                                case KEYCODE_TYPE.CONSUMER:
                                    return StringResources.STR_KEY_ASSIGNMENT_ACTION_MEDIA;
                            }
                            break;
                        case TYPE_DEFINITION.DEFAULT:
                            return StringResources.STR_KEY_ASSIGNMENT_ACTION_MOUSE;
                    }
                }
                return null;
            }
        }
        private object currentSetting;
        public object CurrentSetting
        {
            get { return currentSetting; }
            set { SetProperty(ref  currentSetting, value); }
        }

        /// <summary>
        /// For a button whose current definition is DEFAULT, the tile content is built from
        /// Status's default value instead of the current one. A REDEFINED or OFF button shows its
        /// current value.
        /// </summary>
        public override void RaiseAllPropertyChanged()
        {
            base.RaiseAllPropertyChanged();
            RaisePropertyChanged(nameof(KeybindContentTypeText));

            if(Status.GetCurrentParam() is KeyInfoElement keyInfoElement &&
                keyInfoElement.TypeDifinition == TYPE_DEFINITION.DEFAULT)
            {
                CurrentSetting = new MouseKeybindTileKeysContent(Status.GetDefaultParam(), SILK_TYPES.KEYBIND_CURRENT_STATIC_VALUE);
            }
            else
            {
                CurrentSetting = new MouseKeybindTileKeysContent(Status.GetCurrentParam(), SILK_TYPES.KEYBIND_CURRENT_STATIC_VALUE);
            }
        }

        /// <summary>
        /// Taken before the base SetParam so the base's silk rebuild and notifications run with the
        /// source's silk type.
        /// </summary>
        public override void SetParam(KeyboardMouseButtonViewModelBase<BUTTONS> source)
        {
            SilkType = source.SilkType; // サイズが変わるのでSilkTypeを更新する
            base.SetParam(source);
        }

        /// <summary>
        /// Image contents are always created from the button location, and the language is left at
        /// the base's default.
        /// </summary>
        public MouseButtonViewModel(BUTTONS location, MouseKeybindStatusManagement status, SILK_TYPES silkType) : base(location, status, silkType, new MouseButtonImageContents(location))
        { }
    }
}
