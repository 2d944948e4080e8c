/*
 * Backs the picture-mode settings page for the selected monitor. Each bindable property mirrors
 * one monitor feature, named by a string such as "BRIGHTNESS". Writes go out through the setters,
 * which pass that name, the backing field and the new value to SetMonitorProperty, sometimes with
 * a callback that reads related features back. Replies come in through ChangePropertyValue, which
 * copies the feature's low byte from SelectedMonitorDeviceParam straight into the field, so a
 * refresh does not cause a write. The longer sequences lock the UI with TaskUiDisableAsync and
 * TaskUiEnableAsync under a shared key, and return to the UI thread through the dispatcher.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Each feature is a backing field plus a property. The field changes only in two places:
    /// through SetMonitorProperty in the setter, or through the matching case in
    /// ChangePropertyValue. For every feature, those two places and its name string must agree.
    /// Every field starts at a fixed default until the first reply from a monitor overwrites it.
    /// </summary>
    public class PictureModeSettingsViewModel : MonitorViewModelBase
    {
        /// <summary>
        /// Both arguments go straight to MonitorViewModelBase, and this class keeps no copies of
        /// its own. The mainViewModel and monitorDeviceCommunication members used throughout are
        /// inherited from the base.
        /// </summary>
        public PictureModeSettingsViewModel(MainViewModel viewModel, MonitorDeviceCommunication monitorCommunication)
            : base(viewModel, monitorCommunication)
        {
        }

        #region Tab:PictureMode
        /// <summary>
        /// Filled from the monitor by Convert.ToBoolean on the reply's low byte, so any nonzero
        /// byte reads as true and only zero reads as false.
        /// </summary>
        private bool autoPictureMode;
        public bool AutoPictureMode
        {
            get => autoPictureMode;
            set
            {
                // The feature name passed here must match the case label in ChangePropertyValue,
                // because that is where replies under the same name are written back into this
                // field.
                SetMonitorProperty("AUTO_PICTURE_MODE",
                                   ref autoPictureMode,
                                   value);
            }
        }

        /// <summary>
        /// Stays UNSELECTED until a PRESET_MODES reply arrives.
        /// RaisePropertyChangedPictureAdjustmentIsEnabled does not list UNSELECTED, so it falls
        /// into the branch that disables picture adjustment.
        /// </summary>
        private PRESET_MODES presetModeValue = PRESET_MODES.UNSELECTED;
        public PRESET_MODES PresetModeValue
        {
            get => presetModeValue;
            set
            {
                // A preset is sent only when its IsHdr flag matches the monitor's current HDR
                // state, so an SDR preset is refused while the monitor is in HDR, and the reverse.
                // With no monitor selected, the left side is a null bool?, which does not equal
                // either true or false, so the else branch runs.
                if (SelectedMonitorDevice?.IsHDR == value.IsHdr())
                {
                    // On Success, the adjustment values and gaming-assist settings are read back
                    // through GetPictureAdjustment. Writes that carry an InternalCallbackArgs with
                    // IsImporting true skip this read. A missing ExParam, or one of another type,
                    // counts as not importing through the ?? false, so the read runs.
                    SetMonitorProperty("PRESET_MODES", ref presetModeValue, value, (r, c) =>
                    {
                        if (r == MccsCommandResult.Success)
                        {
                            if (!((c.ExParam as InternalCallbackArgs)?.IsImporting ?? false))
                            {
                                GetPictureAdjustment(SelectedMonitorDevice);
                            }
                        }
                    });
                }
                else
                {
                    // HDRが絡む操作はモニタに送らない
                    if (MonitorProfileCollection.Current.IsImpoting)
                    {
                        // A refused preset leaves presetModeValue unchanged and raises no change
                        // notification. ImportResetEvent is set only while
                        // MonitorProfileCollection.Current reports an import in progress;
                        // otherwise the value is simply dropped.
                        ImportResetEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// A second name for PresetModeValue. Reads and writes pass straight through, HDR check
        /// included, and the PRESET_MODES case in ChangePropertyValue raises both names together so
        /// bindings on either stay in step.
        /// </summary>
        public PRESET_MODES PresetModeValue2
        {
            get => PresetModeValue;
            set
            {
                PresetModeValue = value;
            }
        }
        /// <summary>
        /// Starts true, as adaptiveSyncVrr does, until the monitor's reply replaces it.
        /// </summary>
        private bool frameRateCounter = true;
        public bool FrameRateCounter
        {
            get => frameRateCounter;
            set
            {
                SetMonitorProperty("FRAME_RATE_COUNTER",
                                   ref frameRateCounter,
                                   value);
            }
        }
        /// <summary>
        /// Apart from its own toggle, ADAPTIVE_SYNC_VRR is the first value GamingAssistResetCommand
        /// reads when deciding how to run the reset.
        /// </summary>
        private bool adaptiveSyncVrr = true;
        public bool AdaptiveSyncVrr
        {
            get => adaptiveSyncVrr;
            set
            {
                SetMonitorProperty("ADAPTIVE_SYNC_VRR",
                                   ref adaptiveSyncVrr,
                                   value);
            }
        }

        /// <summary>
        /// Starts false, unlike the two toggles above. Like them, any nonzero reply byte reads as
        /// true.
        /// </summary>
        private bool lowLatency = false;
        public bool LowLatency
        {
            get => lowLatency;
            set
            {
                SetMonitorProperty("LOW_LATENCY",
                                   ref lowLatency,
                                   value);
            }
        }

        /// <summary>
        /// Like every enum-backed field here, this is filled by Enum.ToObject on the reply's low
        /// byte. Enum.ToObject accepts a byte that matches no named member without throwing, so the
        /// field can hold a value that none of the members cover.
        /// </summary>
        private RESPONSE_TIME responseTime = RESPONSE_TIME.FAST;
        public RESPONSE_TIME ResponseTime
        {
            get => responseTime;
            set
            {
                SetMonitorProperty("RESPONSE_TIME",
                                   ref responseTime,
                                   value);
            }
        }

        /// <summary>
        /// Written under TWENTYFOUR_POINT_FIVE_INCH_MODE. GamingAssistResetCommand also reads this
        /// feature, after ADAPTIVE_SYNC_VRR, to decide whether the reset is followed by a full
        /// read-back.
        /// </summary>
        private TWENTYFOUR_POINT_FIVE_INCH_MODE twentyfourPointFiveInchMode;
        public TWENTYFOUR_POINT_FIVE_INCH_MODE TwentyFourPointFiveInchMode
        {
            get => twentyfourPointFiveInchMode;
            set
            {
                SetMonitorProperty("TWENTYFOUR_POINT_FIVE_INCH_MODE",
                                   ref twentyfourPointFiveInchMode,
                                   value);
            }
        }

        /// <summary>
        /// Always holds the monitor's raw byte. The percentage scaling exists only in the
        /// BlackEqualizer getter and setter, and the BLACK_EQUALIZER case in ChangePropertyValue
        /// stores replies here unscaled.
        /// </summary>
        private BLACK_EQUALIZER blackEqualizer = BLACK_EQUALIZER.TWO;
        public BLACK_EQUALIZER BlackEqualizer
        {
            get
            {
                var equalizer = blackEqualizer;
                // On models that present this setting as a percentage, the raw value is multiplied
                // by ten for display, so a stored byte of 2 reads as 20. The result passes through
                // a byte cast, so the round trip holds only for raw values from 0 to 25.
                if (MonitorDeviceConfig.IsBlackEqulizerPercentageValue(SelectedMonitorDevice))
                {
                    equalizer = (BLACK_EQUALIZER)(byte)(Convert.ToInt32(equalizer) * 10);
                }
                return equalizer;
            }
            set
            {
                var myValue = value;
                if (MonitorDeviceConfig.IsBlackEqulizerPercentageValue(SelectedMonitorDevice))
                {
                    // The reverse step divides by ten with integer division before sending. So 20
                    // goes out as 2, and 25 also goes out as 2: values between steps are
                    // truncated, not rounded.
                    myValue = (BLACK_EQUALIZER)(byte)(Convert.ToInt32(myValue) / 10);
                }
                SetMonitorProperty("BLACK_EQUALIZER",
                                   ref blackEqualizer,
                                   myValue);
            }
        }
        /// <summary>
        /// The scaled value as a uint. The setter first casts to byte, keeping the low eight bits
        /// (300 becomes 44), then hands off to BlackEqualizer, which divides by ten on percentage
        /// models.
        /// </summary>
        public uint BlackEqualizer2
        {
            get
            {
                return (byte)BlackEqualizer;
            }
            set
            {
                BlackEqualizer = (BLACK_EQUALIZER)(byte)value;
            }
        }

        private MOTION_BLUR_REDUCTION_EFFECT motionBlurReductionEffect;
        public MOTION_BLUR_REDUCTION_EFFECT MotionBlurReductionEffect
        {
            get => motionBlurReductionEffect;
            set
            {
                // After a write that succeeded or left the value unchanged, LOCAL_DIMMING is read
                // back on models that support it, and a successful reply is pushed into the view.
                // The LocalDimming setter does the same in the other direction, so writing either
                // side refreshes the other from the monitor.
                SetMonitorProperty("MOTION_BLUR_REDUCTION_EFFECT",
                                   ref motionBlurReductionEffect,
                                   value, (r1, c1) =>
                                   {
                                       if (r1 == MccsCommandResult.Success || r1 == MccsCommandResult.NotChangeValue)
                                       {
                                           if (MonitorDeviceConfig.IsSupportedVcpCode("LOCAL_DIMMING", c1.TargetDevice.Model))
                                           {
                                               // The read goes to c1.TargetDevice, the monitor the
                                               // write was sent to, not to whichever monitor is
                                               // selected when the callback runs.
                                               monitorDeviceCommunication.GetFeature("LOCAL_DIMMING",
                                                                                     c1.TargetDevice,
                                                                                     (r2, c2) =>
                                                                                     {
                                                                                         if (r2 == MccsCommandResult.Success)
                                                                                         {
                                                                                             // ChangePropertyValue raises change notifications
                                                                                             // for bound controls, so it runs on the UI thread.
                                                                                             // Invoke waits for it to finish before the callback
                                                                                             // returns.
                                                                                             Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                                             {
                                                                                                 ChangePropertyValue(c2.VcpCodeEnumString);
                                                                                             }));
                                                                                         }
                                                                                   });
                                           }
                                       }
                                   });
            }
        }
        private MOTION_BLUR_REDUCTION_LATENCY motionBlurReductionLatency;
        public MOTION_BLUR_REDUCTION_LATENCY MotionBlurReductionLatency
        {
            get => motionBlurReductionLatency;
            set
            {
                // Same follow-up as MotionBlurReductionEffect: a successful or unchanged write is
                // followed by a LOCAL_DIMMING read on supporting models, and only a successful
                // read reaches the view.
                SetMonitorProperty("MOTION_BLUR_REDUCTION_LATENCY",
                                   ref motionBlurReductionLatency,
                                   value, (r1, c1) =>
                                   {
                                       if (r1 == MccsCommandResult.Success || r1 == MccsCommandResult.NotChangeValue)
                                       {
                                           if (MonitorDeviceConfig.IsSupportedVcpCode("LOCAL_DIMMING", c1.TargetDevice.Model))
                                           {
                                               monitorDeviceCommunication.GetFeature("LOCAL_DIMMING",
                                                                                     c1.TargetDevice,
                                                                                     (r2, c2) =>
                                                                                     {
                                                                                         if (r2 == MccsCommandResult.Success)
                                                                                         {
                                                                                             Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                                             {
                                                                                                 ChangePropertyValue(c2.VcpCodeEnumString);
                                                                                             }));
                                                                                         }
                                                                                   });
                                           }
                                       }
                                   });
            }
        }

        private MOTION_BLUR_REDUCTION_TOGGLE motionBlurReductionToggle;
        public MOTION_BLUR_REDUCTION_TOGGLE MotionBlurReductionToggle
        {
            get => motionBlurReductionToggle;
            set
            {
                // Written with no follow-up read, unlike the effect and latency settings above.
                SetMonitorProperty("MOTION_BLUR_REDUCTION_TOGGLE",
                                   ref motionBlurReductionToggle,
                                   value);
            }
        }

        /// <summary>
        /// CrossHairSwitch is derived from this value, so the CROSS_HAIR case in
        /// ChangePropertyValue raises both names whenever a reply lands.
        /// </summary>
        private CROSS_HAIR crossHairValue = CROSS_HAIR.CURSOR1;
        public CROSS_HAIR CrossHairValue
        {
            get => crossHairValue;
            set
            {
                SetMonitorProperty("CROSS_HAIR",
                                   ref crossHairValue,
                                   value);
            }
        }
        /// <summary>
        /// Derived from CrossHairValue: on whenever the value is nonzero, and raised with it. Writes
        /// are ignored, so the views bind it one-way. The real change goes through CrossHairValue.
        /// </summary>
        public bool CrossHairSwitch
        {
            get => (byte)CrossHairValue != 0;
            set { }
        }

        /// <summary>
        /// Defaults to TEN_MINUTES until read. TimerSwitch derives from it the way CrossHairSwitch
        /// derives from the cross-hair value.
        /// </summary>
        private TIMER timerValue = TIMER.TEN_MINUTES;
        public TIMER TimerValue
        {
            get => timerValue;
            set
            {
                SetMonitorProperty("TIMER",
                                   ref timerValue,
                                   value);
            }
        }
        /// <summary>
        /// True whenever the timer's byte is nonzero. The empty setter swallows assignments, so the
        /// timer changes only through TimerValue, and its notification comes from the TIMER case in
        /// ChangePropertyValue.
        /// </summary>
        public bool TimerSwitch
        {
            get => (byte)TimerValue != 0;
            set { }
        }

        /// <summary>
        /// OverClock, Inch24_5Resolution and AntiVRRFlicker all follow the plain pattern: written
        /// through SetMonitorProperty with no callback, and read back by their own cases in
        /// ChangePropertyValue.
        /// </summary>
        private OVER_CLOCK overClock;
        public OVER_CLOCK OverClock
        {
            get => overClock;
            set
            {
                SetMonitorProperty("OVER_CLOCK",
                                   ref overClock,
                                   value);
            }
        }

        private INCH24_5_RESOLUTION inch24_5Resolution;
        public INCH24_5_RESOLUTION Inch24_5Resolution
        {
            get => inch24_5Resolution;
            set
            {
                SetMonitorProperty("INCH24_5_RESOLUTION",
                                   ref inch24_5Resolution,
                                   value);
            }
        }

        private ANTI_VRR_FLICKER antiVRRFlicker;
        public ANTI_VRR_FLICKER AntiVRRFlicker
        {
            get => antiVRRFlicker;
            set
            {
                SetMonitorProperty("ANTI_VRR_FLICKER",
                                   ref antiVRRFlicker,
                                   value);
            }
        }

        private RelayCommand gamingAssistResetCommand;
        public RelayCommand GamingAssistResetCommand
        {
            get
            {
                // Built on first access and reused afterwards. After a confirmation that defaults
                // to No, it reads ADAPTIVE_SYNC_VRR, then TWENTYFOUR_POINT_FIVE_INCH_MODE. Only
                // when both replies pass IsGamingAssistDefaultValue does the reset run with the UI
                // locked and a read-back. If either check fails, the reset is sent with no
                // callback, so nothing is re-read and the UI is not locked.
                gamingAssistResetCommand ??= new RelayCommand(o =>
                {
                    //Gaming AssitをRESETしますか
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_M_GAMING_ASSIST_RESET_MSG,
                                                                           nameof(StringResources.STR_M_GAMING_ASSIST_RESET_MSG)),
                                      MessageBoxButton.YesNo,
                                      MessageBoxImage.None,
                                      MessageBoxResult.No);
                    // The result is read as soon as ShowMessageDialog returns, so the flow depends
                    // on the dialog having set StandardDialogResult by then. A null result counts
                    // as No through GetValueOrDefault.
                    if (StandardDialogResult.GetValueOrDefault())
                    {
                        monitorDeviceCommunication.GetFeature("ADAPTIVE_SYNC_VRR",
                                                              SelectedMonitorDevice,
                                                              (r, c) =>
                                                              {
                                                                  // The read's result code r is not examined.
                                                                  // IsGamingAssistDefaultValue, given the callback
                                                                  // arguments, alone decides which branch runs.
                                                                  if (MonitorDeviceConfig.IsGamingAssistDefaultValue(c))
                                                                  {
                                                                      monitorDeviceCommunication.GetFeature("TWENTYFOUR_POINT_FIVE_INCH_MODE",
                                                                                                            SelectedMonitorDevice,
                                                                                                            (f, g) =>
                                                                                                            {
                                                                                                                if (MonitorDeviceConfig.IsGamingAssistDefaultValue(g))
                                                                                                                {

                                                                                                                    // The lock is keyed by the command's name. The only
                                                                                                                    // matching TaskUiEnableAsync is inside the
                                                                                                                    // GetGamingAssist callback below, so the UI stays
                                                                                                                    // locked through the reset, the delay and the
                                                                                                                    // read-back.
                                                                                                                    mainViewModel.TaskUiDisableAsync(nameof(GamingAssistResetCommand));
                                                                                                                    SetFeatureForce("GAMING_ASSIST_RESET",
                                                                                                                                    GAMING_ASSIST_RESET.EXCUTE,
                                                                                                                                    async (r, c) =>
                                                                                                                                    {
                                                                                                                                        // The read-back starts one second after the reset's
                                                                                                                                        // callback fires, whatever result code the reset
                                                                                                                                        // returned.
                                                                                                                                        await Task.Delay(1000);
                                                                                                                                        monitorDeviceCommunication.GetGamingAssist(c.TargetDevice,
                                                                                                                                                                                   (r, c) =>
                                                                                                                                                                                   {
                                                                                                                                                                                       // The null-conditional chain skips the refresh when
                                                                                                                                                                                       // there is no application or dispatcher. The unlock
                                                                                                                                                                                       // on the next line runs either way, after Invoke has
                                                                                                                                                                                       // completed any refresh.
                                                                                                                                                                                       Application.Current?.Dispatcher?.Invoke(new Action(RaisePropertyChangedAll));
                                                                                                                                                                                       mainViewModel.TaskUiEnableAsync(nameof(GamingAssistResetCommand));
                                                                                                                                                                                   });
                                                                                                                                    },
                                                                                                                                    nameof(GamingAssistResetCommand));
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    // Without a callback, this path reads nothing back,
                                                                                                                    // so the page keeps its pre-reset values until
                                                                                                                    // something else refreshes it.
                                                                                                                    SetFeatureForce("GAMING_ASSIST_RESET",
                                                                                                                                                  GAMING_ASSIST_RESET.EXCUTE,
                                                                                                                                                  null,
                                                                                                                                                  nameof(GamingAssistResetCommand));
                                                                                                                }
                                                                                                            });
                                                                  }
                                                                  else
                                                                  {
                                                                      SetFeatureForce("GAMING_ASSIST_RESET",
                                                                                      GAMING_ASSIST_RESET.EXCUTE,
                                                                                      null,
                                                                                      nameof(GamingAssistResetCommand));
                                                                  }
                                                              });
                    }
                });
                return gamingAssistResetCommand;
            }
        }
        #endregion

        #region Tab:PictureMode>PictureAdjustment
        /// <summary>
        /// Starts true and changes only in RaisePropertyChangedPictureAdjustmentIsEnabled, which
        /// runs each time a PRESET_MODES reply is applied. The public property has no setter.
        /// </summary>
        private bool pictureAdjustmentIsEnabled = true;
        public bool PictureAdjustmentIsEnabled => pictureAdjustmentIsEnabled;

        private BRIGHTNESS_STABILIZER brightnessStabilizer;
        public BRIGHTNESS_STABILIZER BrightnessStabilizer
        {
            get => brightnessStabilizer;
            set
            {
                SetMonitorProperty("BRIGHTNESS_STABILIZER",
                                   ref brightnessStabilizer,
                                   value);
            }
        }

        /// <summary>
        /// Brightness and the numeric settings below start at 50 until read. A reply stores the
        /// feature's LowByte unchanged, with no scaling.
        /// </summary>
        private uint brightness = 50;
        public uint Brightness
        {
            get => brightness;
            set
            {
                SetMonitorProperty("BRIGHTNESS",
                                   ref brightness,
                                   value);
            }
        }

        private uint contrast = 50;
        public uint Contrast
        {
            get => contrast;
            set
            {
                SetMonitorProperty("CONTRAST",
                                   ref contrast,
                                   value);
            }
        }

        private uint sharpness = 50;
        public uint Sharpness
        {
            get => sharpness;
            set
            {
                SetMonitorProperty("SHARPNESS",
                                   ref sharpness,
                                   value);
            }
        }

        private uint hue = 50;
        public uint Hue
        {
            get => hue;
            set
            {
                SetMonitorProperty("HUE",
                                   ref hue,
                                   value);
            }
        }

        private uint saturation = 50;
        public uint Saturation
        {
            get => saturation;
            set
            {
                SetMonitorProperty("SATURATION",
                                   ref saturation,
                                   value);
            }
        }
        /// <summary>
        /// The six per-colour saturation values share one pattern: they default to 50, are written
        /// by name, and are refreshed by their own cases in ChangePropertyValue.
        /// </summary>
        private uint saturationRed = 50;
        public uint SaturationRed
        {
            get => saturationRed;
            set
            {
                SetMonitorProperty("SATURATION_RED",
                                   ref saturationRed,
                                   value);
            }
        }
        private uint saturationGreen = 50;
        public uint SaturationGreen
        {
            get => saturationGreen;
            set
            {
                SetMonitorProperty("SATURATION_GREEN",
                                   ref saturationGreen,
                                   value);
            }
        }
        private uint saturationBlue = 50;
        public uint SaturationBlue
        {
            get => saturationBlue;
            set
            {
                SetMonitorProperty("SATURATION_BLUE",
                                   ref saturationBlue,
                                   value);
            }
        }
        private uint saturationCyan = 50;
        public uint SaturationCyan
        {
            get => saturationCyan;
            set
            {
                SetMonitorProperty("SATURATION_CYAN",
                                   ref saturationCyan,
                                   value);
            }
        }
        private uint saturationMagenta = 50;
        public uint SaturationMagenta
        {
            get => saturationMagenta;
            set
            {
                SetMonitorProperty("SATURATION_MAGENTA",
                                   ref saturationMagenta,
                                   value);
            }
        }
        private uint saturationYellow = 50;
        public uint SaturationYellow
        {
            get => saturationYellow;
            set
            {
                SetMonitorProperty("SATURATION_YELLOW",
                                   ref saturationYellow,
                                   value);
            }
        }
        /// <summary>
        /// Gamma2 below is an alias. The GAMMA case in ChangePropertyValue raises both names.
        /// </summary>
        private GAMMA gamma = GAMMA.TWO_POINT_TWO;
        public GAMMA Gamma
        {
            get => gamma;
            set
            {
                SetMonitorProperty("GAMMA",
                                   ref gamma,
                                   value);
            }
        }
        public GAMMA Gamma2
        {
            get => Gamma;
            set
            {
                Gamma = value;
            }
        }
        private ASPECT_RATIO aspectRatio = ASPECT_RATIO.AUTO_RESIZE;
        public ASPECT_RATIO AspectRatio
        {
            get => aspectRatio;
            set
            {
                // Unlike the other setters, this one stores and announces the chosen value locally
                // first through SetProperty. It then converts the value per model with
                // ConvertAspectRatioValue and sends it with SetFeature. The result of SetProperty
                // is ignored, so the feature is sent even when the value did not change.
                SetProperty(ref aspectRatio, value);
                value =
                    MonitorDeviceConfig.ConvertAspectRatioValue(SelectedMonitorDevice, value);
                // The field keeps the value as chosen, while the monitor receives the converted
                // one. Replies take the opposite route: the ASPECT_RATIO case passes the raw byte
                // through the same conversion before storing it.
                SetFeature("ASPECT_RATIO",
                           value);
            }
        }
        private LOCAL_DIMMING localDimming = LOCAL_DIMMING.LOW;
        public LOCAL_DIMMING LocalDimming
        {
            get => localDimming;
            set
            {
                // After a successful or unchanged write, MOTION_BLUR_REDUCTION_EFFECT is read on
                // supporting models. If that read succeeds, its value is applied, and
                // MOTION_BLUR_REDUCTION_LATENCY is read next when supported. Each read starts from
                // the previous read's callback, so they run one after another.
                SetMonitorProperty("LOCAL_DIMMING",
                                   ref localDimming,
                                   value, (r1, c1) =>
                                   {
                                       if (r1 == MccsCommandResult.Success || r1== MccsCommandResult.NotChangeValue)
                                       {
                                           if (MonitorDeviceConfig.IsSupportedVcpCode("MOTION_BLUR_REDUCTION_EFFECT", c1.TargetDevice.Model))
                                           {
                                               // Read from c1.TargetDevice, the monitor the write
                                               // went to, not the monitor selected when the
                                               // callback runs.
                                               monitorDeviceCommunication.GetFeature("MOTION_BLUR_REDUCTION_EFFECT",
                                                                                     c1.TargetDevice,
                                                                                     (r2, c2) =>
                                                                                     {
                                                                                         if (r2 == MccsCommandResult.Success)
                                                                                         {
                                                                                             Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                                             {
                                                                                                 ChangePropertyValue(c2.VcpCodeEnumString);
                                                                                             }));

                                                                                             // The latency read starts only after the effect
                                                                                             // reply was applied, and only on models that support
                                                                                             // it.
                                                                                             if (MonitorDeviceConfig.IsSupportedVcpCode("MOTION_BLUR_REDUCTION_LATENCY", c2.TargetDevice.Model))
                                                                                             {
                                                                                                 monitorDeviceCommunication.GetFeature("MOTION_BLUR_REDUCTION_LATENCY",
                                                                                                                                       c2.TargetDevice,
                                                                                                                                       (r3, c3) =>
                                                                                                                                       {
                                                                                                                                           // The latency reply is applied without a check of
                                                                                                                                           // r3, so ChangePropertyValue runs for any result and
                                                                                                                                           // shows whatever the cached parameter holds at that
                                                                                                                                           // point.
                                                                                                                                           Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                                                                                           {
                                                                                                                                               ChangePropertyValue(c3.VcpCodeEnumString);
                                                                                                                                           }));
                                                                                                                                       });
                                                                                             }
                                                                                         }
                                                                                   });
                                           }
                                       }
                                   });
            }
        }
        private bool dynamicContrast = false;
        public bool DynamicContrast
        {
            get => dynamicContrast;
            set
            {
                SetMonitorProperty("DYNAMIC_CONTRAST",
                                   ref dynamicContrast,
                                   value);
            }
        }
        private COLOR_TEMPERATURE colorTemperatureValue = COLOR_TEMPERATURE.NEUTRAL;
        public COLOR_TEMPERATURE ColorTemperatureValue
        {
            get => colorTemperatureValue;
            set
            {
                SetMonitorProperty("COLOR_TEMPERATURE",
                                   ref colorTemperatureValue,
                                   value, (r, c) =>
                                   {
                                       // A CommunicationError result still leads on to the gain read. The
                                       // monitor may have changed state even when it reported a
                                       // failure.
                                       if (r == MccsCommandResult.Success || r == MccsCommandResult.CommunicationError)
                                       {

                                           // Writes marked as importing skip the gain read, as
                                           // with PRESET_MODES. The CUSTOM check uses the backing
                                           // field as it stands when the callback runs, not the
                                           // value passed to the setter.
                                           var mcc = c.ExParam as InternalCallbackArgs;
                                           if (!(mcc?.IsImporting ?? false))
                                           {
                                               if (colorTemperatureValue == COLOR_TEMPERATURE.CUSTOM)
                                               {
                                                   mainViewModel.TaskUiDisableAsync(nameof(ColorTemperatureValue));
                                                   // One call reads the R, G and B gains. Its result is
                                                   // not checked, so all three channels are refreshed
                                                   // from the cache and the lock is released whatever
                                                   // the outcome.
                                                   monitorDeviceCommunication.GetColorTemperatures(SelectedMonitorDevice,
                                                                                   (r, c) =>
                                                                                   {
                                                                                       Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                                       {
                                                                                           // These three names are the ChangePropertyValue
                                                                                           // cases for the gains, so each applies its cached
                                                                                           // reply to the matching field.
                                                                                           ChangePropertyValue("COLOR_TEMPERATURE_R");
                                                                                           ChangePropertyValue("COLOR_TEMPERATURE_G");
                                                                                           ChangePropertyValue("COLOR_TEMPERATURE_B");
                                                                                       }));
                                                                                       mainViewModel.TaskUiEnableAsync(nameof(ColorTemperatureValue));
                                                                                   });
                                               }
                                           }
                                       }
                                   });
            }
        }
        /// <summary>
        /// The three gain fields start at 50. They are filled by the COLOR_TEMPERATURE_R, _G and _B
        /// cases, which the CUSTOM branch in ColorTemperatureValue's callback triggers.
        /// </summary>
        private uint colorTemperatureR = 50;
        public uint ColorTemperatureR
        {
            get => colorTemperatureR;
            set
            {
                SetMonitorProperty("COLOR_TEMPERATURE_R",
                                   ref colorTemperatureR,
                                   value);
            }
        }
        private uint colorTemperatureG = 50;
        public uint ColorTemperatureG
        {
            get => colorTemperatureG;
            set
            {
                SetMonitorProperty("COLOR_TEMPERATURE_G",
                                   ref colorTemperatureG,
                                   value);
            }
        }
        private uint colorTemperatureB = 50;
        public uint ColorTemperatureB
        {
            get => colorTemperatureB;
            set
            {
                SetMonitorProperty("COLOR_TEMPERATURE_B",
                                   ref colorTemperatureB,
                                   value);
            }
        }

        private RelayCommand pictureAdjustmentResetCommand;
        public RelayCommand PictureAdjustmentResetCommand
        {
            get
            {
                // Built once, on first access. After confirmation, the reset is sent. Only a
                // Success reply locks the UI, waits one second and reads PRESET_MODES. Any other
                // reset result ends there, and the UI is never locked.
                pictureAdjustmentResetCommand ??= new RelayCommand(o =>
                {
                    //Picture AdjustmentをRESETしますか
                    ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_M_PICTURE_ADJUSTMENT_RESET2_MSG,
                                                                           nameof(StringResources.STR_M_PICTURE_ADJUSTMENT_RESET2_MSG)),
                                      MessageBoxButton.YesNo,
                                      MessageBoxImage.None,
                                      MessageBoxResult.No);
                    if (StandardDialogResult.GetValueOrDefault())
                    {
                        SetFeatureForce("PICTURE_ADJUSTMENT_RESET",
                                        PICTURE_ADJUSTMENT_RESET.EXCUTE,
                                        async (r, c) =>
                                        {
                                            if (r == MccsCommandResult.Success)
                                            {
                                                mainViewModel.TaskUiDisableAsync(nameof(PictureAdjustmentResetCommand));
                                                await Task.Delay(1000);
                                                // The PRESET_MODES read only decides what follows:
                                                // success leads to a full GetPictureAdjustment read,
                                                // and failure just unlocks.
                                                monitorDeviceCommunication.GetFeature("PRESET_MODES",
                                                                                      SelectedMonitorDevice,
                                                                                      (r, c) =>
                                                                                      {
                                                                                          if (r == MccsCommandResult.Success)
                                                                                          {
                                                                                              // Released before GetPictureAdjustment takes its own lock, so the UI
                                                                                              // stays locked until the values have been read back.
                                                                                              mainViewModel.TaskUiEnableAsync(nameof(PictureAdjustmentResetCommand));
                                                                                              GetPictureAdjustment(c.TargetDevice);
                                                                                          }
                                                                                          else
                                                                                          {
                                                                                              mainViewModel.TaskUiEnableAsync(nameof(PictureAdjustmentResetCommand));
                                                                                          }
                                                                                      });
                                            }
                                        },
                                        nameof(PictureAdjustmentResetCommand));
                    }
                });
                return pictureAdjustmentResetCommand;
            }
        }

        /// <summary>
        /// Reads the cached COLOR_TEMPERATURE parameter directly rather than colorTemperatureValue,
        /// and compares its low byte with the numeric value of CUSTOM. The COLOR_TEMPERATURE case
        /// in ChangePropertyValue raises it after each reply.
        /// </summary>
        public bool IsCustomColor => SelectedMonitorDeviceParam["COLOR_TEMPERATURE"].LowByte
                                     == Convert.ToUInt32(COLOR_TEMPERATURE.CUSTOM, CultureInfo.InvariantCulture);

        #endregion

        #region Tab:PictureMode>PictureAdjustment>PresetItem
        /// <summary>
        /// One collection instance for the page's lifetime. RefleshPresetItems clears and refills
        /// it in place, so bindings keep pointing at the same object.
        /// </summary>
        public ObservableCollection<PresetItem> PresetItems { get; } = new ObservableCollection<PresetItem>();

        /// <summary>
        /// Every preset icon URI is built as a relative URI from this prefix plus a file name.
        /// </summary>
        private static readonly string iconFolderDir = "../../Resources/";
        /// <summary>
        /// The preset entries are static: they are created once, when the class is first used, and
        /// every instance shares them, icons included. Several entries carry the same Tag under
        /// different names. For example, fpsGame and fpsPro both map to FPS_GAME, while game1, game
        /// and gamePzPlus all map to CUSTOM1. Within any single list from GetPresetItem no tag
        /// repeats, so a Tag picks out one entry.
        /// </summary>
        private static readonly PresetItem standard = new PresetItem()
        {
            PresetName = StringResources.STR_M_STANDARD,
            Description = StringResources.STR_M_STANDARD_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.STANDARD
        };
        private static readonly PresetItem fpsGame = new PresetItem()
        {
            PresetName = StringResources.STR_M_FPS_GAMES,
            Description = StringResources.STR_M_FPS_GAMES_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.FPS_GAME
        };
        private static readonly PresetItem cinema = new PresetItem()
        {
            PresetName = StringResources.STR_M_CIMEMA,
            Description = StringResources.STR_M_CIMEMA_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CINEMA
        };
        /// <summary>
        /// PresetName comes from string.Format on STR_M_GAME with the number 1. game2 does the same
        /// with 2 and a CUSTOM2 tag, and both reuse the CUSTOM12 description.
        /// </summary>
        private static readonly PresetItem game1 = new PresetItem()
        {
            PresetName = string.Format(StringResources.STR_M_GAME, 1),
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM1
        };
        private static readonly PresetItem game2 = new PresetItem()
        {
            PresetName = string.Format(StringResources.STR_M_GAME, 2),
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM2
        };
        /// <summary>
        /// Shown under the custom preset name, but tagged CUSTOM3.
        /// </summary>
        private static readonly PresetItem custom = new PresetItem()
        {
            PresetName = StringResources.STR_M_PRESET_MODE_CUSTOM,
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM3
        };
        private static readonly PresetItem fpsProPlus = new PresetItem()
        {
            PresetName = StringResources.STR_M_FPS_PRO_PLUS,
            Description = StringResources.STR_M_FPS_PRO_PLUS_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO+_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO+_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO+_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO+_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.FPS_PLUS
        };
        /// <summary>
        /// fpsPro sends FPS_GAME, and fps below sends FPS_PLUS, the same tags as fpsGame and
        /// fpsProPlus. Which label the user sees for a given mode therefore depends on the model's
        /// list.
        /// </summary>
        private static readonly PresetItem fpsPro = new PresetItem()
        {
            PresetName = StringResources.STR_M_FPS_PRO,
            Description = StringResources.STR_M_FPS_PRO_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPSPRO_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.FPS_GAME
        };
        private static readonly PresetItem fps = new PresetItem()
        {
            PresetName = StringResources.STR_M_FPS,
            Description = StringResources.STR_M_FPS_INFO_2,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_FPS_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.FPS_PLUS
        };
        private static readonly PresetItem srgb = new PresetItem()
        {
            PresetName = StringResources.STR_M_SRGB,
            Description = StringResources.STR_M_SRGB_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_sRGB_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_sRGB_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_sRGB_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_sRGB_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.SRGB
        };
        private static readonly PresetItem game = new PresetItem()
        {
            PresetName = StringResources.STR_M_GAME_NO_NUMBER,
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM1
        };
        private static readonly PresetItem mobaRts = new PresetItem()
        {
            PresetName = StringResources.STR_M_MOBA_RTS,
            Description = StringResources.STR_M_MOBA_RTS_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_MOBA_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_MOBA_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_MOBA_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_MOBA_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.MOBA_RTS
        };
        private static readonly PresetItem rpg = new PresetItem()
        {
            PresetName = StringResources.STR_M_RPG,
            Description = StringResources.STR_M_RPG_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.RPG
        };
        /// <summary>
        /// Same name and CUSTOM1 tag as game, but with the GAME icon set and the STR_M_GAME_INFO
        /// description. Only SDM_27Q102 lists it.
        /// </summary>
        private static readonly PresetItem gamePzPlus = new PresetItem()
        {
            PresetName = StringResources.STR_M_GAME_NO_NUMBER,
            Description = StringResources.STR_M_GAME_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM1
        };
        private static readonly PresetItem rpgHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_RPG,
            Description = StringResources.STR_M_RPG_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_RPG_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.RPG_HDR
        };
        private static readonly PresetItem cinemaHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_CIMEMA,
            Description = StringResources.STR_M_CIMEMA_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_VIDEO_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CINEMA_HDR
        };
        private static readonly PresetItem gameHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_GAME_NO_NUMBER,
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.GAME_HDR
        };
        /// <summary>
        /// displayHDR and standardHDR both carry the DISPLAY_HDR tag and the STD icons. They differ
        /// only in name and description, and only SDM_27Q102 uses standardHDR.
        /// </summary>
        private static readonly PresetItem displayHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_DISPLAY_HDR,
            Description = StringResources.STR_M_DISPLAY_HDR_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.DISPLAY_HDR
        };
        private static readonly PresetItem standardHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_STANDARD,
            Description = StringResources.STR_M_STANDARD_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_STD_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.DISPLAY_HDR
        };
        private static readonly PresetItem customHDR = new PresetItem()
        {
            PresetName = StringResources.STR_M_PRESET_MODE_CUSTOM,
            Description = StringResources.STR_M_CUSTOM12_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_CUSTOM_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.CUSTOM_HDR
        };
        /// <summary>
        /// The HDR counterpart of gamePzPlus: the GAME icons, with the GAME_HDR tag it shares with
        /// gameHDR.
        /// </summary>
        private static readonly PresetItem gameHDRPzPlus = new PresetItem()
        {
            PresetName = StringResources.STR_M_GAME_NO_NUMBER,
            Description = StringResources.STR_M_GAME_INFO,
            NormalIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_NORMAL.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_NORMAL_HOVER.png", UriKind.Relative)),
            SelectedIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_SELECTED.png", UriKind.Relative)),
            SelectedHoverIcon = new BitmapImage(new Uri($"{iconFolderDir}PM_TAB_GAME_SELECTED_HOVER.png", UriKind.Relative)),
            Tag = PRESET_MODES.GAME_HDR
        };

        /// <summary>
        /// Does nothing when no monitor is selected. Otherwise it rebuilds the preset list first,
        /// so the matching entry is already in PresetItems when the PRESET_MODES case raises its
        /// change. It then replays from the cache every feature the model supports for GET on the
        /// picture-mode page, and raises SelectedMonitorDevice last. Callers in this class run it
        /// through the dispatcher, because it changes an ObservableCollection.
        /// </summary>
        public override void RaisePropertyChangedAll()
        {
            if (SelectedMonitorDevice != null)
            {
                RefleshPresetItems();
                foreach (var vcp in MonitorDeviceConfig.GetSupportedVcpCodes(SelectedMonitorDevice.Model,
                                                                             MccsCommandType.GET,
                                                                             OSDMenuCommandTree.GetPictureModeSettingPage()))
                {
                    ChangePropertyValue(vcp);
                }
                RaisePropertyChanged(nameof(SelectedMonitorDevice));
            }
        }

        /// <summary>
        /// Applies one cached reply to its backing field and raises that property. It assigns
        /// fields directly instead of going through the setters, so nothing is written back to the
        /// monitor. With no cached parameters it returns at once, and it ignores any name not
        /// listed in the switch.
        /// </summary>
        protected override void ChangePropertyValue(string vcp)
        {
            if (SelectedMonitorDeviceParam == null)
            {
                return;
            }
            switch (vcp)
            {
                case "AUTO_PICTURE_MODE":
                    autoPictureMode = Convert.ToBoolean(SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(AutoPictureMode));
                    break;
                case "PRESET_MODES":
                    // An unknown preset byte is stored as is. The call two lines down then sends
                    // it into the branch that disables picture adjustment.
                    presetModeValue = (PRESET_MODES)Enum.ToObject(typeof(PRESET_MODES), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(PresetModeValue));
                    RaisePropertyChanged(nameof(PresetModeValue2));
                    RaisePropertyChangedPictureAdjustmentIsEnabled(vcp);
                    break;
                case "FRAME_RATE_COUNTER":
                    frameRateCounter = Convert.ToBoolean(SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(FrameRateCounter));
                    break;
                case "ADAPTIVE_SYNC_VRR":
                    adaptiveSyncVrr = Convert.ToBoolean(SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(AdaptiveSyncVrr));
                    break;
                case "LOW_LATENCY":
                    lowLatency = Convert.ToBoolean(SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(LowLatency));
                    break;
                case "RESPONSE_TIME":
                    responseTime = (RESPONSE_TIME)Enum.ToObject(typeof(RESPONSE_TIME), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(ResponseTime));
                    break;
                case "BLACK_EQUALIZER":
                    // Stored raw, without the percentage scaling. The BlackEqualizer getter
                    // applies the scaling when the view reads the value.
                    blackEqualizer = (BLACK_EQUALIZER)Enum.ToObject(typeof(BLACK_EQUALIZER), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(BlackEqualizer));
                    break;
                case "CROSS_HAIR":
                    crossHairValue = (CROSS_HAIR)Enum.ToObject(typeof(CROSS_HAIR), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(CrossHairValue));
                    RaisePropertyChanged(nameof(CrossHairSwitch));
                    break;
                case "TIMER":
                    timerValue = (TIMER)Enum.ToObject(typeof(TIMER), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(TimerValue));
                    RaisePropertyChanged(nameof(TimerSwitch));
                    break;
                case "BRIGHTNESS":
                    brightness = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(Brightness));
                    break;
                case "CONTRAST":
                    contrast = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(Contrast));
                    break;
                case "SHARPNESS":
                    sharpness = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(Sharpness));
                    break;
                case "HUE":
                    hue = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(Hue));
                    break;
                case "SATURATION":
                    saturation = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(Saturation));
                    break;
                case "GAMMA":
                    gamma = (GAMMA)Enum.ToObject(typeof(GAMMA), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(Gamma));
                    RaisePropertyChanged(nameof(Gamma2));
                    break;
                case "ASPECT_RATIO":
                    aspectRatio = (ASPECT_RATIO)Enum.ToObject(typeof(ASPECT_RATIO), SelectedMonitorDeviceParam[vcp].LowByte);
                    aspectRatio = MonitorDeviceConfig.ConvertAspectRatioValue(SelectedMonitorDevice, aspectRatio);
                    RaisePropertyChanged(nameof(AspectRatio));
                    break;
                case "LOCAL_DIMMING":
                    // Only the view is updated here. The follow-up reads of the motion-blur
                    // settings belong to the LocalDimming setter, not to this case, so a refresh
                    // does not chain further reads.
                    localDimming = (LOCAL_DIMMING)Enum.ToObject(typeof(LOCAL_DIMMING), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(LocalDimming));
                    break;
                case "DYNAMIC_CONTRAST":
                    dynamicContrast = Convert.ToBoolean(SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(DynamicContrast));
                    break;
                case "COLOR_TEMPERATURE":
                    colorTemperatureValue = (COLOR_TEMPERATURE)Enum.ToObject(typeof(COLOR_TEMPERATURE), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(ColorTemperatureValue));
                    // IsCustomColor reads the same cached byte, so it is raised together with the
                    // colour temperature.
                    RaisePropertyChanged(nameof(IsCustomColor));
                    break;
                case "COLOR_TEMPERATURE_R":
                    colorTemperatureR = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(ColorTemperatureR));
                    break;
                case "COLOR_TEMPERATURE_G":
                    colorTemperatureG = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(ColorTemperatureG));
                    break;
                case "COLOR_TEMPERATURE_B":
                    colorTemperatureB = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(ColorTemperatureB));
                    break;
                case "MOTION_BLUR_REDUCTION_EFFECT":
                    motionBlurReductionEffect = (MOTION_BLUR_REDUCTION_EFFECT)Enum.ToObject(typeof(MOTION_BLUR_REDUCTION_EFFECT), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(MotionBlurReductionEffect));
                    break;
                case "MOTION_BLUR_REDUCTION_LATENCY":
                    motionBlurReductionLatency = (MOTION_BLUR_REDUCTION_LATENCY)Enum.ToObject(typeof(MOTION_BLUR_REDUCTION_LATENCY), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(MotionBlurReductionLatency));
                    break;
                case "MOTION_BLUR_REDUCTION_TOGGLE":
                    motionBlurReductionToggle = (MOTION_BLUR_REDUCTION_TOGGLE)Enum.ToObject(typeof(MOTION_BLUR_REDUCTION_TOGGLE), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(MotionBlurReductionToggle));
                    break;
                case "TWENTYFOUR_POINT_FIVE_INCH_MODE":
                    twentyfourPointFiveInchMode = (TWENTYFOUR_POINT_FIVE_INCH_MODE)Enum.ToObject(typeof(TWENTYFOUR_POINT_FIVE_INCH_MODE), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(TwentyFourPointFiveInchMode));
                    break;
                case "SATURATION_RED":
                    saturationRed = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationRed));
                    break;
                case "SATURATION_GREEN":
                    saturationGreen = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationGreen));
                    break;
                case "SATURATION_BLUE":
                    saturationBlue = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationBlue));
                    break;
                case "SATURATION_CYAN":
                    saturationCyan = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationCyan));
                    break;
                case "SATURATION_YELLOW":
                    saturationYellow = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationYellow));
                    break;
                case "SATURATION_MAGENTA":
                    saturationMagenta = SelectedMonitorDeviceParam[vcp].LowByte;
                    RaisePropertyChanged(nameof(SaturationMagenta));
                    break;
                case "BRIGHTNESS_STABILIZER":
                    brightnessStabilizer = (BRIGHTNESS_STABILIZER)Enum.ToObject(typeof(BRIGHTNESS_STABILIZER), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(BrightnessStabilizer));
                    break;
                case "OVER_CLOCK":
                    overClock = (OVER_CLOCK)Enum.ToObject(typeof(OVER_CLOCK), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(OverClock));
                    break;
                case "INCH24_5_RESOLUTION":
                    inch24_5Resolution = (INCH24_5_RESOLUTION)Enum.ToObject(typeof(INCH24_5_RESOLUTION), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(Inch24_5Resolution));
                    break;
                case "ANTI_VRR_FLICKER":
                    antiVRRFlicker = (ANTI_VRR_FLICKER)Enum.ToObject(typeof(ANTI_VRR_FLICKER), SelectedMonitorDeviceParam[vcp].LowByte);
                    RaisePropertyChanged(nameof(AntiVRRFlicker));
                    break;
                // The two reset features have no state to show. If their names come through, they
                // end here, the same as any unlisted name.
                case "GAMING_ASSIST_RESET":
                case "PICTURE_ADJUSTMENT_RESET":
                    break;
            }
        }

        private void RaisePropertyChangedPictureAdjustmentIsEnabled(string vcp)
        {
            // Reads PRESET_MODES from the cache again rather than from presetModeValue; both hold
            // the same byte at this point. CUSTOM1, CUSTOM2 and CUSTOM3 always enable the
            // adjustment controls. The listed fixed presets enable them unless
            // IsGrayoutPictureAdjustmentWithNotGamePreset is true for the model. So CINEMA on such
            // a model gives false, while CUSTOM2 gives true on any model. Anything else, including
            // UNSELECTED or an undefined byte, gives false.
            switch ((PRESET_MODES)Enum.ToObject(typeof(PRESET_MODES), SelectedMonitorDeviceParam[vcp].LowByte))
            {
                case PRESET_MODES.CUSTOM1:
                case PRESET_MODES.CUSTOM2:
                case PRESET_MODES.CUSTOM3:
                    pictureAdjustmentIsEnabled = true;
                    break;
                case PRESET_MODES.STANDARD:
                case PRESET_MODES.FPS_GAME:
                case PRESET_MODES.CINEMA:
                case PRESET_MODES.MOBA_RTS:
                case PRESET_MODES.FPS_PLUS:
                case PRESET_MODES.RPG:
                case PRESET_MODES.SRGB:
                case PRESET_MODES.CINEMA_HDR:
                case PRESET_MODES.GAME_HDR:
                case PRESET_MODES.DISPLAY_HDR:
                case PRESET_MODES.RPG_HDR:
                case PRESET_MODES.CUSTOM_HDR:
                    pictureAdjustmentIsEnabled = !MonitorDeviceConfig.IsGrayoutPictureAdjustmentWithNotGamePreset(SelectedMonitorDevice?.Model);
                    break;
                default:
                    pictureAdjustmentIsEnabled = false;
                    break;
            }
            RaisePropertyChanged(nameof(PictureAdjustmentIsEnabled));
        }

        private void RefleshPresetItems()
        {
            // Called only from RaisePropertyChangedAll after its null check, which matters because
            // SelectedMonitorDevice is dereferenced here. Clearing and re-adding fires one reset
            // notification, then one add per entry.
            PresetItems.Clear();
            foreach (var item in GetPresetItem(SelectedMonitorDevice.Model, SelectedMonitorDevice.IsHDR))
            {
                PresetItems.Add(item);
            }
        }

        /// <summary>
        /// A lazy iterator: it produces entries in display order, only as the caller enumerates. A
        /// model not named in the switch yields nothing, leaving the preset list empty. For
        /// example, SDM_27U9M2 without HDR gives fps, mobaRts, rpg, cinema, game, standard, srgb,
        /// while SDM_27Q10S gives fpsProPlus, fpsPro, mobaRts, cinema, game, standard, srgb.
        /// </summary>
        internal static IEnumerable<PresetItem> GetPresetItem(CAPABILITY_STRING_MODEL model, bool hdr)
        {
            switch (model)
            {
                case CAPABILITY_STRING_MODEL.SDM_U27M90:
                case CAPABILITY_STRING_MODEL.SDM_F27M30:
                    if (hdr)
                    {
                        // In HDR, these two models offer only the single displayHDR entry.
                        yield return displayHDR;
                    }
                    else
                    {
                        // Without HDR, these two models get five entries: standard, fpsGame,
                        // cinema and the two numbered game presets.
                        yield return standard;
                        yield return fpsGame;
                        yield return cinema;
                        yield return game1;
                        yield return game2;
                    }
                    break;

                case CAPABILITY_STRING_MODEL.SDM_27U9M2:
                case CAPABILITY_STRING_MODEL.SDM_27Q10S:
                case CAPABILITY_STRING_MODEL.SDM_27Q10L:
                    if (hdr)
                    {
                        yield return displayHDR;
                        yield return cinemaHDR;
                        yield return gameHDR;
                        yield return rpgHDR;
                    }
                    else
                    {
                        // The three models share one list. It differs only in the FPS entries and
                        // in whether rpg appears.
                        if (model == CAPABILITY_STRING_MODEL.SDM_27U9M2)
                        {
                            yield return fps;
                        }
                        else
                        {
                            yield return fpsProPlus;
                            yield return fpsPro;
                        }
                        yield return mobaRts;
                        if (model == CAPABILITY_STRING_MODEL.SDM_27U9M2)
                        {
                            yield return rpg;
                        }
                        yield return cinema;
                        yield return game;
                        yield return standard;
                        yield return srgb;
                    }
                    break;
                case CAPABILITY_STRING_MODEL.SDM_27Q102:
                    if (hdr)
                    {
                        // In HDR, SDM_27Q102 lists five entries, including standardHDR and
                        // customHDR, which no other model uses.
                        yield return standardHDR;
                        yield return cinemaHDR;
                        yield return gameHDRPzPlus;
                        yield return customHDR;
                        yield return rpgHDR;
                    }
                    else
                    {
                        // Without HDR it gets eight entries, the most of any model here, including
                        // custom.
                        yield return fpsProPlus;
                        yield return fpsPro;
                        yield return mobaRts;
                        yield return cinema;
                        yield return gamePzPlus;
                        yield return custom;
                        yield return standard;
                        yield return srgb;
                    }
                    break;
            }
        }
        public void GetPictureAdjustment(MonitorDeviceTab target)
        {
            // Locks the UI under this method's name and reads the adjustment values. On success it
            // goes on to read the gaming-assist settings. Both branches release the lock, so every
            // completed read unlocks the UI.
            mainViewModel.TaskUiDisableAsync(nameof(GetPictureAdjustment));
            monitorDeviceCommunication.GetPictureAdjustment(target,
                                                            (r1, c1) =>
                                                            {
                                                                if (r1 == MccsCommandResult.Success)
                                                                {
                                                                    //Gaming Assist
                                                                    monitorDeviceCommunication.GetGamingAssistAfterPresetModeChenged(target,
                                                                                                                                       (r2, c2) =>
                                                                                                                                       {
                                                                                                                                           // The view is refreshed only if the monitor that was
                                                                                                                                           // read is still the selected one. InvokeAsync queues
                                                                                                                                           // the refresh without waiting, so the unlock on the
                                                                                                                                           // next line can run before it.
                                                                                                                                           if (target.Equals(SelectedMonitorDevice))
                                                                                                                                           {
                                                                                                                                               Application.Current?.Dispatcher?.InvokeAsync(new Action(RaisePropertyChangedAll));
                                                                                                                                           }
                                                                                                                                           mainViewModel.TaskUiEnableAsync(nameof(GetPictureAdjustment));
                                                                                                                                       });
                                                                }
                                                                else
                                                                {
                                                                    mainViewModel.TaskUiEnableAsync(nameof(GetPictureAdjustment));
                                                                }
                                                            });
        }

        /// <summary>
        /// Reads every picture-mode page feature of the selected monitor in one call. The result
        /// code is not checked: a refresh is queued and the UI unlocked on any outcome.
        /// </summary>
        public void GetPictureModeSettingPageSelectedMonitorDevice()
        {
            mainViewModel.TaskUiDisableAsync(nameof(GetPictureModeSettingPageSelectedMonitorDevice));
            monitorDeviceCommunication.GetPictureModeSettingPage(SelectedMonitorDevice,
                                                                 (r, c) =>
                                                                 {
                                                                     Application.Current?.Dispatcher?.InvokeAsync(new Action(RaisePropertyChangedAll));
                                                                     mainViewModel.TaskUiEnableAsync(nameof(GetPictureModeSettingPageSelectedMonitorDevice));
                                                                 });
        }
        #endregion
    }
}
