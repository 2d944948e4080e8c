/*
 * Base for headset settings view models; it runs a multi-dialog ESA flow and stores the Impress
 * setting. ESACommunication raises events, and each handler chooses the next dialog by setting
 * ESADialogViewModelType, ESADialogType and ESAExParam, then ESAButtonCallback last. The callback
 * reached from that dialog calls back into ESACommunication, which raises the next event. An
 * accepted Impress result is written as files through the static apoCommunication and then
 * recorded per device name in the registry through ImpressConfigured.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel;

public abstract class HeadsetSettingsViewModelBase : ViewModelBase
{
  protected static bool surround;

  internal ESACommunication esaCommunication;
  protected MainViewModel mainViewModel;
  protected HeadsetParam headsetParam;
  public static ImpressApoFileCommunication apoCommunication { get; set; }
  protected bool IsESA { get; }

  /// <summary>
  /// Only GTW maps to true; the other listed models and any unknown ID give false.
  /// </summary>
  public bool IsTWS => (MODEL_ID)headsetParam.part1.modelInfo.modelID switch
  {
    MODEL_ID.GTW => true,
    MODEL_ID.HDX_2959 => false,
    MODEL_ID.HDX_2961 => false,
    MODEL_ID.GH_M2 => false,
    MODEL_ID.GH_H2 => false,
    _ => false,
  };
  protected RelayCommand esaSettingButtonCommand;
  protected System.Action<bool?, DialogCallbackParam, object> esaButtonCallback;
  protected object esaExParam;

  protected System.Type esaDialogViewModelType = typeof(ESADialogsViewModel);
  protected System.Type esaDialogType = typeof(ESADetectionPreparation);
  /// <summary>
  /// A null isESA leaves esaCommunication null and IsESA false, with no events wired. A true or
  /// false value creates ESACommunication and subscribes all its events.
  /// </summary>
  protected HeadsetSettingsViewModelBase(MainViewModel viewModel, HeadsetParam param, bool? isESA)
  {
    mainViewModel = viewModel;
    headsetParam = param;
    if(isESA != null)
    {
      this.IsESA = (bool)isESA;

      esaCommunication = new ESACommunication(viewModel, param);
      esaCommunication.EnteredSequence += EsaCommunication_EnteredESASequence;
      esaCommunication.Canceled += EsaCommunication_Canceled;
      esaCommunication.Ready += EsaCommunication_Ready;
      esaCommunication.StartError += EsaCommunication_StartError;
      esaCommunication.FittingError += EsaCommunication_FittingError;
      esaCommunication.Succeeded += EsaCommunication_Succeeded;
      esaCommunication.Failed += EsaCommunication_Failed;
      // LeftSequence is static, so this instance is also notified when the sequence is left
      // through any ESACommunication.
      ESACommunication.LeftSequence += EsaCommunication_LeftESASequence;

      esaCommunication.ShowMessage += EsaCommunication_ShowMessage;
    }
  }

  public RelayCommand ESASettingButtonCommand
  {
    get => esaSettingButtonCommand ??= new RelayCommand((_) =>
    {
      // Disables the main window and starts at the preparation dialog, with the wearing-detector
      // capability as its parameter.
      mainViewModel.WindowIsEnabled = false;
      this.ESADialogViewModelType = typeof(ESADialogsViewModel);
      this.ESADialogType = typeof(ESADetectionPreparation);
      this.ESAExParam = headsetParam.wearingStatusDetectorCapability;
      this.ESAButtonCallback = this.OnESAPreparationCallback;
    });
  }

  public System.Type ESADialogViewModelType { get => this.esaDialogViewModelType; set => this.SetProperty(ref this.esaDialogViewModelType, value); }

  public System.Type ESADialogType { get => this.esaDialogType; set => this.SetProperty(ref this.esaDialogType, value); }

  public System.Action<bool?, DialogCallbackParam, object> ESAButtonCallback
  {
    get => this.esaButtonCallback;
    set
    {
      // Resetting to null and raising a change before SetProperty means a repeated assignment of
      // the same delegate still passes through a null step. Observers therefore see each
      // assignment, for example OnESAPreparationCallback twice in a row.
      this.esaButtonCallback = null;
      RaisePropertyChanged(nameof(ESAButtonCallback));
      this.SetProperty(ref this.esaButtonCallback, value);
    }
  }

  public object ESAExParam { get => this.esaExParam; set => this.SetProperty(ref this.esaExParam, value); }

  public bool ImpressConfigured
  {
    // Read from the registry on every get, keyed by DeviceName2nd; there is no cached field.
    get => RegistryData.GetImpressConfigured(headsetParam.part1.modelInfo.DeviceName2nd);
    set
    {
      // Writes, logs and notifies only on an actual change; setting the current value does
      // nothing.
      if (ImpressConfigured != value)
      {
        RegistryData.SetImpressConfigured(headsetParam.part1.modelInfo.DeviceName2nd, value);
        Logger.Current.MdrSetting(Logger.TRIGGER_CHANGING, MdrSettingItem.impress, value ? "on" : "off");
        RaisePropertyChanged("ImpressConfigured");
      }
    }
  }

  protected async void OnESAPreparationCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    await esaCommunication.EnterESASequence(result, o);
  }

  private Task<bool?> OnESAStartingCallback()
  {
    return esaCommunication.SendDetectionStart();
  }

  private Task<bool?> OnESAStartCallbackForRelativeMeasureCompleted()
  {
    return esaCommunication.IsDetectionCompletedSuccessfully();
  }

  private async void OnESAStartCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    await esaCommunication.EndDetection(result, callbackParam);
  }

  protected void OnESAStartFailedCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    this.ESAButtonCallback = null;
  }

  private async void OnESAStartFittingErrorCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    await esaCommunication.SendDetectionStartForceful(result);
  }

  private void OnESADetectionFailedCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    esaCommunication.CheckESAReady(result, callbackParam, true);
  }

  private async void OnESAMesureCompletedCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    // A null result from CheckESAReady counts as false and ends the callback here.
    if (esaCommunication.CheckESAReady(result, callbackParam, false).GetValueOrDefault())
    {
      var getImpressResult = await esaCommunication.GetImpress();
      // A null result from GetImpress leaves the sequence as it is. Missing data, or data that is
      // neither good nor relative, leaves the ESA sequence.
      if (getImpressResult != null)
      {
        if (esaCommunication.IsImpressDataExist)
        {
          if (esaCommunication.IsGoodData || esaCommunication.IsRelative)
          {
            this.ESADialogViewModelType = typeof(ESADialogsViewModel);
            this.ESADialogType = typeof(ESAImpressConfirmation);
            // ExParam is IsGoodData, which is false when only IsRelative let the data through.
            this.ESAExParam = esaCommunication.IsGoodData;
            this.ESAButtonCallback = this.OnImpressDataConfirmationCallbackFromESA;
          }
          else
          {
            esaCommunication.LeaveESASequence(null, null);
          }
        }
        else
        {
          esaCommunication.LeaveESASequence(null, null);
        }
      }
    }
  }

  private void OnImpressDataConfirmationCallbackFromESA(bool? result, DialogCallbackParam callbackParam, object o)
  {
    // Null leaves the sequence, true replaces the stored Impress files, and false leaves without
    // changing files.
    if (result == null)
    {
      esaCommunication.LeaveESASequence(null, null);
      return;
    }

    if (result.Value)
    {
      //フォルダを削除してからインプレス計測データ作成
      apoCommunication.DeleteAllImpressBaFile(headsetParam.part1.modelInfo.DeviceName2nd);
      SetImpressAsync(true);
    }
    else
    {
      esaCommunication.LeaveESASequence(null, null);
    }
  }

  private void EsaCommunication_EnteredESASequence(object sender, System.EventArgs e)
  {
    // As soon as the sequence is entered, readiness is checked with result false and OK, passing
    // the same true third argument as OnESADetectionFailedCallback.
    esaCommunication.CheckESAReady(false, DialogCallbackParam.OK, true);
  }

  protected virtual void EsaCommunication_Canceled(object sender, System.EventArgs e)
  {
    // Leaves with false as the third argument, where SetImpressSync passes true. It then restarts
    // at the preparation dialog as ESASettingButtonCommand does, but without disabling the main
    // window.
    esaCommunication.LeaveESASequence(null, null, false);

    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionPreparation);
    this.ESAExParam = headsetParam.wearingStatusDetectorCapability;
    this.ESAButtonCallback = this.OnESAPreparationCallback;
  }

  private void EsaCommunication_Ready(object sender, System.EventArgs e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    // Parameter tuple for the start dialog: the ESA flag, the detection time, the selected
    // earpiece, its size entry at ESAEarpieceSizeIndex, that index plus one, and the two functions
    // that send the detection start and check relative-measure completion.
    this.ESAExParam = System.Tuple.Create(
        IsESA,
        headsetParam.wearingStatusDetectorCapability.detectionTime,
        esaCommunication.ESASelectedEarpiece.Item1,
        esaCommunication.ESASelectedEarpiece.Item2[(int)esaCommunication.ESAEarpieceSizeIndex],
        esaCommunication.ESAEarpieceSizeIndex + 1,
        new System.Func<Task<bool?>>(this.OnESAStartingCallback),
        new System.Func<Task<bool?>>(this.OnESAStartCallbackForRelativeMeasureCompleted)
        );
    this.ESADialogType = typeof(ESADetectionStart);
    this.ESAButtonCallback = this.OnESAStartCallback;
  }

  private void EsaCommunication_StartError(object sender, OPERATION_ERROR_CODE e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionStartFailed);
    this.ESAExParam = e;
    this.ESAButtonCallback = this.OnESAStartFailedCallback;
  }

  private void EsaCommunication_FittingError(object sender, OPERATION_ERROR_CODE e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionStartFittingError);
    this.ESAExParam = e;
    this.ESAButtonCallback = this.OnESAStartFittingErrorCallback;
  }

  protected virtual void EsaCommunication_Succeeded(object sender, System.EventArgs e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionCompleted);
    this.ESAExParam = System.Tuple.Create(headsetParam.wearingStatusDetectorExtendedParam, esaCommunication.IsRelative);
    this.ESAButtonCallback = this.OnESAMesureCompletedCallback;
  }

  private void EsaCommunication_Failed(object sender, System.EventArgs e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionFailed);
    // ExParam here is the IsESA flag, not an error code as in the start-error handlers.
    this.ESAExParam = IsESA;
    this.ESAButtonCallback = this.OnESADetectionFailedCallback;
  }

  private void EsaCommunication_LeftESASequence(object sender, System.EventArgs e)
  {
    this.ESADialogViewModelType = typeof(ESADialogsViewModel);
    this.ESADialogType = typeof(ESADetectionPreparation);
    // Clearing the callback ends the flow; the next ESASettingButtonCommand starts it again from
    // preparation.
    this.ESAButtonCallback = null;
  }

  private void EsaCommunication_ShowMessage(object sender, StandardMessageDialogMessageArgs e)
  {
    this.ShowMessageDialog(e, MessageBoxButton.OK, MessageBoxImage.Error);
  }

  /// <summary>
  /// Creates the Impress file when impress is true, or deletes all of them when false, both keyed
  /// by DeviceName2nd. With leaveESA false the ESA sequence stays open; otherwise it leaves with
  /// true and passes fileChangedAction on.
  /// </summary>
  protected void SetImpressSync(bool impress, System.Action fileChangedAction = null, bool leaveESA = true)
  {
    if (impress)
    {
      apoCommunication.CreateImpressBaFile(headsetParam.part1.modelInfo.DeviceName2nd);
    }
    else
    {
      apoCommunication.DeleteAllImpressBaFile(headsetParam.part1.modelInfo.DeviceName2nd);
    }

    if (leaveESA)
    {
      esaCommunication.LeaveESASequence(null, null, true, fileChangedAction);
    }
  }

  protected void SetImpressAsync(bool impress, System.Action fileChangedAction = null)
  {
    // Runs the file work on a thread pool thread and uses the dispatcher only for the wait cursor
    // before and the UI-bound state after. Dispatcher.Invoke blocks until each UI step is done.
    Task.Run(() =>
    {
      Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
      SetImpressSync(impress, fileChangedAction);
      Application.Current.Dispatcher.Invoke(() =>
      {
        Mouse.OverrideCursor = null;
        // ImpressConfigured is recorded only after the files were changed, and then the ESA
        // callback is cleared.
        this.ImpressConfigured = impress;
        this.ESAButtonCallback = null;
      });
    });
  }

  /// <summary>
  /// Evaluated once when the type is initialized, so a personalize file created or deleted later is
  /// not reflected.
  /// </summary>
  protected static bool personalized = System.IO.File.Exists(HrtfFileNames.PersonalizeHkiFilePath);
}
