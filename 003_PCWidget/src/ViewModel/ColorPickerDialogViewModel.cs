/*
 * Backs a color-picker dialog that edits Color1 and Brightness of one mouse profile. The
 * constructor picks the MouseProfile and MouseCommunication out of its untyped arguments and seeds
 * the embedded color selector with the profile's stored color. Each color change from the selector
 * is written to the profile and the device parameters, logged, and sent to the mouse at once. The
 * button command closes the dialog and hands back the profile.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using System.Windows;
using System.Windows.Media;

namespace PCWidget.ViewModel
{
    public class ColorPickerDialogViewModel : DialogViewModelBase
    {
        public IColorSelectViewModel ColorSelectViewModel { get => _colorSelectViewModel; set => SetProperty(ref _colorSelectViewModel, value); }

        /// <summary>
        /// 選択されている色
        /// </summary>
        public System.Windows.Media.SolidColorBrush SelectedColor { get { return selectedColor; } set { SetProperty(ref selectedColor, value); } }

        /// <summary> 輝度 </summary>
        public int Brightness
        {
            get { return brightness; }
            set
            {
                // The profile is written only when SetProperty reports a change.
                if (SetProperty(ref brightness, value))
                {
                    // The cast keeps the low 8 bits, so 300 becomes 44.
                    profile.ProfileFunction.Brightness = (byte)value;
                }
            }
        }

        /// <summary> OK ボタン 活性/非活性設定 </summary>
        public bool IsOKButtonEnabled { get => isOKButtonEnabled; set => SetProperty(ref isOKButtonEnabled, value); }
        private bool isOKButtonEnabled = true;

        private MouseCommunication mouseCommunication;
        private IColorSelectViewModel _colorSelectViewModel;
        private MouseProfile profile;
        private SolidColorBrush selectedColor;
        private int brightness;

        /// <summary>
        /// Arguments are matched by type, and a later one of the same type replaces an earlier one.
        /// Arguments of any other type are ignored.
        /// </summary>
        public ColorPickerDialogViewModel(params object[] param)
        {
            ColorSelectViewModel = new ColorSelectViewModel();
            ColorSelectViewModel.DelegateOnChangeSelectColorFromColorPicker += RecieveChangeSelectColorFromColorPicker;

            foreach (var p in param)
            {
                if (p is MouseProfile m)
                {
                    profile = m;
                    var c = Color.FromRgb(m.ProfileFunction.Color1Red, m.ProfileFunction.Color1Green, m.ProfileFunction.Color1Blue);

                    ColorSelectViewModel.ChangeIsEditItemVisible(true);
                    ColorSelectViewModel.ChangeColorFromExternal(c);
                }
                else if (p is MouseCommunication c)
                {
                    mouseCommunication = c;
                }
            }
        }

        public RelayCommand ButtonCommand { get => new RelayCommand((o) =>
        {
            if (o is DialogCallbackParam p)
            {
                // Cancel still returns the edited profile in ExParam, but with Result false.
                Result = p == DialogCallbackParam.OK;
                CallbackParam = p;
                ExParam = profile;
                CloseWindow = true;
            }
        }); }

        /// <summary>
        /// 色選択スライダーから色が変更された際のイベントハンドラ
        /// </summary>
        private void RecieveChangeSelectColorFromColorPicker(Color color)
        {
            // Without a communication object, selector changes are not applied at all, not even to
            // the profile.
            if (mouseCommunication is null)
            {
                return;
            }

            // 色が決まり次第 発光させる
            profile.ProfileFunction.Color1 = new System.Windows.Media.SolidColorBrush(color);
            // The profile and the device-parameter entry for profile.Profile now hold the same
            // brush object.
            mouseCommunication.MouseParam.profileFunction[profile.Profile].Color1 = profile.ProfileFunction.Color1;

            Logger.Current.MouseSetting(Logger.TRIGGER_CHANGING, MouseSettingItem.illuminationColorRGB, mouseCommunication.MouseParam, profile.Profile);
            mouseCommunication.Send(MOUSE_COMMAND.SET_LED_LIGHTING, profile.Profile);
        }
    }
}
