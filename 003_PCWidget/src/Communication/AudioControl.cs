/*
 * Wraps a native volume and mute library and controls one audio device's endpoints through NAudio.
 * ASMControl forwards each call to the library and, when a read returns 0, copies the result into
 * its public fields. AudioControl sends all of its device work to one background STA dispatcher
 * thread, which the static constructor starts. SetDevice, which the constructor calls, must finish
 * its queued work first: it records the render endpoint GUIDs, may activate an ASMControl, and
 * binds the first capture endpoint's volume to MicVolume. StartMicTest then loops the microphone
 * to the default console render device until StopMicTest, a playback stop, or the five-minute
 * timer ends it.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.Communication
{
    /// <summary>
    /// Each Get method returns the native status code and updates its public fields only when that
    /// code is 0, so a failed read leaves the previous values in place.
    /// </summary>
    public class ASMControl
    {
        /// <summary>
        /// These fields start at 0 and hold the last values that GetVolumeLevelRange and
        /// GetVolumeLevel read successfully.
        /// </summary>
        public float fMinLevelDB = 0.0F;
        public float fMaxLevelDB = 0.0F;
        public float fStepping = 0.0F;
        public float fLevelDB = 0.0F;
        /// <summary>
        /// Only GetMute writes this field; SetMute does not update it.
        /// </summary>
        public bool bMute = false;
        /// <summary>
        /// The wrappers below treat a return value of 0 as success and any other value as failure.
        /// </summary>
        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmActivate([MarshalAs(UnmanagedType.LPWStr)]string s);

        [DllImport("AudioSuperMix.dll")]
        private static extern void AsmRelease();

        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmGetVolumeLevelRange(IntPtr pfMinLevelDB, IntPtr pfMaxLevelDB, IntPtr pfStepping);

        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmGetVolumeLevel(IntPtr pfLevelDB);

        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmSetVolumeLevel(float fLevelDB);

        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmGetMute(IntPtr pbMute);

        /// <summary>
        /// The mute flag crosses as a Char; SetMute sends only 1 or 0.
        /// </summary>
        [DllImport("AudioSuperMix.dll")]
        private static extern int AsmSetMute(System.Char bMute);

        /// <summary>
        /// The string is marshalled as a wide string; SetDevice passes an endpoint FriendlyName and
        /// treats 0 as a successful activation.
        /// </summary>
        public int Activate(string s)
        {
            return AsmActivate(s);
        }
        /// <summary>
        /// AudioControl calls this during Dispose, on its dispatcher thread.
        /// </summary>
        public void Release()
       {
       		 AsmRelease();
       }

        /// <summary>
        /// The library writes into three unmanaged buffers, one float each; the values are copied
        /// into the fields only on 0, and the buffers are freed on every path.
        /// </summary>
        public int GetVolumeLevelRange()
        {
            float[] minLevelDBArray = new float[1];
            float[] maxLevelDBArray = new float[1];
            float[] steppingArray = new float[1];
            IntPtr pfMinLevelDB, pfMaxLevelDB, pfStepping;
            pfMinLevelDB = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(float)));
            pfMaxLevelDB = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(float)));
            pfStepping = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(float)));
            int nRet = AsmGetVolumeLevelRange(pfMinLevelDB, pfMaxLevelDB, pfStepping);
            // On a non-zero status the buffers are not read, so the fields keep whatever they held
            // before.
            if (0 == nRet) {
                Marshal.Copy(pfMinLevelDB, minLevelDBArray, 0, 1);
                Marshal.Copy(pfMaxLevelDB, maxLevelDBArray, 0, 1);
                Marshal.Copy(pfStepping, steppingArray, 0, 1);
                fMinLevelDB = minLevelDBArray[0];
                fMaxLevelDB = maxLevelDBArray[0];
                fStepping = steppingArray[0];
            }
            // The buffers are freed whether or not the call succeeded, so a failing call does not
            // leak them.
            Marshal.FreeCoTaskMem(pfMinLevelDB);
            Marshal.FreeCoTaskMem(pfMaxLevelDB);
            Marshal.FreeCoTaskMem(pfStepping);
            return nRet;
        }
        /// <summary>
        /// Uses the same allocate, call, copy-on-0, free sequence as GetVolumeLevelRange, for a
        /// single value stored in fLevelDB.
        /// </summary>
        public int GetVolumeLevel()
        {
            float[] fVolume = new float[1];
            IntPtr pfLevelDB;
            pfLevelDB = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(float)));
            int nRet = AsmGetVolumeLevel(pfLevelDB);
            if (0 == nRet) {
                Marshal.Copy(pfLevelDB, fVolume, 0, 1);
                fLevelDB = fVolume[0];
            }
            Marshal.FreeCoTaskMem(pfLevelDB);
            return nRet;
        }
        /// <summary>
        /// The dB value is passed through as given; it is not clamped to fMinLevelDB..fMaxLevelDB
        /// here.
        /// </summary>
        public int SetVolumeLevel(float level)
        {
            return AsmSetVolumeLevel(level);
        }
        /// <summary>
        /// Reads one byte from the returned buffer; only the exact value 1 maps to true.
        /// </summary>
        public int GetMute()
        {
            byte[] nMute = new byte[1];
            IntPtr pbMute;
            pbMute = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(System.Char)));
            int nRet = AsmGetMute(pbMute);
            if (0 == nRet) {
                Marshal.Copy(pbMute, nMute, 0, 1);
                // A byte of 1 gives true, while 0 or any other value such as 2 gives false.
                if (nMute[0] == 1) {
                    bMute = true;
                } else {
                    bMute = false;
                }
            }
            Marshal.FreeCoTaskMem(pbMute);
            return nRet;
        }
        public int SetMute(bool mute)
        {
            System.Char nMute;
            if (mute) {
                nMute = (System.Char)1;
            } else {
                nMute = (System.Char)0;
            }
            return AsmSetMute(nMute);
        }
    }


    /// <summary>
    /// Raises property change notifications through ObservableObject, and runs every device
    /// operation on the shared audioControlDispatcher thread.
    /// </summary>
    public class AudioControl : Utility.ObservableObject, IDisposable
    {
        /// <summary>
        /// This field is static and shared by all instances. It stays null until the static
        /// constructor's thread publishes its dispatcher, and SetDevice waits for that to happen.
        /// </summary>
        private static Dispatcher audioControlDispatcher = null;
        /// <summary>
        /// The endpoint volume of the current capture device; MicVolume writes to it and its
        /// notifications update micVolume.
        /// </summary>
        private AudioEndpointVolume captureVolume = null;
        private MMDevice capture = null, render = null;
        /// <summary>
        /// waveIn and wavePlayer are non-null only while a mic test is running.
        /// </summary>
        private IWaveIn waveIn = null;
        private IWavePlayer wavePlayer = null;
        /// <summary>
        /// This is set only when a render endpoint both activates and returns a volume range
        /// successfully. SetDevice does not clear it, so an earlier instance stays when no endpoint
        /// activates.
        /// </summary>
        public ASMControl ASMControl { get; private set; }
        private bool disposed = false;
        private bool hasMic = false;
        public bool HasMic
        {
            get { return hasMic; }
            private set { SetProperty(ref hasMic, value); }
        }

        /// <summary>
        /// The microphone volume as a percentage, in the range 0 to HEAD.
        /// </summary>
        private int micVolume = 100;
        public int MicVolume
        {
            get { return micVolume; }
            set
            {
                // The value is clamped first: for example, 130 becomes 100 and -5 becomes 0.
                value = Math.Min(Math.Max(0, value), HEAD);

                // The device is written only when the value actually changed and a capture
                // endpoint is bound. The scalar is value/100, so 75 becomes 0.75.
                if (SetProperty(ref micVolume, value))
                {
                    if (captureVolume != null)
                    {
                        Model.Logger.Current.MdrSetting(Model.Logger.TRIGGER_CHANGING, Model.MdrSettingItem.micVolume, value.ToString());
                        // The NotificationGuid assigned in SetDevice lets the notification handler
                        // skip changes that carry that context.
                        captureVolume.MasterVolumeLevelScalar = (float)value / (float)100;
                    }
                }
            }
        }

        private bool micTesting = false;
        public bool MicTesting
        {
            get { return micTesting; }
            // MicTesting is set only inside StartMicTest and StopMicTest; the log entry is written
            // only on a real change.
            private set
            {
                if (SetProperty(ref micTesting, value))
                {
                    Model.Logger.Current.MdrSetting(Model.Logger.TRIGGER_CHANGING, Model.MdrSettingItem.micTest, value ? "start" : "stop");
                }
            }
        }

        public string GameGuid { get; private set; }
        public string ChatGuid { get; private set; }

        private string micGuid = null;
        public string MicGuid
        {
            get { return micGuid; }
            private set { SetProperty(ref micGuid, value); }
        }
        /// <summary>
        /// Returns the part of the ID from the second "{" onward. For example,
        /// "{0.0.1.00000000}.{abc}" finds "}.{" at 15 and Substring(17) gives "{abc}". It returns
        /// null for a null ID, when there is no match, or when the match is at index 0.
        /// </summary>
        private string GetGuid(string deviceID)
        {
            if (deviceID != null)
            {
                var index = deviceID.IndexOf("}.{");
                if (index > 0)
                {
                    return deviceID.Substring(index + 2);
                }
            }
            return null;
        }

        /// <summary>
        /// The latency, in milliseconds, used for both the WASAPI capture and the WASAPI output of
        /// the mic test.
        /// </summary>
        private const int LATENCY = 500;
        private const int HEAD = 100;

        /// <summary>
        /// Starts one STA thread that runs a dispatcher loop for all instances. Because the thread
        /// is a background thread, it does not keep the process alive.
        /// </summary>
        static AudioControl()
        {
            var thread = new System.Threading.Thread(() =>
            {
                audioControlDispatcher = Dispatcher.CurrentDispatcher;
                // Installs a dispatcher synchronization context so that code on this thread using
                // SynchronizationContext.Current posts back to the same dispatcher.
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(audioControlDispatcher));
                Dispatcher.Run();
            })
            {
                Name = "AudioControlThread"
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// SetDevice creates this timer on the dispatcher thread, so its Tick handler runs there
        /// too.
        /// </summary>
        DispatcherTimer micTestAutoOffTimer = null;
        readonly TimeSpan MIC_TEST_AUTO_OFF_TIME = new TimeSpan(0, 5, 0);

        /// <summary>
        /// Setup is asynchronous: the constructor returns before the device is bound, and action
        /// runs on the dispatcher thread once setup is done.
        /// </summary>
        public AudioControl(AudioEndpointInfo[] endpoints, string id, Action<AudioControl> action = null)
        {
            SetDevice(endpoints, id, action);
        }

        /// <summary>
        /// Render endpoints whose name contains "Chat" set ChatGuid; any other render endpoint sets
        /// GameGuid and may create an ASMControl. When several match, the last one wins. The first
        /// capture endpoint becomes the microphone.
        /// </summary>
        public void SetDevice(AudioEndpointInfo[] endpoints, string id, Action<AudioControl> action = null)
        {
            // Spins in 1 ms steps until the static thread has published its dispatcher.
            while (audioControlDispatcher == null)
            {
                Thread.Sleep(1);
            }

            audioControlDispatcher.InvokeAsync(() =>
            {
                // Both GUIDs are reset first, so a device without a matching endpoint leaves them
                // null.
                GameGuid = null;
                ChatGuid = null;
                foreach (var endpoint in endpoints.Where(x => x.DataFlow == DataFlow.Render))
                {
                    if (endpoint.FriendlyName.Contains("Chat"))
                    {
                        ChatGuid = GetGuid(endpoint.DeviceID);
                    }
                    else
                    {
                        GameGuid = GetGuid(endpoint.DeviceID);
                        try
                        {
                            if (AudioDeviceEnumerator.IsAsmNeeded(id))
                            {
                                var asm = new ASMControl();
                                // Tries every render endpoint, chat ones included, and keeps the
                                // first that activates; this block runs once for each non-chat
                                // render endpoint.
                                foreach (var e in endpoints)
                                {
                                    // Because of short-circuiting, the range is read only after
                                    // Activate returns 0.
                                    if (e.DataFlow == DataFlow.Render && asm.Activate(e.FriendlyName) == 0 && asm.GetVolumeLevelRange() == 0)
                                    {
                                        ASMControl = asm;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Model.Logger.Current.Exception(e);
                        }
                    }
                }

                // This is null when the device has no capture endpoint.
                string micId = endpoints.FirstOrDefault(x => x.DataFlow == DataFlow.Capture)?.DeviceID;
                HasMic = AudioDeviceEnumerator.HasMic(id);
                // If a microphone was bound before and is now gone, any running test is stopped
                // and its timer dropped.
                if (!string.IsNullOrEmpty(MicGuid) && string.IsNullOrEmpty(micId))
                {
                    StopMicTest();
                    micTestAutoOffTimer = null;
                }
                // The handler is detached from the old endpoint before it is replaced, so
                // notifications from the old device no longer change micVolume.
                if (captureVolume != null)
                {
                    captureVolume.OnVolumeNotification -= AudioEndpointVolume_OnVolumeNotification;
                    captureVolume = null;
                }
                capture?.Dispose();
                capture = null;
                MicGuid = null;
                if (!string.IsNullOrEmpty(micId))
                {
                    MicGuid = GetGuid(micId);
                    // A new timer is created each time a microphone is bound; its tick ends the
                    // test after MIC_TEST_AUTO_OFF_TIME.
                    micTestAutoOffTimer = new DispatcherTimer();
                    micTestAutoOffTimer.Interval = MIC_TEST_AUTO_OFF_TIME;
                    micTestAutoOffTimer.Tick += (s, e) =>
                    {
                        StopMicTest();
                    };

                    using (var mmDeviceEnumerator = new MMDeviceEnumerator())
                    {
                        capture = mmDeviceEnumerator.GetDevice(micId);
                        try
                        {
                            captureVolume = capture.AudioEndpointVolume;
                            // Writes the field directly, which skips the setter's clamp, device
                            // write and change notification. For example, a scalar of 0.456 gives
                            // 45.6, which rounds to 46.
                            micVolume = (int)Math.Round(captureVolume.MasterVolumeLevelScalar * 100);
                            Model.Logger.Current.MdrSetting(Model.Logger.TRIGGER_OBTAINED, Model.MdrSettingItem.micVolume, micVolume.ToString());
                            // A fresh GUID marks this instance's own volume writes for the
                            // notification handler.
                            captureVolume.NotificationGuid = Guid.NewGuid();
                            captureVolume.OnVolumeNotification += AudioEndpointVolume_OnVolumeNotification;

                        }
                        catch (COMException e)
                        {
                            Model.Logger.Current.Exception(e);
                        }
                    }
                }

                // Runs last, after all endpoints are bound, on the dispatcher thread.
                if (action != null)
                {
                    action(this);
                }
            });
        }

        /// <summary>
        /// The finalizer only marks the object disposed; the devices are released only through
        /// Dispose().
        /// </summary>
        ~AudioControl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The cleanup runs synchronously on the dispatcher thread. The disposed flag turns any
        /// later call into a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    audioControlDispatcher?.Invoke(() =>
                    {
                        StopMicTest();
                        if (captureVolume != null)
                        {
                            captureVolume.OnVolumeNotification -= AudioEndpointVolume_OnVolumeNotification;
                            captureVolume = null;
                        }
                        capture?.Dispose();
                        capture = null;
                        ASMControl?.Release();
                        ASMControl = null;
                    });
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Builds the chain capture, then WaveInProvider, then a float-to-16-bit conversion for
        /// IEEE float input, then CustomWaveProvider with HEAD, then mono-to-stereo for one
        /// channel, then WasapiOut. It runs synchronously and does nothing without a mic or while a
        /// test is already running.
        /// </summary>
        public void StartMicTest()
        {
            if (HasMic && !MicTesting)
            {
                audioControlDispatcher.Invoke(() =>
                {
                    try
                    {
                        // Captures from the capture device bound in SetDevice, using event-driven
                        // mode.
                        waveIn = new WasapiCapture(capture, true, LATENCY);
                        IWaveProvider wavProvider = new WaveInProvider(waveIn);
                        if (wavProvider.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                        {
                            wavProvider = new WaveFloatTo16Provider(wavProvider);
                        }

                        wavProvider = new CustomWaveProvider(wavProvider, HEAD);

                        // fix for mono
                        if (wavProvider.WaveFormat.Channels == 1)
                        {
                            // MonoToStereoProvider16 expects 16-bit input, which is why the float
                            // conversion happens first.
                            wavProvider = new MonoToStereoProvider16(wavProvider);
                        }

                        using (var mmDeviceEnumerator = new MMDeviceEnumerator())
                        {
                            // The default console render device is looked up on each start, so a
                            // restart picks up a new default.
                            render = mmDeviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console);
                        }
                        wavePlayer = new WasapiOut(render, AudioClientShareMode.Shared, true, LATENCY);
                        // Any stop in playback tears down the whole test.
                        wavePlayer.PlaybackStopped += WavePlayer_PlaybackStopped;

                        // Init must be called before recording and playback start.
                        wavePlayer.Init(wavProvider);

                        waveIn.StartRecording();
                        wavePlayer.Play();
                        MicTesting = true;
                        micTestAutoOffTimer.Start();
                    }
                    catch (Exception e)
                    {
                        // Logs the error, and StopMicTest releases whichever objects were already
                        // created.
                        Model.Logger.Current.Exception(e);
                        StopMicTest();
                    }
                });
            }
        }

        /// <summary>
        /// Runs synchronously and can be called repeatedly; each object is checked for null. It is
        /// also called from SetDevice, Dispose and the timer, all of which already run on the
        /// dispatcher thread.
        /// </summary>
        public void StopMicTest()
        {
            audioControlDispatcher.Invoke(() =>
            {
                micTestAutoOffTimer?.Stop();

                if (wavePlayer != null)
                {
                    wavePlayer.Stop();
                    wavePlayer.Dispose();
                    wavePlayer = null;
                }

                if (render != null)
                {
                    render.Dispose();
                    render = null;
                }

                if (waveIn != null)
                {
                    waveIn.StopRecording();
                    waveIn.Dispose();
                    waveIn = null;
                }

                // This is set even if no test was running; the setter logs only when the value
                // changes.
                MicTesting = false;
            });
        }

        /// <summary>
        /// Restarts a running test only when the default console render device changes. The restart
        /// is queued at ApplicationIdle so that it runs after the stop has finished.
        /// </summary>
        public void DefaultDeviceChanged(object sender, DefaultDeviceChangedEventArgs e)
        {
            if (MicTesting && e.DataFlow == DataFlow.Render && e.Role == Role.Console)
            {
                audioControlDispatcher.InvokeAsync(() =>
                {
                    StopMicTest();
                    audioControlDispatcher.InvokeAsync(() =>
                    {
                        StartMicTest();
                    }, DispatcherPriority.ApplicationIdle);
                });
            }
        }

        /// <summary>
        /// Ignores notifications whose context matches this instance's NotificationGuid. Otherwise
        /// it updates the field and raises MicVolume without writing back to the device.
        /// </summary>
        private void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        {
            if (!captureVolume.NotificationGuid.Equals(data.EventContext))
            {
                // For example, a MasterVolume of 0.304 gives 30.4, which rounds to 30.
                var micVolume = (int)Math.Round(data.MasterVolume * 100);
                if (SetProperty(ref this.micVolume, micVolume, nameof(MicVolume)))
                {
                    Model.Logger.Current.MdrSetting(Model.Logger.TRIGGER_CHANGING, Model.MdrSettingItem.micVolume, micVolume.ToString());
                }
            }
        }

        private void WavePlayer_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Any end of playback runs the full teardown, including stopping the capture.
            StopMicTest();
        }
    }
}
