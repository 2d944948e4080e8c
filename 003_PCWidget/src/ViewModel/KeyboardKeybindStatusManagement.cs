/*
 * Manages default, saved and current key-bind settings plus a fourth value, defaultSettingParam,
 * that the changed and unsaved checks treat as another form of the default.
 */
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public class KeyboardKeybindStatusManagement : KeyboardMouseButtonStatusManagement<KeySettingInfoElementValue>
    {
        private KeySettingInfoElementValue defaultSettingParam;

        public KeyboardKeybindStatusManagement(
            KeySettingInfoElementValue defaultParam,
            KeySettingInfoElementValue savedParam,
            KeySettingInfoElementValue currentParam,
            KeySettingInfoElementValue defaultSettingParam
            ) :
            base(defaultParam, savedParam, currentParam)
        {
            this.defaultSettingParam = defaultSettingParam;
        }

        /// <summary>
        /// Builds a manager from another one, passing its three settings to the base and sharing
        /// its defaultSettingParam reference.
        /// </summary>
        public KeyboardKeybindStatusManagement(KeyboardKeybindStatusManagement source) :
            base(source.DefaultParam, source.SavedParam, source.CurrentParam)
        {
            defaultSettingParam = source.defaultSettingParam;
        }

        /// <summary>
        /// A current setting equal to defaultSettingParam is never reported as changed; otherwise
        /// the base comparison decides.
        /// </summary>
        public override bool GetIsChanged()
        {
            if (!CurrentParam.Equals(defaultSettingParam))
            {
                return base.GetIsChanged();
            }
            return false;
        }

        /// <summary>
        /// defaultSettingParam and DefaultParam count as the same state when current and saved are
        /// compared. Current equal to defaultSettingParam with saved equal to DefaultParam gives
        /// false. Current equal to defaultSettingParam with saved holding any other assignment
        /// gives true. When neither current nor saved equals defaultSettingParam, the base check
        /// decides.
        /// </summary>
        public override bool GetIsUnsaved()
        {
            bool ret = false;
            if (CurrentParam.Equals(defaultSettingParam))
            {
                if (SavedParam.Equals(defaultSettingParam))
                {
                    ret = false;
                }
                else
                {
                    if (SavedParam.Equals(DefaultParam))
                    {
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
            }
            else
            {
                if (SavedParam.Equals(defaultSettingParam))
                {
                    if (CurrentParam.Equals(DefaultParam))
                    {
                        ret = false;
                    }
                    else
                    {
                        ret = true;
                    }
                }
                else
                {
                    return base.GetIsUnsaved();
                }
            }
            return ret;
        }

        /// <summary>
        /// A shortcut or unknown-type setting with all three key codes zero is invalid. For
        /// example, COMBINE_KEY with codes 0, 0, 0 gives false, while the same type with KeyCode1
        /// set gives true. Other key types are always valid.
        /// </summary>
        public override bool GetIsValidParam()
        {
            var type = CurrentParam.KeyType;
            if (((type == Communication.USER_KEY_TYPE.COMBINE_KEY) || (type == Communication.USER_KEY_TYPE.UNKNOWN)) &&
                ((CurrentParam.KeyCode1 == 0) && (CurrentParam.KeyCode2 == 0) && (CurrentParam.KeyCode3 == 0)))
            {
                return false;
            }
            return true;
        }
    }
}
