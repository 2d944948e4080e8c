/*
 * Backs the keyboard illumination settings page by wrapping a KeyboardIlluminationViewModel.
 * Profile-changed, profile-saved and language-changed events are forwarded to it after the base
 * handling. Device notifications of the current lighting effect are copied into the current
 * profile and saved. Game-mode related commands push the professional-mode flag into the
 * illumination content. IsPropertyEqual decides which lighting values count as changed.
 */
using System.Linq;
using System.Reflection;
using PCWidget.Communication;
using static PCWidget.Communication.FwUpdaterDownloader;

namespace PCWidget.ViewModel
{
    class KeyboardIlluminationSettingsViewModel : KeyboardViewModelBase
    {
        /// <summary>
        /// Three profile properties, each given as a single-name array.
        /// </summary>
        public override string[][] TargetProfileProperties => new string[][]
        {
            new string[]{"PresetLightingEffectInfo"},
            new string[]{"CustomColorSettings"},
            new string[]{"CurrentPreset"}
        };

        public KeyboardIlluminationViewModel IlluminationViewModel { get; }

        public KeyboardIlluminationSettingsViewModel(MainViewModel mainViewModel, KeyboardCommunication communication)
            : base(mainViewModel, communication)
        {
            // The child receives this view model as its owner and the same communication object.
            IlluminationViewModel = new KeyboardIlluminationViewModel(this, communication);
        }

        protected override void OnCurrentProfileChanged()
        {
            base.OnCurrentProfileChanged();
            IlluminationViewModel.OnCurrentProfileChanged();
        }

        protected override void OnSavedProfile()
        {
            base.OnSavedProfile();
            IlluminationViewModel.OnSavedProfile();
        }

        protected override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            IlluminationViewModel.OnLanguageChanged();
        }

        /// <summary>
        /// 通信パケットを照明エフェクト設定のプロパティに反映する
        /// </summary>
        /// <param name="packet"></param>
        protected override void SetValue(KeyboardMousePacket packet)
        {
            base.SetValue(packet);
            switch ((KEYBOARD_COMMAND)packet.CommandIndex)
            {
                case KEYBOARD_COMMAND.NOTIFY_CURRENT_LIGHTING_EFFECT:
                    // Without a current profile there is nothing to sync, so the save and the
                    // save-button update are skipped as well.
                    if (CurrentProfile == null) return;

                    SyncViewToNotification();
                    // SaveProfile gets the two property names this notification affects. The save
                    // button state is recomputed afterwards.
                    SaveProfile(null, "PresetLightingEffectInfo", "BrightnessLevel");
                    UpdateIsProfileSaveButtonEnabled();
                    break;
                case KEYBOARD_COMMAND.SET_GAME_MODE_FUNCTION_ENABLE_DISABLE:
                case KEYBOARD_COMMAND.GET_GAME_FUNCTION_ENABLE_DISABLE:
                case KEYBOARD_COMMAND.NOTIFY_PROFESSIONAL_MODE_CHANGED:
                    //HIDコマンドがプロパティに対応してないため、操作時にも通信が二重に発生する
                    //ここで再設定することでプロパティ反映ができるようにする
                    if (IlluminationViewModel.BottomAreaContents is KeyboardIlluminationContent keyboardIlluminationContent)
                    {
                        keyboardIlluminationContent.IsPerformanceMode = KeyboardParam.gameModeFunctionEnableDisable.professionalMode;
                    }
                    break;
            }
        }

        private void SyncViewToNotification()
        {
            // The element is indexed by the current profile's Profile. Its Location holds the
            // active effect, which is cast to LIGHT_EFFECT.
            KeyboardParam.AllLightingEffectInformationElement allLightingEffectInformationElement = KeyboardParam.allLightingEffectInformation[CurrentProfile.Profile];
            LIGHT_EFFECT preset = (LIGHT_EFFECT)allLightingEffectInformationElement.Location;

            // When the bottom area shows other content, the profile is left untouched, though
            // SetValue still saves afterwards.
            if (IlluminationViewModel.BottomAreaContents is KeyboardIlluminationContent keyboardIlluminationContent)
            {
                keyboardIlluminationContent.OnRecievedNotifyCommand(allLightingEffectInformationElement);

                CurrentProfile.CurrentPreset = preset;
                CurrentProfile.PresetLightingEffectInfo[preset].SetParam(allLightingEffectInformationElement[preset]);
            }
        }

        /// <summary>
        /// Compare Keyboard LightingEffect
        /// </summary>
        /// <param name="property"></param>
        /// <param name="propertyValue1"></param>
        /// <param name="propertyValue2"></param>
        /// <returns></returns>
        protected override bool IsPropertyEqual(PropertyInfo property, object propertyValue1, object propertyValue2)
        {
            // Switches on the runtime type name. A null first value has no name and falls to
            // default, which reports equal.
            switch (propertyValue1?.GetType().Name)
            {
                case "AllLightingEffectInformationElement":
                    if (propertyValue1 is KeyboardParam.AllLightingEffectInformationElement paramLeft
                        && propertyValue2 is KeyboardParam.AllLightingEffectInformationElement paramRight)
                    {
                        // Compared element by element in order, so the same items in a different
                        // order count as different.
                        return paramLeft.SequenceEqual(paramRight);
                    }
                    break;
                case "PaletteCustomColorSettingElement":
                    if (propertyValue1 is KeyboardParam.PaletteCustomColorSettingElement featureLeft
                        && propertyValue2 is KeyboardParam.PaletteCustomColorSettingElement featureRight)
                    {
                        return featureLeft.SequenceEqual(featureRight);
                    }
                    break;
                case "LIGHT_EFFECT":
                    {
                        if (propertyValue1 == null) return false;
                        return propertyValue1.Equals(propertyValue2);
                    }
                default:
                    // Any other type is treated as equal.
                    return true;
            }
            // Reached when the type name matched but a cast failed. For example, a null second
            // value gives false.
            return object.Equals(propertyValue1, propertyValue2);
        }
    }
}
