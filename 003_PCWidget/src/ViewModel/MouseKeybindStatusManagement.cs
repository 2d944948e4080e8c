/*
 * Tracks a mouse key binding's default, saved and current values, adding a second reference value,
 * defaultSettingParam, and special comparison rules for bindings marked TYPE_DEFINITION.DEFAULT.
 */
using PCWidget.Communication;
using static PCWidget.Communication.MouseParam;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class MouseKeybindStatusManagement : KeyboardMouseButtonStatusManagement<KeyInfoElement>
    {
        private KeyInfoElement defaultSettingParam { get; }

        public MouseKeybindStatusManagement(KeyInfoElement defaultParam, KeyInfoElement savedParam, KeyInfoElement currentParam,
                        KeyInfoElement defaultSettingParam) : base(defaultParam, savedParam, currentParam) {
            this.defaultSettingParam = defaultSettingParam;
        }

        /// <summary>
        /// The base deep-copies the three values, while defaultSettingParam is assigned as is,
        /// without DeepCopy.
        /// </summary>
        public MouseKeybindStatusManagement(MouseKeybindStatusManagement source) : base(source.DefaultParam, source.SavedParam, source.CurrentParam) {
            defaultSettingParam = source.defaultSettingParam;
        }

        /// <summary>
        /// Counts as changed only when the current binding differs from both defaultSettingParam
        /// and DefaultParam.
        /// </summary>
        public override bool GetIsChanged() => !CurrentParam.Equals(defaultSettingParam) && base.GetIsChanged();

        public override bool GetIsUnsaved()
        {
            // DEFAULT bindings compare key type and both key codes with DefaultParam instead of
            // using full equality. If both sides are DEFAULT, nothing is unsaved; if only one is,
            // it is unsaved only when the other side's key fields differ from the default.
            if (CurrentParam.TypeDifinition == TYPE_DEFINITION.DEFAULT)
            {
                if (SavedParam.TypeDifinition == TYPE_DEFINITION.DEFAULT)
                {
                    return false;
                }
                return SavedParam.KeyType != DefaultParam.KeyType || SavedParam.KeyCode1 != DefaultParam.KeyCode1
                    || SavedParam.KeyCode2 != DefaultParam.KeyCode2;
            }

            if (SavedParam.TypeDifinition == TYPE_DEFINITION.DEFAULT)
            {
                return CurrentParam.KeyType != DefaultParam.KeyType || CurrentParam.KeyCode1 != DefaultParam.KeyCode1
                    || CurrentParam.KeyCode2 != DefaultParam.KeyCode2;
            }

            return base.GetIsUnsaved();
        }

        /// <summary>
        /// A redefined keyboard binding whose two key codes are each 0 or 255 is invalid, e.g.
        /// codes 0 and 255; every other binding is valid.
        /// </summary>
        public override bool GetIsValidParam() => CurrentParam.TypeDifinition == TYPE_DEFINITION.REDEFINED && CurrentParam.KeyType == KEYCODE_TYPE.KEYBOARD
                    && (CurrentParam.KeyCode1 == 0 || CurrentParam.KeyCode1 == 255) && (CurrentParam.KeyCode2 == 0 || CurrentParam.KeyCode2 == 255)
                        ? false
                        : true;
    }
}
