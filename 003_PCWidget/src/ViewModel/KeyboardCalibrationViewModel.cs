/*
 * Drives the keyboard calibration dialogs. The start page shows an animation, step 1 (the 0 mm
 * command) measures only after the measure button is pressed, and step 2 (the 3.4 mm command)
 * starts measuring as soon as it opens. OnDialogOpening picks the command and the KeyboardParam
 * calibration object for the current page. StartStop subscribes to HID data and sends the start,
 * stop or abort request. Each matching packet makes UpdateProgress recompute per-key status and
 * the percentage on the UI thread. The Result and CallbackParam set by the commands tell the owner
 * how the dialog was closed.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;




namespace PCWidget.ViewModel
{
    class KeyboardCalibrationViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Command of the step opened on this page. StartStop sends it, and HidDataReceived uses it
        /// to filter packets. It is left unset on the start page.
        /// </summary>
        private KEYBOARD_COMMAND command;
        /// <summary>
        /// Calibration object taken from the shared KeyboardParam for the current step. StartStop
        /// writes the requested CALIBRATION into it, and UpdateProgress reads per-key pressed flags
        /// from it. It stays null on the start page.
        /// </summary>
        private KeyboardParam.KeyCalibrationStartStop param;
        /// <summary>
        /// Created by the first UpdateProgress on step 1 that reaches 100%. It is never set back to
        /// null, so the completion delay runs once per view model.
        /// </summary>
        private DispatcherTimer timer = null;

        public KeyboardCalibrationButtonsViewModel KeyboardButtonsViewModel
        {
            get => keyboardButtonsViewModel;
            set => SetProperty(ref keyboardButtonsViewModel, value);
        }
        private KeyboardCalibrationButtonsViewModel keyboardButtonsViewModel;

        /// <summary>
        /// True from a START until the next STOP or ABORT. It selects the branch taken by
        /// MeasureCommand, makes CancelCommand ask for confirmation, and makes OnDialogClosing send
        /// an abort.
        /// </summary>
        public bool IsMeasuring
        {
            get => isMeasuring;
            set => SetProperty(ref isMeasuring, value);
        }
        private bool isMeasuring = false;

        public int Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }
        private int progress = 0;

        /// <summary>
        /// Turned off when the measure button starts measuring and turned back on only by the step
        /// 1 completion timer. So the second press, which stops and moves on, is possible only
        /// after the keys reach 100%.
        /// </summary>
        public bool IsMeasureButtonEnabled
        {
            get => isMeasureButtonEnabled;
            set => SetProperty(ref isMeasureButtonEnabled, value);
        }
        private bool isMeasureButtonEnabled = true;

        public Visibility MeasuringVisibility
        {
            get => measuringVisibility;
            set => SetProperty(ref measuringVisibility, value);
        }
        private Visibility measuringVisibility = Visibility.Hidden;

        public Visibility NoteVisibility
        {
            get => noteVisibility;
            set => SetProperty(ref noteVisibility, value);
        }
        private Visibility noteVisibility = Visibility.Visible;

        public byte[] PngBinary
        {
            get => pngBinary;
            set => SetProperty(ref pngBinary, value);
        }
        private byte[] pngBinary = null;

        public EventHandler AnimationPngCallback
        {
            get => animationPngCallback;
            set => SetProperty(ref animationPngCallback, value);
        }
        private EventHandler animationPngCallback = null;
        private MULTI_LANGUAGE _multiLanguage;

        public MULTI_LANGUAGE MultiLanguage
        {
            get => _multiLanguage;
            set => SetProperty(ref _multiLanguage, value);
        }

        public KeyboardCalibrationViewModel()
        {
        }

        public override void OnDialogOpening()
        {
            // ExParam carries the KeyboardCommunication. When it holds anything else, the language
            // stays unchanged and the step cases below set nothing.
            KeyboardCommunication communication = ExParam as KeyboardCommunication;
            if (communication != null)
            {
                MultiLanguage = communication.KeyboardParam.deviceInformation.MultiLanguage;
            }

            switch (DialogPage)
            {
                case KeyboardCalibrationStart _:
                    PngBinary = PCWidget.Properties.Resources.CALIBRATION_01;
                    AnimationPngCallback = new EventHandler(AnimationPngCallbackFunc);
                    break;
                // Step 1 only prepares the key map and the command. Measuring begins when
                // MeasureCommand is pressed.
                case KeyboardCalibrationStep1 _:
                    KeyboardCommunication s0Communication = ExParam as KeyboardCommunication;
                    if (s0Communication == null) break;
        
                    command = KEYBOARD_COMMAND.KEY_CALIBRATION_0_MM_START_STOP;
                    param = s0Communication.KeyboardParam.keyCalibration0mmStartStop;
                    // The button view model is built on the same communication object and
                    // initialised from this step's calibration param.
                    KeyboardButtonsViewModel = new KeyboardCalibrationButtonsViewModel(null, s0Communication);
                    KeyboardButtonsViewModel.SetButton(param);

                    PngBinary = PCWidget.Properties.Resources.CALIBRATION_02;
                    AnimationPngCallback = new EventHandler(AnimationPngCallbackFunc);
                    break;
                // Step 2 starts measuring immediately, so the cancel confirmation applies from the
                // moment it opens. No completion timer is created for this step; OKCommand
                // finishes it.
                case KeyboardCalibrationStep2 _:
                    KeyboardCommunication s2Communication = ExParam as KeyboardCommunication;
                    if (s2Communication == null) break;

                    command = KEYBOARD_COMMAND.KEY_CALIBRATION_3_4_MM_START_STOP;
                    param = s2Communication.KeyboardParam.keyCalibration3_4mmStartStop;
                    KeyboardButtonsViewModel = new KeyboardCalibrationButtonsViewModel(null, s2Communication);
                    KeyboardButtonsViewModel.SetButton(param);
                    StartStop(CALIBRATION.START);
                    break;
            }
        }

        /// <summary>
        /// Sending ABORT here also unsubscribes from HID data and stops the timer, so later packets
        /// no longer update this dialog.
        /// </summary>
        protected override void OnDialogClosing()
        {
            if (IsMeasuring)
            {
                StartStop(CALIBRATION.ABORT);
            }
        }

        /// <summary>
        /// キアニメーションPNGが再生終了するごとに呼ばれます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnimationPngCallbackFunc(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand. While measuring on step 1 or 2,
        /// the user must confirm with OK; Cancel is the default button, and a null result counts as
        /// no. Otherwise the dialog closes at once with Result false and
        /// DialogCallbackParam.Cancel.
        /// </summary>
        public RelayCommand CancelCommand => new RelayCommand(_=>
        {
            // なにかの測定中の場合は停止の確認ダイアログを表示
            if (IsMeasuring)
            {
                StandardMessageDialogMessageArgs args = null;
                switch (DialogPage)
                {
                    case KeyboardCalibrationStep1 _:
                        args = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_CALIBRATION_STEP1_CANCEL, "STR_CALIBRATION_STEP1_CANCEL");
                        break;
                    case KeyboardCalibrationStep2 _:
                        args = new StandardMessageDialogMessageArgs(Properties.StringResources.STR_CALIBRATION_STEP2_CANCEL, "STR_CALIBRATION_STEP2_CANCEL");
                        break;
                }

                if (args != null)
                {
                    ShowMessageDialog(args, MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.Cancel);
                    if (!StandardDialogResult.GetValueOrDefault())
                    {
                        // キャンセルを中断
                        return;
                    }
                }
            }

            // Operation Modeへ戻る
            Result = false;
            CallbackParam = DialogCallbackParam.Cancel;
            CloseWindow = true;
        });

        /// <summary>
        /// Closes with Next and Result true without sending anything to the device.
        /// </summary>
        public RelayCommand NextCommand => new RelayCommand(_=>
        {
            Result = true;
            CallbackParam = DialogCallbackParam.Next;
            CloseWindow = true;
        });

        /// <summary>
        /// Sends STOP even when nothing is being measured, then closes with OK. On step 2 this ends
        /// the measurement that started when the page opened.
        /// </summary>
        public RelayCommand OKCommand => new RelayCommand(_=>
        {
            StartStop(CALIBRATION.STOP);

            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            CloseWindow = true;
        });

        /// <summary>
        /// The first press starts measuring. Once the step 1 timer has re-enabled the button, the
        /// second press stops and closes with Next.
        /// </summary>
        public RelayCommand MeasureCommand => new RelayCommand(_ =>
        {
            if (IsMeasuring)
            {
                StartStop(CALIBRATION.STOP);

                Result = true;
                CallbackParam = DialogCallbackParam.Next;
                CloseWindow = true;
            }
            else
            {
                IsMeasureButtonEnabled = false;
                MeasuringVisibility = Visibility.Visible;
                StartStop(CALIBRATION.START);
            }
        });

        /// <summary>
        /// When ExParam is not a KeyboardCommunication, nothing happens and IsMeasuring is not
        /// changed. STOP and ABORT take the same local path and differ only in the value written to
        /// param.
        /// </summary>
        private void StartStop(CALIBRATION calibration)
        {
            KeyboardCommunication communication = ExParam as KeyboardCommunication;
            if (communication != null)
            {
                if (calibration == CALIBRATION.START)
                {
                    IsMeasuring = true;

                    // 最初のキアニメーションを再生する
                    AnimationPngCallback = null;
                    // A new delegate for the same method and target compares equal to the old one.
                    // Clearing the property to null first makes this reassignment a real change of
                    // value.
                    PngBinary = PCWidget.Properties.Resources.CALIBRATION_03;
                    AnimationPngCallback = new EventHandler(AnimationPngCallbackFunc);

                    // Subscribed on START and removed on STOP or ABORT.
                    communication.HidDataReceived += HidDataReceived;
                }
                else
                {
                    communication.HidDataReceived -= HidDataReceived;

                    timer?.Stop();
                    IsMeasuring = false;
                }

                // param is null when no step case ran. The send below still happens.
                if (param != null)
                {
                    param.Calibration = calibration;
                }

                // When the device is not open, the local state above still changes but nothing is
                // sent.
                if (communication.IsOpen) 
                {
                    communication.Send(command, default(PROFILE));
                }
            }
        }

        /// <summary>
        /// HidReceived event handler
        /// Updates the calibration progress when calibration data is received
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HidDataReceived(object sender, HidDataEventArgs e)
        {
            // Only device packets for the current step's command count. Set-responses carrying the
            // same index are ignored.
            if (sender is KeyboardCommunication cm && e.Packet is not KeyboardMouseSetResponsePacket && e.Packet.CommandIndex == (ushort)command)
            {
                UpdateProgress();
            }
        }

        private void UpdateProgress()
        {
            // Invoke runs the update synchronously on the application dispatcher, because bound
            // button view models and properties change here.
            Application.Current.Dispatcher.Invoke(() =>
            {
                int completeCount = 0;

                // Each button's pressed flag is looked up in param by its location. VOLUME_UP is
                // skipped, and buttons without an entry are neither updated nor counted.
                foreach (KeyboardCalibrationButtonViewModel button in KeyboardButtonsViewModel.ButtonCollection)
                {
                    if (USB_KEY_LOCATION_TABLE.VOLUME_UP == button.Location)
                        continue;

                    if (param.TryGetValue(button.Location, out bool pressedFlag))
                    {
                        button.Status.SetCurrentParam(pressedFlag);
                        button.RaiseAllPropertyChanged();

                        if (pressedFlag)
                        {
                            completeCount++;
                        }
                    }
                }
                // Integer percentage with one button taken off the total. For 60 buttons with 30
                // pressed, 3000 / 59 = 50.
                Progress = (completeCount * 100) / (KeyboardButtonsViewModel.ButtonCollection.Count - 1);

                // Only step 1 waits here. After 500 ms the tick stops the timer, re-enables the
                // measure button for the stop-and-next press, hides the progress and the note, and
                // plays the completion animation.
                if (Progress == 100 && timer == null && DialogPage is KeyboardCalibrationStep1)
                {
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(500);
                    timer.Tick += (sender, e) => {
                        timer.Stop();

                        IsMeasureButtonEnabled = true;
                        MeasuringVisibility = Visibility.Hidden;
                        NoteVisibility = Visibility.Hidden;

                        // 愛きアニメーションを表示する
                        AnimationPngCallback = null;
                        PngBinary = PCWidget.Properties.Resources.CALIBRATION_04;
                        AnimationPngCallback = new EventHandler(AnimationPngCallbackFunc);
                    };
                    timer.Start();
                }
            });
        }
    }
}
