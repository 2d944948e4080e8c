/*
 * Drives the HRTF dialogs. Each command or callback ends a dialog step by setting Result,
 * CallbackParam and CloseWindow, which the caller reads as the step's outcome. Hyperlink and
 * WebView2 steps publish a callback property for the view to invoke, and that callback clears the
 * property again. The download and step 2 commands run async work through
 * HrtfCommunicationAPI.Current and map its HTTP status onto a DialogCallbackParam. A ClosedWindow
 * handler, hooked when a step starts, cancels that work or flags a login cancel when the window
 * closes.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.ViewModel;

public class HRTFDialogViewModel : DialogViewModelBase
{
  /// <summary>
  /// Static, so the hyperlink command run last in any instance decides HrtfDescriptionText for
  /// every instance.
  /// </summary>
  private static bool isWhyExp { get; set; }

  private RelayCommand processExplanationCancelCommand;
  public RelayCommand ProcessExplanationCancelCommand
  {
    get => this.processExplanationCancelCommand ??= new RelayCommand((_) =>
    {
      Result = false;
      CallbackParam = DialogCallbackParam.Cancel;
      CloseWindow = true;
    });
  }

  private RelayCommand processExplanationNextCommand;
  public RelayCommand ProcessExplanationNextCommand
  {
    get => this.processExplanationNextCommand ??= new RelayCommand((_) =>
    {
      Result = true;
      CallbackParam = DialogCallbackParam.Next;
      CloseWindow = true;
    });
  }

  private RelayCommand processExWhyToShootHyperLinkCommand;
  public RelayCommand ProcessExWhyToShootHyperLinkCommand
  {
    get => this.processExWhyToShootHyperLinkCommand ??= new RelayCommand((_) =>
    {
      isWhyExp = true;
      // Assigning the callback raises a property change the view can react to; OnHyperLinkCallback
      // later resets it to null.
      this.HrtfHyperLinkDialogCallback = this.OnHyperLinkCallback;
    });
  }

  private RelayCommand processExPhotoHandlingHyperLinkCommand;
  public RelayCommand ProcessExPhotoHandlingHyperLinkCommand
  {
    get => this.processExPhotoHandlingHyperLinkCommand ??= new RelayCommand((_) =>
    {
      isWhyExp = false;
      this.HrtfHyperLinkDialogCallback = this.OnHyperLinkCallback;
    });
  }

  private Action<bool?, DialogCallbackParam, object> hrtfHyperLinkDialogCallback;
  public Action<bool?, DialogCallbackParam, object> HrtfHyperLinkDialogCallback
  {
    get => this.hrtfHyperLinkDialogCallback;
    set => this.SetProperty(ref this.hrtfHyperLinkDialogCallback, value);
  }

  /// <summary>
  /// Computed from isWhyExp on each read: true gives the why-to-shoot text, false the
  /// photo-handling text.
  /// </summary>
  public string HrtfDescriptionText => isWhyExp ?
      StringResources.STR_HRTF_WHY_EARPHOTO :
      StringResources.STR_HRTF_HANDLING_EARPHOTO;

  private void OnHyperLinkCallback(bool? result, DialogCallbackParam callbackParam, object o)
  {
    // Clearing the property puts it back to null, so the next hyperlink command again assigns a
    // new value rather than the one already held.
    this.HrtfHyperLinkDialogCallback = null;
  }

  private RelayCommand applyHRTFApplyButtonCommand;
  public RelayCommand ApplyHRTFApplyButtonCommand
  {
    get => this.applyHRTFApplyButtonCommand ??= new RelayCommand((_) =>
     {
       Result = true;
       CallbackParam = DialogCallbackParam.OK;
       CloseWindow = true;
     });
  }

  private RelayCommand applyHRTFRecreateButtonCommand;
  public RelayCommand ApplyHRTFRecreateButtonCommand
  {
    // Recreate gives the same Result false and Cancel outcome as ProcessExplanationCancelCommand,
    // so the caller cannot tell them apart by these values.
    get => this.applyHRTFRecreateButtonCommand ??= new RelayCommand((_) =>
     {
       Result = false;
       CallbackParam = DialogCallbackParam.Cancel;
       CloseWindow = true;
     });
  }

  private CancellationTokenSource downloadingtokenSource = null;
  /// <summary>
  /// Expected number of progress callbacks during a download. For example, with
  /// HrtfSupportModelsCount of 2 it is 3 + 4 = 7, and after 3 callbacks the progress is 3 * 100 / 7
  /// = 42 by integer division.
  /// </summary>
  private readonly int callbackAllNum = 3 + HrtfCommunicationAPI.HrtfSupportModelsCount * 2;
  private int downloadingHRTFProgressValue = 0;
  public int DownloadingHRTFProgressValue
  {
    get => this.downloadingHRTFProgressValue;
    set => this.SetProperty(ref this.downloadingHRTFProgressValue, value);
  }

  private RelayCommand hrtfDownloadingLoadedCommand;
  public RelayCommand HrtfDownloadingLoadedCommand
  {
    get => this.hrtfDownloadingLoadedCommand ??= new RelayCommand(async (_) =>
    {
      // A new token source per run; HrtfDownloadingClosed cancels it, so closing the window
      // signals cancellation to GetHrtfDataAsync.
      downloadingtokenSource = new CancellationTokenSource();
      ClosedWindow += HrtfDownloadingClosed;

      HrtfResultParams downloadResultParams = await HrtfCommunicationAPI.Current.GetHrtfDataAsync(OnHrtfDownlodedCallback, downloadingtokenSource.Token);
      // OK closes with success. Any other status deletes the personalize files and maps NotFound
      // to NotFound, 0 to OtherError and every other code to NetworkError.
      switch (downloadResultParams.StatusCode)
      {
        case HttpStatusCode.OK:
          Result = true;
          CallbackParam = DialogCallbackParam.OK;
          break;
        default:
          Result = false;
          HrtfCommunicationAPI.Current.DeletePersonalizeFiles();
          switch (downloadResultParams.StatusCode)
          {
            case HttpStatusCode.NotFound:
              CallbackParam = DialogCallbackParam.NotFound;
              break;
            case 0:
              CallbackParam = DialogCallbackParam.OtherError;
              break;
            default:
              CallbackParam = DialogCallbackParam.NetworkError;
              break;
          }
          break;
      }
      CloseWindow = true;
    });
  }
  void HrtfDownloadingClosed(object sender, System.EventArgs e)
  {
    // Unsubscribes first so the handler runs once per hook-up even if ClosedWindow fires again.
    ClosedWindow -= HrtfDownloadingClosed;
    this.downloadingtokenSource.Cancel();
  }
  private int callbackNum = 0;
  void OnHrtfDownlodedCallback(HrtfResultParams resultParams)
  {
    // Each progress callback from GetHrtfDataAsync advances the counter; callbackNum is not reset
    // here, so it counts across this instance's lifetime.
    this.callbackNum++;
    this.DownloadingHRTFProgressValue = this.callbackNum * 100 / callbackAllNum;
  }

  private Action<HttpStatusCode?> hrtfWebView2Callback = null;
  public Action<System.Net.HttpStatusCode?> HrtfWebView2Callback
  {
    get => this.hrtfWebView2Callback;
    set => this.SetProperty(ref this.hrtfWebView2Callback, value);
  }

  private RelayCommand webview2LoadedCommand;

  public RelayCommand Webview2LoadedCommand
  {
    get => this.webview2LoadedCommand ??= new RelayCommand((_) =>
    {
      // Hooks the close handler and publishes the callback that the view invokes with an HTTP
      // status.
      ClosedWindow += HRTFWaitingForRedirectFromExBrowserClosed;
      HrtfWebView2Callback = OnHrtfWebview2Callback;
    });
  }

  void HRTFWaitingForRedirectFromExBrowserClosed(object sender, EventArgs e)
  {
    ClosedWindow -= HRTFWaitingForRedirectFromExBrowserClosed;
    // Only a Cancel outcome flags the login as cancelled; the OK and error paths set other
    // CallbackParam values before closing.
    if (this.CallbackParam == DialogCallbackParam.Cancel)
    {
      HrtfCommunicationAPI.Current.SetCancelUserLogin();
    }
  }

  private async void OnHrtfWebview2Callback(HttpStatusCode? statusCode)
  {
    // Cleared first so the callback takes effect only once per publication.
    HrtfWebView2Callback = null;
    if (statusCode == HttpStatusCode.OK)
    {
      var resultParams = await HrtfCommunicationAPI.Current.TryGetHrtfData();

      switch (resultParams.StatusCode)
      {
        case HttpStatusCode.OK:
          Result = true;
          CallbackParam = DialogCallbackParam.OK;
          break;
        default:
          Result = false;
          switch (resultParams.StatusCode)
          {
            case HttpStatusCode.NotFound:
              CallbackParam = DialogCallbackParam.NotFound;
              break;
            case 0:
              CallbackParam = DialogCallbackParam.OtherError;
              break;
            default:
              CallbackParam = DialogCallbackParam.NetworkError;
              break;
          }
          break;
      }
    }
    else
    {
      Result = false;
      // A null status also lands here and, since null does not equal 0, maps to NetworkError; only
      // 0 gives OtherError.
      CallbackParam = statusCode == 0 ? DialogCallbackParam.OtherError : DialogCallbackParam.NetworkError;
    }
    CloseWindow = true;
  }

  private RelayCommand step1BackButtonCommand;
  public RelayCommand Step1BackButtonCommand
  {
    get => this.step1BackButtonCommand ??= new RelayCommand((_) =>
    {
      Result = false;
      CallbackParam = DialogCallbackParam.Back;
      CloseWindow = true;
    });
  }

  private CancellationTokenSource hrtfStep2TokenSource = null;
  public RelayCommand hrtfStep2LoadedCommand;
  public RelayCommand HrtfStep2LoadedCommand
  {
    get => this.hrtfStep2LoadedCommand ??= new RelayCommand(async (_) =>
    {
      // Same pattern as the download step: HrtfStep2Closed cancels hrtfStep2TokenSource when the
      // window closes.
      ClosedWindow += HrtfStep2Closed;
      this.hrtfStep2TokenSource = new CancellationTokenSource();
      var hrtfStep2CancelToken = this.hrtfStep2TokenSource.Token;
      HrtfResultParams resultParams = await HrtfCommunicationAPI.Current.TryGetHrtfData();
      // While the service answers NotFound, the data is requested again every 3 seconds until
      // another status arrives.
      if (resultParams.StatusCode == HttpStatusCode.NotFound)
      {
        do
        {
          // Checked before and after the wait. Once the window has closed, the command returns
          // without setting Result or CloseWindow.
          if (hrtfStep2CancelToken.IsCancellationRequested) return;
          await Task.Run(() => Thread.Sleep(3000), hrtfStep2CancelToken);
          if (hrtfStep2CancelToken.IsCancellationRequested) return;
          resultParams = await HrtfCommunicationAPI.Current.TryGetHrtfData();
        } while (resultParams.StatusCode == HttpStatusCode.NotFound);

        switch (resultParams.StatusCode)
        {
          case HttpStatusCode.OK:
            Result = true;
            CallbackParam = DialogCallbackParam.OK;
            break;
          default:
            Result = false;
            // NotFound cannot reach this point because the loop only exits on another status.
            CallbackParam = resultParams.StatusCode == 0 ? DialogCallbackParam.OtherError : DialogCallbackParam.NetworkError;
            break;
        }
      }
      else
      {
        switch (resultParams.StatusCode)
        {
          case HttpStatusCode.OK:
            // An OK answer carries a modified time in ExParam. If it is missing, is not of this
            // type, or does not parse as a DateTime, the step ends with OtherError.
            var modifiedTimeParams = resultParams.ExParam as HrtfFileModifiedTimeParams;
            DateTime baseTime = default;
            bool result = modifiedTimeParams != null && DateTime.TryParse(modifiedTimeParams.modified_time, out baseTime);
            if (result == true)
            {
              // Waits, under the step's cancel token, for data newer than baseTime.
              var resultParams2 = await HrtfCommunicationAPI.Current.GetNewerHrtfDataPolling(hrtfStep2CancelToken, baseTime);
              switch (resultParams2.StatusCode)
              {
                case HttpStatusCode.OK:
                  Result = true;
                  CallbackParam = DialogCallbackParam.OK;
                  break;
                default:
                  Result = false;
                  CallbackParam = resultParams2.StatusCode == 0 ? DialogCallbackParam.OtherError : DialogCallbackParam.NetworkError;
                  break;
              }
            }
            else
            {
              Result = false;
              CallbackParam = DialogCallbackParam.OtherError;
            }
            break;
          default:
            Result = false;
            CallbackParam = resultParams.StatusCode == 0 ? DialogCallbackParam.OtherError : DialogCallbackParam.NetworkError;
            break;
        }
      }
      CloseWindow = true;
    });
  }

  private RelayCommand step2CancelButtonCommand;
  public RelayCommand Step2CancelButtonCommand
  {
    get => step2CancelButtonCommand ??= new RelayCommand((_) =>
    {
      // Default button is No; the dialog closes with Cancel only when StandardDialogResult is true
      // afterwards.
      ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_CANCEL_HRTF,"STR_CANCEL_HRTF"),
          MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.No);
      if (StandardDialogResult == true)
      {
        Result = false;
        CallbackParam = DialogCallbackParam.Cancel;
        CloseWindow = true;
      }
    });
  }
  private void HrtfStep2Closed(object sender, System.EventArgs e)
  {
    ClosedWindow -= HrtfStep2Closed;
    this.hrtfStep2TokenSource.Cancel();
  }

  public RelayCommand CompletedOKButtonCommand
  {
    // Unlike the cached commands above, this getter builds a new RelayCommand on every read.
    get => new RelayCommand((_) =>
     {
       Result = true;
       CallbackParam = DialogCallbackParam.OK;
       CloseWindow = true;
     });
  }

  public RelayCommand HyperLinkDialogOKButtonCommand
  {
    get => new RelayCommand((_) =>
    {
      Result = true;
      CallbackParam = DialogCallbackParam.OK;
      CloseWindow = true;
    });
  }
}
