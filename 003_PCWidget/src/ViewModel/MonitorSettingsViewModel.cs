/*
 * Shows a monitor's general settings (audio, KVM, input, power saving, OSD, language, pixel care)
 * to a WPF view and writes each change back to the selected monitor by its VCP code name. Values
 * come in through ChangePropertyValue, which RaisePropertyChangedAll runs for every GET-supported
 * code on the settings page; it copies the low byte of each cached parameter into a backing field
 * and raises a change notification. Values go out through setters that pass the code name, the
 * backing field and the new value to SetMonitorProperty, some only after a Yes/No confirmation.
 * The class also imports and exports settings as JSON files. It drives a firmware update UI by
 * swapping window, dialog and view-model types and a button callback, which the callbacks
 * themselves re-arm or clear.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// モニタ設定画面のビューモデルです。
    /// </summary>
    public class MonitorSettingsViewModel : MonitorViewModelBase, IFwUpdateViewModel
    {
        /// <summary>
        /// 対応言語リスト
        /// </summary>
        private static readonly EnumItem[] languages = new EnumItem[]
        {
            new EnumItem(){Text = StringResources.STR_M_ENGLISH, Value = LANGUAGE.ENGLISH},
            new EnumItem(){Text = StringResources.STR_M_FRENCH, Value = LANGUAGE.FRENCH},
            new EnumItem(){Text = StringResources.STR_M_SPANISH, Value = LANGUAGE.SPANISH},
            new EnumItem(){Text = StringResources.STR_M_GERMAN, Value = LANGUAGE.GERMAN},
            new EnumItem(){Text = StringResources.STR_M_ITALIAN, Value = LANGUAGE.ITALIAN},
            new EnumItem(){Text = StringResources.STR_M_PORTUGUES, Value = LANGUAGE.PORTUGUESE},
            new EnumItem(){Text = StringResources.STR_M_NEDERLANDS, Value = LANGUAGE.DUTCH},
            new EnumItem(){Text = StringResources.STR_M_PICTURE_SVENSKA, Value = LANGUAGE.SWEDISH},
            new EnumItem(){Text = StringResources.STR_M_PICTURE_SUOMI, Value = LANGUAGE.FINNISH},
            new EnumItem(){Text = StringResources.STR_M_POLISH, Value = LANGUAGE.POLISH},
            new EnumItem(){Text = StringResources.STR_M_TURKISH, Value = LANGUAGE.TURKISH},
            new EnumItem(){Text = StringResources.STR_M_RUSSIAN, Value = LANGUAGE.RUSSIAN},
            new EnumItem(){Text = StringResources.STR_M_CHINESE_SIMPLIFIED, Value = LANGUAGE.CHINESE_SIMPLIFIED},
            new EnumItem(){Text = StringResources.STR_M_CHINESE_TRADITIONAL, Value = LANGUAGE.CHINESE_TRADITIONAL},
            new EnumItem(){Text = StringResources.STR_M_JAPANESE, Value = LANGUAGE.JAPANESE},
            new EnumItem(){Text = StringResources.STR_M_KOREAN, Value = LANGUAGE.KOREAN},
        };

        /// <summary>
        /// Picture-settings view model given to the constructor. The export path calls its
        /// RaisePropertyChangedAll on the UI dispatcher once the picture-mode page has been read
        /// back from the monitor, before the profile file is written.
        /// </summary>
        private readonly MonitorViewModelBase pictureViewModel;

        /// <summary>
        /// ミュート
        /// </summary>
        private bool mute = false;

        /// <summary>
        /// 音量_スピーカー
        /// </summary>
        private uint volume = 38;

        /// <summary>
        /// 音量_ヘッドフォン
        /// </summary>
        private uint volumeHeadphone = 38;

        /// <summary>
        /// KVMスイッチ1
        /// </summary>
        private KVM_SWITCH kvmSwitch1 = KVM_SWITCH.HDMI_1_SYNC;

        /// <summary>
        /// KVMスイッチ2
        /// </summary>
        private KVM_SWITCH kvmSwitch2 = KVM_SWITCH.HDMI_1_SYNC;

        /// <summary>
        /// USBチャージ
        /// </summary>
        private bool usbCharge = true;

        /// <summary>
        /// DDC/CI
        /// </summary>
        private bool ddcCi = true;

        /// <summary>
        /// エコモード
        /// </summary>
        private bool ecoMode = true;

        /// <summary>
        /// テキスト強調
        /// </summary>
        private bool textMagnification = true;

        /// <summary>
        /// 読み上げソフト対応
        /// </summary>
        private bool talkback = true;

        /// <summary>
        /// 自動で画面出力切替
        /// </summary>
        private bool autoSelect;

        /// <summary>
        /// 自動で選択
        /// </summary>
        private bool autoInputSwitch;

        /// <summary>
        /// 入力信号
        /// </summary>
        private INPUT_SOURCES inputSources = INPUT_SOURCES.HDMI1;

        /// <summary>
        /// DP信号
        /// </summary>
        private DP_VERSION_NUMBER dpVersionNumber = DP_VERSION_NUMBER.__1point2;

        /// <summary>
        /// HDMIリモコン
        /// </summary>
        private bool controlForHdmi;

        /// <summary>
        /// パワーインジケータ
        /// </summary>
        private bool powerLed;

        /// <summary>
        /// 背面パネルのライティング設定
        /// </summary>
        private REAR_LIGHTING rearLighting;

        /// <summary>
        /// 言語
        /// </summary>
        private LANGUAGE language = LANGUAGE.ENGLISH;

        /// <summary>
        /// OSD表示時間
        /// </summary>
        private uint osdTimeout = 5;

        /// <summary>
        /// OSD透過度
        /// </summary>
        private uint transparency;

        /// <summary>
        /// スクリーンセーバー
        /// </summary>
        private bool screenSaver;

        /// <summary>
        /// パネルリフレッシュコマンド
        /// </summary>
        private RelayCommand panelRefreshCommand;

        /// <summary>
        /// Pixelリフレッシュコマンド
        /// </summary>
        private RelayCommand pixelRefreshCommand;

        /// <summary>
        /// ピクセルシフト
        /// </summary>
        private PIXEL_SHIFT pixelShift;

        /// <summary>
        /// 要注意エレメントの表示
        /// </summary>
        private bool isVisibleUpdate;

        /// <summary>
        /// ファームウェアアップデートのボタンコマンド
        /// </summary>
        private RelayCommand firmwareUpdateButtonCommand;

        /// <summary>
        /// ファームウェアアップデートの画面タイプ
        /// </summary>
        private Type firmwareUpdateWindowType = typeof(MonitorUsbUpdateWindow);

        /// <summary>
        /// ファームウェアアップデートのダイアログタイプ
        /// </summary>
        private Type firmwareUpdateDialogType = typeof(SoftwareUpdate);

        /// <summary>
        /// ファームウェアアップデートのビューモデルタイプ
        /// </summary>
        private Type firmwareUpdateViewModelType;

        /// <summary>
        /// ファームウェアアップデートのビューモデルに渡すボタンコールバック
        /// </summary>
        private Action<bool?, DialogCallbackParam, object> firmwareUpdateButtonCallback;

        /// <summary>
        /// ミュート
        /// </summary>
        public bool Mute
        {
            // Like most settable properties here, the setter passes the VCP name, the backing
            // field by reference and the new value to SetMonitorProperty. The getter only returns
            // the field. The field is refreshed from the device in ChangePropertyValue, not by
            // reading the monitor on each get.
            set { this.SetMonitorProperty(MccsConfig.AUDIO_MUTE.ToString(), ref this.mute, value); }

            get
            {
                return this.mute;
            }
        }

        /// <summary>
        /// GET：「モニタ設定」画面の「ボリューム」スライダーが操作できるか
        /// </summary>
        public bool VolumeIsEnabled
        {
            get
            {
                // True when the model does not list AUDIO_MUTE as a supported VCP code, or when
                // the mute parameter's low byte is zero. For example, a supported model with mute
                // low byte 1 gives false, which disables the slider. The parameter dictionary is
                // only indexed when the first test is false, because || short-circuits.
                return !MonitorDeviceConfig.IsSupportedVcpCode(
                   MccsConfig.AUDIO_MUTE.ToString(), SelectedMonitorDevice?.Model)

                   || !Convert.ToBoolean(SelectedMonitorDeviceParam[MccsConfig.AUDIO_MUTE.ToString()].LowByte);

            }
        }

        /// <summary>
        /// 音量_スピーカー
        /// </summary>
        public uint Volume
        {
            // Speaker volume starts at 38 until ChangePropertyValue loads the device's
            // VOLUME_SPEAKER low byte into it.
            set { this.SetMonitorProperty(MccsConfig.VOLUME_SPEAKER.ToString(), ref this.volume, value); }

            get
            {
                return this.volume;
            }
        }

        /// <summary>
        /// 音量_ヘッドフォン
        /// </summary>
        public uint VolumeHeadphone
        {
            set { this.SetMonitorProperty(MccsConfig.VOLUME_HEADPHONE.ToString(), ref this.volumeHeadphone, value); }

            get
            {
                return this.volumeHeadphone;
            }
        }

        /// <summary>
        /// HDMIxx(xx:1)
        /// </summary>
        public string Hdmi1
        {
            // Formats STR_M_HDMI with the number 1 using the current culture, so the text follows
            // the resource string and Hdmi2 differs only in the number.
            get { return string.Format(StringResources.STR_M_HDMI, 1); }
        }

        /// <summary>
        /// HDMIxx(xx:2)
        /// </summary>
        public string Hdmi2
        {
            get { return string.Format(StringResources.STR_M_HDMI, 2); }
        }

        /// <summary>
        /// KVMスイッチ1
        /// </summary>
        public KVM_SWITCH KvmSwitch1
        {
            set { this.SetMonitorProperty(MccsConfig.KVM_SWITCH1.ToString(), ref this.kvmSwitch1, value); }

            get
            {
                return this.kvmSwitch1;
            }
        }

        /// <summary>
        /// KVMスイッチ2
        /// </summary>
        public KVM_SWITCH KvmSwitch2
        {
            set { this.SetMonitorProperty(MccsConfig.KVM_SWITCH2.ToString(), ref this.kvmSwitch2, value); }

            get
            {
                return this.kvmSwitch2;
            }
        }

        /// <summary>
        /// USBチャージ
        /// </summary>
        public bool UsbCharge
        {
            set { this.SetMonitorProperty(MccsConfig.USB_CHARGE.ToString(), ref this.usbCharge, value); }

            get
            {
                return this.usbCharge;
            }
        }

        /// <summary>
        /// DDC/CI
        /// </summary>
        public bool DdcCi
        {
            set
            {
                // Reading DdcCi here gives the stored field, so the confirmation is asked only on
                // a true-to-false change. Every other change, including false to true or a
                // same-value write, goes straight to SetMonitorProperty.
                if (DdcCi == true && value == false)
                {
                    // Shows the DDC/CI confirmation with Yes/No buttons and passes
                    // MessageBoxResult.No in the options array. The answer is read back from
                    // StandardDialogResult just below.
                    this.ShowMessageDialog(
                        new StandardMessageDialogMessageArgs(StringResources.STR_M_DDC_CI_CONFIRM_2, nameof(StringResources.STR_M_DDC_CI_CONFIRM_2)),
                        new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No });
                    // Only an explicit true result writes the value. On No, or a null result, the
                    // field keeps true and nothing is sent to the monitor.
                    if (this.StandardDialogResult == true)
                    {
                        this.SetMonitorProperty(MccsConfig.DDC_CI.ToString(), ref this.ddcCi, value);
                    }
                }
                else
                {
                    this.SetMonitorProperty(MccsConfig.DDC_CI.ToString(), ref this.ddcCi, value);
                }
            }

            get
            {
                return this.ddcCi;
            }
        }

        /// <summary>
        /// エコモード
        /// </summary>
        public bool EcoMode
        {
            set
            {
                StandardMessageDialogMessageArgs messageParam;
                // Both the current and the requested flag are converted to POWER_SAVING with
                // Enum.ToObject, so false maps to the value 0 and true to 1.
                // IsShowPowerSavingChangingMessage decides for this device whether a warning is
                // needed and supplies its text through messageParam. Unlike DdcCi, the dialog here
                // passes MessageBoxResult.Yes, and the change is applied only when the answer is
                // true.
                if (MonitorDeviceConfig.IsShowPowerSavingChangingMessage(SelectedMonitorDevice,
                    (POWER_SAVING)Enum.ToObject(typeof(POWER_SAVING), this.EcoMode),
                    (POWER_SAVING)Enum.ToObject(typeof(POWER_SAVING), value),
                    out messageParam))
                {
                    this.ShowMessageDialog(
                        messageParam,
                        new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes });
                    if (this.StandardDialogResult == true)
                    {
                        this.SetMonitorProperty(MccsConfig.POWER_SAVING.ToString(), ref this.ecoMode, value);
                    }
                }
                else
                {
                    this.SetMonitorProperty(MccsConfig.POWER_SAVING.ToString(), ref this.ecoMode, value);
                }
            }

            get
            {
                return this.ecoMode;
            }
        }

        /// <summary>
        /// テキスト強調
        /// </summary>
        public bool TextMagnification
        {
            set { this.SetMonitorProperty(MccsConfig.TEXT_MAGNIFICATION.ToString(), ref this.textMagnification, value); }

            get
            {
                return this.textMagnification;
            }
        }

        /// <summary>
        /// 読み上げソフトに対応
        /// </summary>
        public bool Talkback
        {
            set { this.SetMonitorProperty(MccsConfig.SCREEN_READER.ToString(), ref this.talkback, value); }

            get
            {
                return this.talkback;
            }
        }

        /// <summary>
        /// 工場出荷時の状態にリセットするボタンの押下処理
        /// </summary>
        public RelayCommand FactoryResetButtonCommand
        {
            get
            {
                // Builds a new RelayCommand on every read, while the panel, pixel and firmware
                // commands below cache theirs. After a Yes/No confirmation it sends FACTORY_RESET
                // with the EXCUTE value through SetFeatureForce. No backing field is involved.
                return new RelayCommand(
                    _ =>
                    {
                        this.ShowMessageDialog(
                            new StandardMessageDialogMessageArgs(StringResources.STR_M_FACTRY_RESET2, nameof(StringResources.STR_M_FACTRY_RESET2)),
                            new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No });
                        // A false or null dialog result leaves the monitor untouched.
                        if (this.StandardDialogResult == true)
                        {
                            this.SetFeatureForce(MccsConfig.FACTORY_RESET.ToString(), FACTORY_RESET.EXCUTE);
                        }
                    });
            }
        }

        /// <summary>
        /// 自動で画面出力切替
        /// </summary>
        public bool AutoSelect
        {
            set { this.SetMonitorProperty(MccsConfig.AUTO_SELECT.ToString(), ref this.autoSelect, value); }

            get
            {
                return this.autoSelect;
            }
        }

        /// <summary>
        /// 自動で選択
        /// </summary>
        public bool AutoInputSwitch
        {
            set { this.SetMonitorProperty(MccsConfig.AUTO_INPUT_SWITCH.ToString(), ref this.autoInputSwitch, value); }

            get
            {
                return this.autoInputSwitch;
            }
        }

        /// <summary>
        /// 入力信号
        /// </summary>
        public INPUT_SOURCES InputSources
        {
            set
            {
                // This is the only setter here that passes a completion callback. It receives the
                // command result and a second argument that is ignored.
                this.SetMonitorProperty(
                    MccsConfig.INPUT_SOURCES.ToString(),
                    ref this.inputSources,
                    value,
                    (r1, c1) =>
                    {
                        // The main view model polls the input source again only when the write
                        // succeeded. A failed switch triggers no re-read.
                        if (r1 == MccsCommandResult.Success)
                        {
                            // 入力信号を再取得
                            this.mainViewModel.PollingInputSource();
                        }
                    });
            }

            get
            {
                return this.inputSources;
            }
        }

        /// <summary>
        /// DP信号
        /// </summary>
        public DP_VERSION_NUMBER DpVersionNumber
        {
            set { this.SetMonitorProperty(MccsConfig.DP_VERSION_NUMBER.ToString(), ref this.dpVersionNumber, value); }

            get
            {
                return this.dpVersionNumber;
            }
        }

        /// <summary>
        /// HDMIリモコン
        /// </summary>
        public bool ControlForHdmi
        {
            set { this.SetMonitorProperty(MccsConfig.CONTROL_FOR_HDMI.ToString(), ref this.controlForHdmi, value); }

            get
            {
                return this.controlForHdmi;
            }
        }

        /// <summary>
        /// ファームウェアバージョン取得(Main)
        /// </summary>
        public string FwMainVersion
        {
            get
            {
                // The main version text comes from the SOFTWARE_VERSION parameter, while
                // FwSubVersion is derived from the device object itself. Both are formatted into
                // STR_VERSION with the invariant culture, so the digits do not follow the user's
                // locale.
                return string.Format(CultureInfo.InvariantCulture,
                    StringResources.STR_VERSION,
                    MonitorDeviceConfig.GetMainVersionString(SelectedMonitorDeviceParam[MccsConfig.SOFTWARE_VERSION.ToString()]));
            }
        }

        /// <summary>
        /// ファームウェアバージョン取得(Sub)
        /// </summary>
        public string FwSubVersion
        {
            get
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    StringResources.STR_VERSION,
                    MonitorDeviceConfig.GetSubVersionString(SelectedMonitorDevice));
            }
        }

        /// <summary>
        /// パワーインジケータ
        /// </summary>
        public bool PowerLed
        {
            set { this.SetMonitorProperty(MccsConfig.POWER_LED.ToString(), ref this.powerLed, value); }

            get
            {
                return this.powerLed;
            }
        }

        /// <summary>
        /// 背面パネルのライティング制御
        /// </summary>
        public REAR_LIGHTING RearLighting
        {
            set { this.SetMonitorProperty(MccsConfig.REAR_LIGHTING.ToString(), ref this.rearLighting, value); }

            get
            {
                return this.rearLighting;
            }
        }

        /// <summary>
        /// デバイスが持つ言語のリスト
        /// </summary>
        public ObservableCollection<EnumItem> Languages
        {
            get
            {
                // Creates a new collection on each read. RaisePropertyChangedAll raises Languages
                // so the bound list is rebuilt for the device currently selected.
                var languagesInner = new ObservableCollection<EnumItem>();
                foreach (var languageItem in languages)
                {
                    // Keeps the static entries in their declared order but drops any LANGUAGE
                    // value the model does not support. For example, a model supporting only
                    // English and Japanese yields a two-item list, English first. A null device
                    // passes a null model to the check.
                    if (MonitorDeviceConfig.IsSupportedVcpParameter(languageItem.Value, SelectedMonitorDevice?.Model))
                    {
                        languagesInner.Add(languageItem);
                    }
                }

                return languagesInner;
            }
        }

        /// <summary>
        /// 言語
        /// </summary>
        public LANGUAGE Language
        {
            set { this.SetMonitorProperty(MccsConfig.LANGUAGE.ToString(), ref this.language, value); }

            get
            {
                return this.language;
            }
        }

        /// <summary>
        /// OSD表示時間
        /// </summary>
        public uint OsdTimeout
        {
            set { this.SetMonitorProperty(MccsConfig.OSD_TIMEOUT.ToString(), ref this.osdTimeout, value); }

            get
            {
                return this.osdTimeout;
            }
        }

        /// <summary>
        /// OSD透過度
        /// </summary>
        public uint Transparency
        {
            set { this.SetMonitorProperty(MccsConfig.TRANSPARENCY.ToString(), ref this.transparency, value); }

            get
            {
                return this.transparency;
            }
        }

        /// <summary>
        /// スクリーンセーバー
        /// </summary>
        public bool ScreenSaver
        {
            set { this.SetMonitorProperty(MccsConfig.SCREEN_SAVER.ToString(), ref this.screenSaver, value); }

            get
            {
                return this.screenSaver;
            }
        }

        public RelayCommand PanelRefreshCommand
        {
            get
            {
                // Created on first read and cached by ??=, so the view always binds to the same
                // command instance. After a Yes/No confirmation, with No passed in the options, it
                // sends PANEL_REFRESH with EXCUTE.
                return this.panelRefreshCommand
                    ?? (this.panelRefreshCommand = new RelayCommand(
                        _ =>
                        {
                            this.ShowMessageDialog(
                                new StandardMessageDialogMessageArgs(StringResources.STR_M_PANEL_REFRESH2_MSG, nameof(StringResources.STR_M_PANEL_REFRESH2_MSG)),
                                new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No });
                            if (this.StandardDialogResult == true)
                            {
                                this.SetFeatureForce(MccsConfig.PANEL_REFRESH.ToString(), PANEL_REFRESH.EXCUTE);
                            }
                        }));
            }
        }

        /// <summary>
        /// Pixelリフレッシュコマンドプロパティ
        /// </summary>
        public RelayCommand PixelRefreshCommand
        {
            get
            {
                // Same lazy caching and confirmation pattern as PanelRefreshCommand, but it sends
                // PIXEL_REFRESH with its own message text.
                return this.pixelRefreshCommand
                    ?? (this.pixelRefreshCommand = new RelayCommand(
                        _ =>
                        {
                            this.ShowMessageDialog(
                                new StandardMessageDialogMessageArgs(StringResources.STR_M_PIXEL_REFRESH2_MSG, nameof(StringResources.STR_M_PIXEL_REFRESH2_MSG)),
                                new object[] { MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No });
                            if (this.StandardDialogResult == true)
                            {
                                this.SetFeatureForce(MccsConfig.PIXEL_REFRESH.ToString(), PIXEL_REFRESH.EXCUTE);
                            }
                        }));
            }
        }

        /// <summary>
        /// ピクセルシフト
        /// </summary>
        public PIXEL_SHIFT PixelShift
        {
            set { this.SetMonitorProperty(MccsConfig.PIXEL_SHIFT.ToString(), ref this.pixelShift, value); }

            get
            {
                return this.pixelShift;
            }
        }

        /// <summary>
        /// GET：アップデートのお知らせ表示
        /// </summary>
        public bool IsVisibleUpdate
        {
            set { this.SetProperty(ref this.isVisibleUpdate, value); }

            get
            {
                return this.isVisibleUpdate;
            }
        }
        #region IUpdateViewModel
        /// <summary>
        /// 最新バージョンのチェック結果受取
        /// </summary>
        public void UpdateNewerAvailable(object p = default(object))
        {
            // The parameter is ignored. Both update notifications reuse UpdateAvailableView, which
            // rechecks the device's own update status instead of relying on which method was
            // called.
            this.UpdateAvailableView();
        }

        /// <summary>
        /// 最新バージョンのチェック結果受取
        /// </summary>
        public void UpdateDisable(object p = default(object))
        {
            // Like UpdateNewerAvailable, this only recomputes IsVisibleUpdate from the selected
            // device's status.
            this.UpdateAvailableView();
        }
        #endregion IUpdateViewModel

        /// <summary>
        /// エクスポート/インポートできない機種の場合の補足文章
        /// </summary>
        public string ExportImportHelpText
        {
            get
            {
                // Chooses the help text by model. A null device falls to default through the
                // null-conditional, so it gets STR_M_HELP_SETTINGS_EXPORT_IMPORT2.
                switch (SelectedMonitorDevice?.Model)
                {
                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                        // 何も表示しない
                        return null;
                    // These three models share one help string. SDM_27Q102 is not listed here, so
                    // it also takes the default branch.
                    case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                    case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                    case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                        // 表示する文章
                        return StringResources.STR_M_HELP_SETTINGS_EXPORT_IMPORT;
                    // Any other model, or no selected device, gets the second help string.
                    default:
                        return StringResources.STR_M_HELP_SETTINGS_EXPORT_IMPORT2;
                }
            }
        }

        public RelayCommand SettingImportButtonCommand
        {
            get
            {
                // Creates a new command on each read. It configures a single-file open dialog
                // filtered to JSON first and hands it to ShowFileDialog. OnDummyWindowCallback
                // below acts on a tuple of a dialog result and a FileDialog, and it treats an
                // OpenFileDialog as an import.
                return new RelayCommand(
                    _ =>
                    {
                        // インポートファイル選択ダイアログを開く
                        var dialog = new Microsoft.Win32.OpenFileDialog()
                        {
                            Title = StringResources.STR_PROFILE_IMPORT,
                            Filter = @"JSON file (*.json)|*.json|All files (*.*)|*.*",
                            DefaultExt = "json",
                            Multiselect = false,
                        };
                        this.ShowFileDialog(dialog);
                    });
            }
        }

        public RelayCommand SettingExportButtonCommand
        {
            get
            {
                // Creates a new command on each read. It configures a save dialog with a JSON
                // default extension and passes it to ShowFileDialog. A SaveFileDialog in the tuple
                // is what OnDummyWindowCallback treats as an export.
                return new RelayCommand(
                    _ =>
                    {
                        // エクスポートファイル選択ダイアログを開く
                        var dialog = new Microsoft.Win32.SaveFileDialog()
                        {
                            Title = StringResources.STR_PROFILE_EXPORT,
                            Filter = @"JSON file (*.json)|*.json|All files (*.*)|*.*",
                            DefaultExt = "json",
                        };
                        this.ShowFileDialog(dialog);
                    });
            }
        }

        /// <summary>
        /// Fileダイアログの親ウインドウTypeのコールバック
        /// </summary>
        /// <param name="result">DialogResult</param>
        /// <param name="param">StandardDialogCallbackParam</param>
        /// <param name="o">コールバックパラメータ</param>
        protected override async void OnDummyWindowCallback(bool? result, DialogCallbackParam param, object o)
        {
            // The base handler runs first on every call, including the early-return cases below.
            // The method is async void, so callers do not wait for the import to finish.
            base.OnDummyWindowCallback(result, param, o);

            // Continues only when o is a tuple of result and dialog, the result is exactly true,
            // and a file name was chosen. Cancel, a null result, an empty name or any other
            // payload ends here with no message.
            if (o is not Tuple<bool?, Microsoft.Win32.FileDialog> fileDialogResult
                || fileDialogResult.Item1 != true
                || string.IsNullOrEmpty(fileDialogResult.Item2.FileName))
            {
                return;
            }

            // Type patterns route by the dialog's runtime class. A FileDialog that is neither an
            // open nor a save dialog matches no case and does nothing.
            switch (fileDialogResult.Item2)
            {
                case Microsoft.Win32.OpenFileDialog openFileDialog:
                    // ログ取得
                    Logger.Current.MonitorStatus("exportImport", "Import", Logger.Current.SelectedDeviceInfo);

                    // インポートダイアログを開く
                    this.mainViewModel.TaskUiDisableSync(nameof(this.OnDummyWindowCallback));
                    // The import runs on a thread-pool thread while the UI is disabled, so reading
                    // the file does not block the dispatcher. Execution resumes here after the
                    // await and re-enables the UI before any message is shown.
                    var r1 = await System.Threading.Tasks.Task.Run(
                        () => MonitorProfileCollection.Current.Import(
                            openFileDialog.FileName));
                    // Re-enables the UI with the same name key used to disable it, right after the
                    // import returns and before the result message.
                    this.mainViewModel.TaskUiEnableSync(nameof(this.OnDummyWindowCallback));
                    // Starts with the generic import error and icon. The switch replaces them only
                    // for known results, so any result other than OK or ModelDifference is
                    // reported as the generic error.
                    var messageParam = new StandardMessageDialogMessageArgs(
                        Properties.StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR,
                        nameof(Properties.StringResources.STR_ERROR_PROFILE_IMPORT_OTHER_ERROR));
                    MessageBoxImage messageBoxImage = MessageBoxImage.Error;
                    // OK shows the completion text with no icon. ModelDifference swaps in the
                    // model-mismatch text but keeps the Error icon.
                    switch (r1)
                    {
                        case MonitorProfileCollection.MonitorProfileResult.OK:
                            messageBoxImage = MessageBoxImage.None;
                            messageParam = new StandardMessageDialogMessageArgs(
                                Properties.StringResources.STR_M_PROFILE_IMPORT_COMPLETE,
                                nameof(Properties.StringResources.STR_M_PROFILE_IMPORT_COMPLETE));
                            break;
                        case MonitorProfileCollection.MonitorProfileResult.ModelDifference:
                            messageParam = new StandardMessageDialogMessageArgs(
                                Properties.StringResources.STR_M_IMPORT_MODEL_CHECK_ERROR,
                                nameof(Properties.StringResources.STR_M_IMPORT_MODEL_CHECK_ERROR));
                            break;
                    }

                    this.ShowMessageDialog(messageParam, new object[] { MessageBoxButton.OK, messageBoxImage });
                    break;

                // The export path first checks that the target folder exists.
                // Path.GetDirectoryName returns null for a root such as C:\, and
                // Directory.Exists(null) is false, so that case also falls to the storage error
                // below.
                case Microsoft.Win32.SaveFileDialog saveFileDialog:
                    // ログ取得
                    Logger.Current.MonitorStatus("exportImport", "Export", Logger.Current.SelectedDeviceInfo);

                    // エクスポートダイアログ
                    if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(saveFileDialog.FileName)))
                    {
                        // エクスポートファイルを書き込むフォルダが見つかる場合にエクスポート処理に進む
                        this.mainViewModel.TaskUiDisableAsync(nameof(this.OnDummyWindowCallback));
                        // Reads the picture-mode page from the selected monitor before anything is
                        // written. The callback ignores both of its arguments, then refreshes the
                        // picture view model on the UI thread, re-enables the UI, writes the file
                        // and reports the result, in that order. The export call is made only
                        // inside this callback.
                        this.monitorDeviceCommunication.GetPictureModeSettingPage(
                            this.SelectedMonitorDevice,
                            (r, c) =>
                            {
                                // モニタ設定画面のプロパティをすべて読み込んだら通知
                                System.Windows.Application.Current.Dispatcher.Invoke(this.pictureViewModel.RaisePropertyChangedAll);
                                // Pairs with TaskUiDisableAsync above and uses the same name key.
                                // It runs before the export itself, so the UI is re-enabled while
                                // the file is still being written.
                                this.mainViewModel.TaskUiEnableAsync(nameof(this.OnDummyWindowCallback));

                                // エクスポート保存
                                bool r2 = MonitorProfileCollection.Current.Export(
                                    saveFileDialog.FileName);
                                // Export returns a bool. True shows the completion text with no
                                // icon, and false shows the generic export error with the Error
                                // icon.
                                var messageParam = (r2)
                                        ? new StandardMessageDialogMessageArgs(
                                            Properties.StringResources.STR_M_PROFILE_EXPORT_COMPLETE,
                                            nameof(Properties.StringResources.STR_M_PROFILE_EXPORT_COMPLETE))
                                        : new StandardMessageDialogMessageArgs(
                                            Properties.StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR,
                                            nameof(Properties.StringResources.STR_ERROR_PROFILE_EXPORT_OTHER_ERROR));

                                this.ShowMessageDialog(messageParam, new object[] { MessageBoxButton.OK, r2 ? MessageBoxImage.None : MessageBoxImage.Error });
                            });
                    }
                    else
                    {
                        // モニタ設定画面で対象製品を選択中でないと検索できないファイルパスへの指定
                        Logger.Current.Error("SettingExportButtonCommand is failed", ErrorCode.FileAccessError);
                        // Switch sections share one scope, so this assigns the messageParam local
                        // declared in the import section instead of declaring a new one.
                        messageParam = new StandardMessageDialogMessageArgs(
                            Properties.StringResources.STR_ERROR_PROFILE_EXPORT_STRAGE,
                            nameof(Properties.StringResources.STR_ERROR_PROFILE_EXPORT_STRAGE));

                        this.ShowMessageDialog(messageParam, new object[] { MessageBoxButton.OK, MessageBoxImage.Error });
                    }

                    break;
            }
        }

        public RelayCommand FirmwareUpdateButtonCommand
        {
            get
            {
                // Lazily created and cached like the refresh commands. Each run only sets the
                // update mode and the window, dialog, view-model and callback properties. Which
                // path applies depends on whether SOFTWARE_VERSION reports a newer version.
                return this.firmwareUpdateButtonCommand
                    ?? (this.firmwareUpdateButtonCommand = new RelayCommand(
                        _ =>
                        {
                            // With no selected device the null-conditional gives null, and the
                            // comparison is false, so the sub-firmware branch below is taken.
                            if (SelectedMonitorDevice?.UpdateAvailableStatus[MccsConfig.SOFTWARE_VERSION.ToString()]
                                == PCWidget.Communication.UpdateAvailableStatus.NEWER_AVAILABLE)
                            {
                                // Main-firmware path. The two SystemDialog models get the main
                                // update mode for UHD or FHD and share
                                // OnFirmwareUpdateButtonClickCallback.
                                mainViewModel.SetMonitorServiceID(true);
                                switch (SelectedMonitorDevice?.Model)
                                {
                                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_MAIN;
                                        this.FirmwareUpdateWindowType = typeof(SystemDialogWindow);
                                        this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                                        this.FirmwareUpdateViewModelType = typeof(SystemDialogViewModel);
                                        this.FirmwareUpdateButtonCallback = this.OnFirmwareUpdateButtonClickCallback;
                                        break;
                                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_MAIN;
                                        this.FirmwareUpdateWindowType = typeof(SystemDialogWindow);
                                        this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                                        this.FirmwareUpdateViewModelType = typeof(SystemDialogViewModel);
                                        this.FirmwareUpdateButtonCallback = this.OnFirmwareUpdateButtonClickCallback;
                                        break;

                                    // These four models use the USB update window and wizard with
                                    // OnFirmwareUsbUpdateButtonClickCallback. They appear only in
                                    // this branch, so without a newer main version their
                                    // properties stay as they were.
                                    case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                                    case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                                    case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                                    case CAPABILITY_STRING_MODEL.SDM_27Q102:
                                        this.FirmwareUpdateWindowType = typeof(MonitorUsbUpdateWindow);
                                        this.FirmwareUpdateDialogType = typeof(MonitorUsbUpdateWizard);
                                        this.FirmwareUpdateViewModelType = typeof(MonitorUsbUpdateDialogsViewModel);
                                        this.FirmwareUpdateButtonCallback = this.OnFirmwareUsbUpdateButtonClickCallback;
                                        break;

                                    // Any other model changes nothing, so the previous window,
                                    // dialog and callback values remain.
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // Sub-firmware path, taken whenever the main firmware is not
                                // marked newer. Only the two SystemDialog models are handled, with
                                // the SUB update modes.
                                mainViewModel.SetMonitorServiceID(false);
                                switch (SelectedMonitorDevice?.Model)
                                {
                                    case CAPABILITY_STRING_MODEL.SDM_U27M90:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_UHD_SUB;
                                        this.FirmwareUpdateWindowType = typeof(SystemDialogWindow);
                                        this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                                        this.FirmwareUpdateViewModelType = typeof(SystemDialogViewModel);
                                        this.FirmwareUpdateButtonCallback = this.OnFirmwareUpdateButtonClickCallback;
                                        break;
                                    case CAPABILITY_STRING_MODEL.SDM_F27M30:
                                        SystemDialogViewModel.UpdateMode = FirmwareUpdateViewModel.UPDATE_VIEW_MODE.MONITOR_FHD_SUB;
                                        this.FirmwareUpdateWindowType = typeof(SystemDialogWindow);
                                        this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
                                        this.FirmwareUpdateViewModelType = typeof(SystemDialogViewModel);
                                        this.FirmwareUpdateButtonCallback = this.OnFirmwareUpdateButtonClickCallback;
                                        break;
                                    // Unlisted models, including the USB-update ones, leave all
                                    // firmware-update properties unchanged.
                                    default:
                                        break;
                                }
                            }
                        }));
            }
        }

        /// <summary>
        /// ファームウェアアップデートのボタンクリックのコールバック(FirmwareUpdateWindow)
        /// </summary>
        /// <param name="result">DialogResult</param>
        /// <param name="callbackParam">StandardDialogCallbackParam</param>
        /// <param name="o">ボタン押下ダイアログのボタン結果</param>
        private void OnFirmwareUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Only a true dialog result starts an update. It checks the main status again at click
            // time, running the main downloader when a newer main version is flagged and the sub
            // downloader otherwise.
            if (result == true)
            {
                Logger.Current.MonitorStatus("softwareUpGrade", "execute", Logger.Current.SelectedDeviceInfo);
                if (SelectedMonitorDevice?.UpdateAvailableStatus[MccsConfig.SOFTWARE_VERSION.ToString()]
                    == PCWidget.Communication.UpdateAvailableStatus.NEWER_AVAILABLE)
                {
                    FwUpdaterDownloader.MonitorMain.RunUpdate();
                }
                else
                {
                    FwUpdaterDownloader.MonitorSub.RunUpdate();
                }
            }

            // アップデートダイアログ完了後はSoftwareUpdateのタイプをDataTemplateに渡す
            this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            // Whatever the dialog result, the dialog type is reset and the callback cleared, so a
            // later button press has no callback until FirmwareUpdateButtonCommand assigns one
            // again.
            this.FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// ファームウェアアップデートのボタンクリックのコールバック(USBパス)
        /// </summary>
        /// <param name="result">DialogResult</param>
        /// <param name="callbackParam">StandardDialogCallbackParam</param>
        /// <param name="o">ボタン押下ダイアログのボタン結果</param>
        private void OnFirmwareUsbUpdateButtonClickCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Clears the callback first. When the wizard moves to another page, the callback is
            // set again after the new dialog type, so the final assignment always goes from null
            // to the delegate, never from the delegate to itself.
            this.FirmwareUpdateButtonCallback = null;
            // A Type in o means the wizard is asking to show another page. The dialog type
            // switches to it, the same callback stays armed for that page, and nothing is sent to
            // the monitor.
            if (o is Type type)
            {
                this.FirmwareUpdateDialogType = type;
                this.FirmwareUpdateButtonCallback = this.OnFirmwareUsbUpdateButtonClickCallback;
                return;
            }

            // Only the Update parameter sends USB_SOFTWARE_UPDATE with EXCUTE through
            // SetFeatureForce. Any other parameter leaves the callback null and sends nothing.
            if (callbackParam == DialogCallbackParam.Update)
            {
                Logger.Current.MonitorStatus("softwareUpGrade", "execute", Logger.Current.SelectedDeviceInfo);
                this.SetFeatureForce(MccsConfig.USB_SOFTWARE_UPDATE.ToString(), USB_SOFTWARE_UPDATE.EXCUTE);
            }
        }


        public void ShowUpdateCompleteDialog()
        {
            // Switches the update dialog to the completed view and arms OnFirmwareUpdatedCallback,
            // which returns the dialog to SoftwareUpdate on the next button result.
            this.FirmwareUpdateDialogType = typeof(SoftwareUpdateCompleted);
            this.FirmwareUpdateButtonCallback = this.OnFirmwareUpdatedCallback;
        }

        private void OnFirmwareUpdatedCallback(bool? result, DialogCallbackParam callbackParam, object o)
        {
            // Ignores the result and parameters. It resets the dialog to SoftwareUpdate and clears
            // the callback, the same end state as the other firmware callbacks.
            this.FirmwareUpdateDialogType = typeof(SoftwareUpdate);
            this.FirmwareUpdateButtonCallback = null;
        }

        /// <summary>
        /// ファームウェアアップデートの画面タイププロパティ
        /// </summary>
        public Type FirmwareUpdateWindowType
        {
            // Goes through SetProperty, unlike the monitor-backed settings. Changing the update UI
            // types never sends anything to the device.
            set { this.SetProperty(ref this.firmwareUpdateWindowType, value); }

            get
            {
                return this.firmwareUpdateWindowType;
            }
        }

        /// <summary>
        /// ファームウェアアップデートのダイアログタイププロパティ
        /// </summary>
        public Type FirmwareUpdateDialogType
        {
            // The firmware callbacks change this property as the flow moves on. It starts as
            // SoftwareUpdate, becomes a wizard page or SoftwareUpdateCompleted, and is reset back.
            set { this.SetProperty(ref this.firmwareUpdateDialogType, value); }

            get
            {
                return this.firmwareUpdateDialogType;
            }
        }

        /// <summary>
        /// ファームウェアアップデートのビューモデルタイププロパティ
        /// </summary>
        public Type FirmwareUpdateViewModelType
        {
            // Starts as null and is set only by FirmwareUpdateButtonCommand, for the models it
            // handles.
            set { this.SetProperty(ref this.firmwareUpdateViewModelType, value); }

            get
            {
                return this.firmwareUpdateViewModelType;
            }
        }

        /// <summary>
        /// ファームウェアアップデートのビューモデルに渡すボタンコールバック
        /// </summary>
        public Action<bool?, DialogCallbackParam, object> FirmwareUpdateButtonCallback
        {
            // Null whenever no firmware step is pending. The callbacks assign and clear it through
            // this property, not the field.
            set { this.SetProperty(ref this.firmwareUpdateButtonCallback, value); }

            get
            {
                return this.firmwareUpdateButtonCallback;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel">メインウインドウのビューモデル</param>
        /// <param name="monitorCommunication">モニタデバイスの通信クラスInstance</param>
        /// <param name="pictureViewModel">モニタ画質設定画面のビューモデル</param>
        public MonitorSettingsViewModel(MainViewModel viewModel, MonitorDeviceCommunication monitorCommunication, MonitorViewModelBase pictureViewModel)
            : base(viewModel, monitorCommunication)
        {
            // Registers this instance with both the main and sub firmware downloaders before the
            // picture view model is stored.
            FwUpdaterDownloader.MonitorMain.MonitorViewModel = this;
            FwUpdaterDownloader.MonitorSub.MonitorViewModel = this;
            this.pictureViewModel = pictureViewModel;
        }

        /// <summary>
        /// 要注意エレメントの表示
        /// </summary>
        public void UpdateAvailableView()
        {
            // With no selected device, IsVisibleUpdate keeps its last value instead of being
            // reset.
            if (SelectedMonitorDevice != null)
            {
                // The notice is shown when either SOFTWARE_VERSION or MT9052_VERSION reports a
                // newer version. For example, main up to date and MT9052 newer still gives true.
                if (SelectedMonitorDevice.UpdateAvailableStatus[MccsConfig.SOFTWARE_VERSION.ToString()]
                        == PCWidget.Communication.UpdateAvailableStatus.NEWER_AVAILABLE
                    || SelectedMonitorDevice.UpdateAvailableStatus[MccsConfig.MT9052_VERSION.ToString()]
                        == PCWidget.Communication.UpdateAvailableStatus.NEWER_AVAILABLE)
                {
                    this.IsVisibleUpdate = true;
                }
                else
                {
                    this.IsVisibleUpdate = false;
                }
            }
        }

        /// <summary>
        /// 入力信号を再取得
        /// </summary>
        public void UpdateInputSource()
        {
            // Re-reads INPUT_SOURCES from the cached device parameters through
            // ChangePropertyValue, which also refreshes the device's status contents. Nothing
            // happens when no device is selected.
            if (this.SelectedMonitorDevice != null)
            {
                this.ChangePropertyValue(MccsConfig.INPUT_SOURCES.ToString());
            }
        }

        /// <summary>
        /// プロパティの変更通知を全て行う
        /// </summary>
        public override void RaisePropertyChangedAll()
        {
            // Does nothing without a selected device, so the bound values stay as they last were.
            if (SelectedMonitorDevice != null)
            {
                // 言語のリストは個別に取得し、モニタが対応して無いものを除く
                this.RaisePropertyChanged(nameof(this.Languages));

                // 更新
                foreach (var vcp in MonitorDeviceConfig.GetSupportedVcpCodes(
                    SelectedMonitorDevice.Model, MccsCommandType.GET, OSDMenuCommandTree.GetMonitorSettingPageCommands()))
                {
                    // Visits only the settings-page codes the model supports for GET. A property
                    // whose code is missing from that list keeps its previous or default value.
                    this.ChangePropertyValue(vcp);
                }

                // These values are derived rather than loaded by code, so they are notified after
                // the loop has loaded mute and the other fields they depend on.
                this.RaisePropertyChanged(nameof(this.VolumeIsEnabled));
                this.RaisePropertyChanged(nameof(this.FwMainVersion));
                this.RaisePropertyChanged(nameof(this.FwSubVersion));
                this.UpdateAvailableView();
                this.RaisePropertyChanged(nameof(this.ExportImportHelpText));

                // デバイスの全情報を取得した後の通知のため、これを通知しない限りUIが更新されない
                this.RaisePropertyChanged(nameof(this.SelectedMonitorDevice));
            }
        }

        /// <summary>
        /// プロパティを変更する
        /// </summary>
        /// <param name="vcp">コード</param>
        protected override void ChangePropertyValue(string vcp)
        {
            // Without cached device parameters nothing is read and no notification is raised.
            if (this.SelectedMonitorDeviceParam == null)
            {
                return;
            }

            // Each case copies the low byte of the cached parameter straight into the backing
            // field, not through the setters. No write goes back to the monitor and the DdcCi and
            // EcoMode confirmations are not shown. The case labels must match the vcp strings
            // passed in, and an unmatched code is ignored by the default case.
            switch (vcp)
            {
                // Convert.ToBoolean treats any nonzero low byte as true, so 1 or 2 both mean
                // muted.
                case "AUDIO_MUTE":
                    this.mute = Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.Mute));
                    // Also raises VolumeIsEnabled, because the slider's enabled state depends on
                    // the mute byte just stored.
                    this.RaisePropertyChanged(nameof(this.VolumeIsEnabled));
                    break;
                case "VOLUME_SPEAKER":
                    this.volume = this.SelectedMonitorDeviceParam[vcp].LowByte;
                    this.RaisePropertyChanged(nameof(this.Volume));
                    break;
                case "VOLUME_HEADPHONE":
                    this.volumeHeadphone = this.SelectedMonitorDeviceParam[vcp].LowByte;
                    this.RaisePropertyChanged(nameof(this.VolumeHeadphone));
                    break;
                case "KVM_SWITCH1":
                    // Enum.ToObject does not check that the value is defined, so a byte that
                    // matches no KVM_SWITCH member is stored as its number. The same holds for the
                    // other enum cases.
                    this.kvmSwitch1 = (KVM_SWITCH)Enum.ToObject(
                        typeof(KVM_SWITCH), this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.KvmSwitch1));
                    break;
                case "KVM_SWITCH2":
                    this.kvmSwitch2 = (KVM_SWITCH)Enum.ToObject(
                        typeof(KVM_SWITCH), this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.KvmSwitch2));
                    break;
                case "USB_CHARGE":
                    this.usbCharge =
                        Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.UsbCharge));
                    break;
                case "DDC_CI":
                    this.ddcCi = Convert.ToBoolean(
                        this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.DdcCi));
                    break;
                case "POWER_SAVING":
                    this.ecoMode = Convert.ToBoolean(
                        this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.EcoMode));
                    break;
                case "TEXT_MAGNIFICATION":
                    this.textMagnification =
                        Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.TextMagnification));
                    break;
                case "SCREEN_READER":
                    this.talkback = Convert.ToBoolean(
                        this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.Talkback));
                    break;
                case "AUTO_SELECT":
                    this.autoSelect = Convert.ToBoolean(
                        this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.AutoSelect));
                    break;
                // Input changes also update the device's status contents after the property
                // notification. UpdateInputSource depends on this case for that refresh.
                case "INPUT_SOURCES":
                    this.inputSources = (INPUT_SOURCES)Enum.ToObject(
                        typeof(INPUT_SOURCES), this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.InputSources));
                    // Runs after the new input value is stored, so the refreshed status sees the
                    // current input source.
                    this.SelectedMonitorDevice.RefleshStatusContents();
                    break;
                case "DP_VERSION_NUMBER":
                    this.dpVersionNumber = (DP_VERSION_NUMBER)Enum.ToObject(
                        typeof(DP_VERSION_NUMBER),
                        this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.DpVersionNumber));
                    break;
                case "CONTROL_FOR_HDMI":
                    this.controlForHdmi =
                        Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.ControlForHdmi));
                    break;
                case "POWER_LED":
                    this.powerLed =
                        Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.PowerLed));
                    break;
                case "REAR_LIGHTING":
                    this.rearLighting = (REAR_LIGHTING)
                                        Enum.ToObject(
                                            typeof(REAR_LIGHTING),
                                            this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.RearLighting));
                    break;

                // The language value is stored even if the model's filtered Languages list does
                // not contain it.
                case "LANGUAGE":
                    this.language = (LANGUAGE)Enum.ToObject(
                        typeof(LANGUAGE), this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.Language));
                    break;
                case "OSD_TIMEOUT":
                    this.osdTimeout =
                        this.SelectedMonitorDeviceParam[vcp].LowByte;
                    this.RaisePropertyChanged(nameof(this.OsdTimeout));
                    break;
                case "TRANSPARENCY":
                    this.transparency =
                        this.SelectedMonitorDeviceParam[vcp].LowByte;
                    this.RaisePropertyChanged(nameof(this.Transparency));
                    break;
                case "AUTO_INPUT_SWITCH":
                    this.autoInputSwitch = Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.AutoInputSwitch));
                    break;
                case "SCREEN_SAVER":
                    this.screenSaver = Convert.ToBoolean(this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.ScreenSaver));
                    break;

                case "PIXEL_SHIFT":
                    this.pixelShift = (PIXEL_SHIFT)Enum.ToObject(
                        typeof(PIXEL_SHIFT), this.SelectedMonitorDeviceParam[vcp].LowByte);
                    this.RaisePropertyChanged(nameof(this.PixelShift));
                    break;
                
                // Codes not listed here, such as the firmware version or the refresh commands, are
                // left to other members or ignored.
                default: break;
            }
        }
    }
}
