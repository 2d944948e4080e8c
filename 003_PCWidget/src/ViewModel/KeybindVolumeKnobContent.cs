/*
 * Translates between the current key parameter and a volume-knob setting type in both directions.
 * The base class is given GetVolumeSettingType to derive the setting from the status.
 * OnCurrentValueContentChanged does the reverse by writing KeyType and KeyCode1 back into the same
 * parameter object, and then refreshes IsOKButtonEnabled.
 */
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.View;
using System;

namespace PCWidget.ViewModel
{
    public class KeybindVolumeKnobContent : KeybindContentBase<KEY_VOLUME_SETTING_TYPE>
    {
        public KeybindVolumeKnobContent(IKeyboardMouseButtonStatus status, Action<DialogCallbackParam> action)
            : base(status, GetVolumeSettingType, action)
        {
        }

        /// <summary>
        /// The previous value is ignored. Default results from a consumer key, an unlisted special
        /// key code, any other key type, or a parameter that is not a KeySettingInfoElementValue.
        /// For example, SPECIAL_KEY with KeyCode1 248 gives INZONE_Chat.
        /// </summary>
        private static KEY_VOLUME_SETTING_TYPE GetVolumeSettingType
            (IKeyboardMouseButtonStatus status, KEY_VOLUME_SETTING_TYPE previors)
        {
            KEY_VOLUME_SETTING_TYPE result = KEY_VOLUME_SETTING_TYPE.Default;
            
            if (status.GetCurrentParam() is KeySettingInfoElementValue param)
            {
                switch (param.KeyType)
                {
                    case USER_KEY_TYPE.CONSUMER_KEY:
                        result = KEY_VOLUME_SETTING_TYPE.Default;
                        break;

                    case USER_KEY_TYPE.SPECIAL_KEY:
                        switch (param.KeyCode1)
                        {
                            case 246:
                                result = KEY_VOLUME_SETTING_TYPE.INZONE_Volume;
                                break;

                            case 248:
                                result = KEY_VOLUME_SETTING_TYPE.INZONE_Chat;
                                break;
                        }
                        break;
                }
            }

            return result;
        }

        protected override void OnCurrentValueContentChanged()
        {
            base.OnCurrentValueContentChanged();

            // Mutates the object returned by GetCurrentParam. Each case mirrors
            // GetVolumeSettingType, so every type round-trips to the same KeyType and KeyCode1
            // pair; for example, INZONE_Volume writes SPECIAL_KEY with 246, which reads back as
            // INZONE_Volume.
            if (Status.GetCurrentParam() is KeySettingInfoElementValue param)
            {
                switch (CurrentValueContent)
                {
                    case KEY_VOLUME_SETTING_TYPE.Default:
                        param.KeyType = USER_KEY_TYPE.CONSUMER_KEY;
                        param.KeyCode1 = 182;
                        break;

                    case KEY_VOLUME_SETTING_TYPE.INZONE_Volume:
                        param.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                        param.KeyCode1 = 246;
                        break;

                    case KEY_VOLUME_SETTING_TYPE.INZONE_Chat:
                        param.KeyType = USER_KEY_TYPE.SPECIAL_KEY;
                        param.KeyCode1 = 248;
                        break;
                }
            }

            // Raised even when the parameter is not a KeySettingInfoElementValue and nothing was
            // written.
            RaisePropertyChanged(nameof(IsOKButtonEnabled));
        }
    }
}
