/*
 * Keeps the shared list of per-application sync settings, loads it once from a JSON file in the
 * user's roaming application-data folder and writes it back. It also applies the matching mouse,
 * keyboard, sound and monitor profiles when an application comes to the foreground. Save writes
 * only after Load has run, because both check the isLoaded flag. SetAppProfile finds the entry for
 * an application and confirms that its process is running and that it is the recorded foreground
 * app. It then passes the stored profiles to the device view models held in AppSyncViewModel's
 * static properties. The device and profile-collection handlers update each entry's
 * connected-device state or re-resolve its selections, falling back to the "-" defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.IO;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;



using PCWidget.Communication;
using PCWidget.Model;
using Windows.Foundation.Diagnostics;


using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;
using YamlDotNet.Core;

namespace PCWidget.ViewModel
{
	public static class AppSyncData {
		/// <summary>
		/// Last path reported with isForegroundAppChanged set to true. Reporting the same path
		/// again is ignored, and IsForegroundApp requires a match with this value.
		/// </summary>
		private static string foregroundAppPath = string.Empty;
		/// <summary>
		/// The same instance is exposed by AppSyncViewModel.SyncSetCollection, which saves the file
		/// on every change to this collection.
		/// </summary>
		public static readonly ObservableCollection<AppSyncAppSetting> Current = [];
		/// <summary>
		/// Entries here are merged with Current on Save and go through the same duplicate and
		/// empty-path filtering.
		/// </summary>
		internal static readonly List<AppSyncSaveData> AppFileNotExistList = [];
		/// <summary>
		/// Display name shared by the default profiles and by the "unselected" preset item in
		/// AppSyncMonitorSetting.
		/// </summary>
		internal static readonly string DEFAULT_PROFILE_NAME = "-";
		/// <summary>
		/// Fallback selection used when an entry's saved mouse profile number matches no profile in
		/// the live collection.
		/// </summary>
		internal static readonly MouseProfile DEFAULT_MOUSE_PROFILE = new()
		{
			ProfileName = new KeyboardParam.ProfileNameElement { ProfileName = DEFAULT_PROFILE_NAME },
			Profile = PROFILE.ONE, 
			Model = string.Empty
		};
		internal static readonly MouseProfileCollection DEFAULT_MOUSE_PROFILE_COLLECTION = new()
		{
			AppSyncData.DEFAULT_MOUSE_PROFILE
		};
		internal static readonly KeyboardProfile DEFAULT_KEYBOARD_PROFILE = new()
		{
			ProfileName = new KeyboardParam.ProfileNameElement { ProfileName = DEFAULT_PROFILE_NAME },
			Profile = PROFILE.ONE, 
			Model = string.Empty
		};
		internal static readonly KeyboardProfileCollection DEFAULT_KEYBOARD_PROFILE_COLLECTION = [
			AppSyncData.DEFAULT_KEYBOARD_PROFILE
		];
		/// <summary>
		/// Assigned by SoundProfileCollectionChanged when an entry's selected sound profile is no
		/// longer in its HeadsetProfiles.
		/// </summary>
		internal static readonly SoundProfile DEFAULT_SOUND_PROFILE = new(null,
			DEFAULT_PROFILE_NAME);
		internal static readonly SoundProfileCollection DEFAULT_SOUND_PROFILE_COLLECTION = new()
		{
			AppSyncData.DEFAULT_SOUND_PROFILE
		};
		/// <summary>
		/// Set before the file is read, so Load runs at most once even if reading throws. Save is
		/// enabled from that point on.
		/// </summary>
		private static bool isLoaded = false;
		private static readonly string filePath =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				@"Sony\INZONE Hub\AppSync.json");
		/// <summary>
		/// Reading is lenient: it accepts trailing commas, comments, numbers written as strings and
		/// property names in any case. Writing is indented and leaves non-ASCII text unescaped.
		/// </summary>
		private static readonly JsonSerializerOptions jsonOptions = new()
		{
			AllowTrailingCommas = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			PropertyNameCaseInsensitive = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			WriteIndented = true
		};

		public static void Load() {
			try
			{
				if (!isLoaded)
				{
					isLoaded = true;
					if (File.Exists(filePath))
					{
						var jsonAppSyncSets = JsonSerializer.Deserialize<AppSyncSaveData[]>(File.ReadAllText(filePath, System.Text.Encoding.UTF8), jsonOptions);
						// If the file holds the JSON literal null, this loop throws. The catch
						// below logs the exception, and Current keeps whatever it already had.
						foreach (var jsonAppSyncSet in jsonAppSyncSets!)
						{
							// Only the first record for each AppPath is added. For example, two
							// records for the same path yield one entry, and a path already in
							// Current is skipped.
							if (!Current.Any(currentAppSyncSet => currentAppSyncSet.AppPath == jsonAppSyncSet.AppPath))
							{
								Current.Add(new AppSyncAppSetting(jsonAppSyncSet));
							}
						}
					}
					Logger.Current.ApplicationSetting(Logger.TRIGGER_OBTAINED,
						ApplicationSettingItem.appSyncNum, Current.Count.ToString()); // NOI18N
				}
			}
			catch (Exception ex)
			{
				Logger.Current.Exception(ex);
			}
		}

		public static void Save()
		{
			try
			{
				if (isLoaded)
				{
					// Combines the live settings with AppFileNotExistList and drops repeated
					// items. Entries with a null or empty AppPath are then removed, so they are
					// never written.
					var data = Current.Select(appSetting => appSetting.saveData).Concat(AppFileNotExistList).Distinct().ToList();
					data.RemoveAll(data => string.IsNullOrEmpty(data.AppPath));
					var jsonData = JsonSerializer.Serialize(data.ToArray(), jsonOptions);
					var directoryName = Path.GetDirectoryName(filePath);
					// Creates the folder on the first save, because File.WriteAllText does not
					// create missing directories.
					if (!Directory.Exists(directoryName)) {
						Directory.CreateDirectory(directoryName!);
					}
					File.WriteAllText(filePath, jsonData, System.Text.Encoding.UTF8);
				}
			}
			catch (Exception ex)
			{
				Logger.Current.Exception(ex);
			}
		}

		public static string? CurrentMouse { get; set; } = null;

		public static string? CurrentKeyboard { get; set; } = null;

		public static string? CurrentHeadSet { get; set; } = null;

		public static IEnumerable<MonitorDeviceTab>? CurrentMonitors { get; set; } = null;

		/// <summary>
		/// When AppPath equals AppExePath, the entry matches only the exact full path. Otherwise
		/// AppExePath is compared with the file name alone, so "game.exe" matches that executable
		/// in any folder.
		/// </summary>
		private static bool IsCurrentAppHasProfile(string appPath, AppSyncAppSetting appSync)
        {
			bool ret = false;
			if (string.IsNullOrEmpty(appSync.AppPath) || string.IsNullOrEmpty(appPath))
			{
				return ret;
			}

			if (appSync.AppPath.Equals(appSync.AppExePath))
			{
				if (appSync.AppPath == appPath)
				{
					ret = true;
				}
			}
			else
			{
				if (appSync.AppExePath == Path.GetFileName(appPath))
				{
					ret = true;
				}
			}
			return ret;
		}

		/// <summary>
		/// Foreground notifications pass true and return early when the path has not changed, so
		/// profiles are not re-applied for the same app. Other callers pass false: they save first
		/// when the path is non-empty and always re-apply.
		/// </summary>
		public static void SetAppProfile(string appPath, bool isForegroundAppChanged = false)
		{
			if (isForegroundAppChanged)
			{
                if (foregroundAppPath != appPath) 
				{
					foregroundAppPath = appPath; 
				}
				else 
				{
					return;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(appPath))
				{
					AppSyncData.Save();
				}
			}

			// Profiles are pushed only when an entry matches, a process with that name is running,
			// and appPath is the recorded foreground path.
			if (IsForegroundApp(appPath, out var findAppSync))
			{
				if (findAppSync.SelectedMouseProfile != null) {
					// The profile is matched by its Profile slot number, so the instance taken
					// from MouseProfileCollection.Current is assigned rather than the entry's own
					// copy.
					var mouseProfile = MouseProfileCollection.Current.FirstOrDefault(x =>
						x.Profile == findAppSync.SelectedMouseProfile?.Profile);
					if (mouseProfile != null)
					{
						// The main view model is notified and the device view model is reset
						// before CurrentProfile is assigned.
						AppSyncViewModel.mainViewModel.NotifyProfileChanged(DEVICE_TYPE.Mouse);
						AppSyncViewModel.mainViewModel.ResetSaveButtonEnabled(false);
						AppSyncViewModel.mouseViewModel.ResetProfile();
						AppSyncViewModel.mouseViewModel.CurrentProfile = mouseProfile;
					}
				}
				if (findAppSync.SelectedKeyboardProfile != null) {
					var keyboardProfile = KeyboardProfileCollection.Current.FirstOrDefault(x =>
						x.Profile == findAppSync.SelectedKeyboardProfile?.Profile);
					if (keyboardProfile != null)
					{
						AppSyncViewModel.mainViewModel.NotifyProfileChanged(DEVICE_TYPE.Keyboard);
						AppSyncViewModel.mainViewModel.ResetSaveButtonEnabled(true);
						AppSyncViewModel.keyboardViewModel.ResetProfile();
						AppSyncViewModel.keyboardViewModel.CurrentProfile = keyboardProfile;
					}
				}
				if (findAppSync.SelectedSoundProfile != null) {
					// Sound profiles are matched by ProfileID rather than by slot number.
					var soundProfile = SoundProfileCollection.Current.FirstOrDefault(x =>
						x.ProfileID == findAppSync.SelectedSoundProfile?.ProfileID);
					if (soundProfile != null) {
						AppSyncViewModel.soundQualitySettingsViewModel.SoundProfile = soundProfile;
                    }
				}

				// Monitor presets are applied whether or not any device profile above was found.
				SetMonitorPresetMode(findAppSync);
            }
		}

		/// <summary>
		/// Each device handler records the new device name, then asks every entry to recheck its
		/// connected devices. The monitor handler passes true instead of false.
		/// </summary>
		public static void MouseDeviceChanged(string name)
		{
			CurrentMouse = name;
			foreach (var appSync in AppSyncData.Current)
			{
				appSync.CheckConnectedDevice(false);
			}
		}

		public static void KeyboardDeviceChanged(string name)
		{
			CurrentKeyboard = name;
			foreach (var appSync in AppSyncData.Current)
			{
				appSync.CheckConnectedDevice(false);
			}
		}

		public static void HeadsetDeviceChanged(string name)
		{
			CurrentHeadSet = name;
			foreach (var appSync in AppSyncData.Current)
			{
				appSync.CheckConnectedDevice(false);
			}
		}

		/// <summary>
		/// Only mouse and keyboard profile collections are handled, and other senders are ignored.
		/// For each entry, the profile list is refreshed and the selection is re-resolved from the
		/// saved profile number, falling back to the default.
		/// </summary>
		public static void KeyboardMouseProfileCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			foreach (var appSync in AppSyncData.Current)
			{
				if (sender is MouseProfileCollection ||
				    sender is KeyboardProfileCollection)
				{
					if (sender is MouseProfileCollection mProfile)
					{
						appSync.RaisePropertyChanged("MouseProfiles");
						appSync.SelectedMouseProfile = mProfile.FirstOrDefault(m => m.Profile == appSync.saveData.MouseProfileNumber) ?? AppSyncData.DEFAULT_MOUSE_PROFILE;
					}
					else if (sender is KeyboardProfileCollection kProfile)
					{
						appSync.RaisePropertyChanged("KeyboardProfiles");
						appSync.SelectedKeyboardProfile = kProfile.FirstOrDefault(m => m.Profile == appSync.saveData.KeyboardProfileNumber) ?? AppSyncData.DEFAULT_KEYBOARD_PROFILE;
					}
				}
			}
		}

		public static void SoundProfileCollectionChanged()
		{
			foreach (var appSync in AppSyncData.Current)
			{
				// The selection is reset to the default when HeadsetProfiles no longer contains
				// it, and the list is then refreshed.
				if (!appSync.HeadsetProfiles.Any(h => h.Equals(appSync.SelectedSoundProfile)))
				{
					appSync.SelectedSoundProfile = AppSyncData.DEFAULT_SOUND_PROFILE;
				}
				appSync.RaisePropertyChanged("HeadsetProfiles");
			}
		}

		public static void MonitorDeviceChanged(IEnumerable<MonitorDeviceTab> monitors)
		{
            AppSyncData.CurrentMonitors = monitors;
            foreach (var appSync in AppSyncData.Current)
            {
                appSync.CheckConnectedDevice(true);
            }
        }

		/// <summary>
		/// The process lookup uses the file name without its extension, so "game.exe" searches for
		/// processes named "game".
		/// </summary>
		private static bool IsForegroundApp(string appPath, out AppSyncAppSetting findAppSync)
		{
            findAppSync = AppSyncData.Current.FirstOrDefault(appSync => IsCurrentAppHasProfile(appPath, appSync));
			return findAppSync != null
			       && Process.GetProcessesByName(Path.GetFileNameWithoutExtension(appPath)).Length > 0
			       && AppSyncData.foregroundAppPath == appPath;
        }

		/// <summary>
		/// Presets are re-applied for the foreground app. If that returns true, the picture-mode
		/// page refresh is skipped; otherwise every current monitor's page is refreshed.
		/// CurrentMonitors must already be set by MonitorDeviceChanged, or the loop throws.
		/// </summary>
		public static void MonitorHdrStatusChanged()
		{
			bool isReceivedResponse = true;
			if (IsForegroundApp(foregroundAppPath, out var findAppSync)) {
				isReceivedResponse = !SetMonitorPresetMode(findAppSync);
			}

			if (isReceivedResponse) {
				foreach (var monitor in CurrentMonitors!) {
					GetPictureModeSettingPageHdrStatusChanged(monitor);
				}
			}
		}

		/// <summary>
		/// For each saved monitor setting with a selected SDR or HDR preset, the preset is
		/// requested on every connected monitor of the same model. ret stays false when nothing is
		/// selected or no monitor matches.
		/// </summary>
		private static bool SetMonitorPresetMode(AppSyncAppSetting appSyncSetting)
		{
			bool ret = false;
			if (appSyncSetting.MonitorSettingCollection.Any()) {
				Parallel.ForEach(appSyncSetting.MonitorSettingCollection, setting =>
				{
					if (setting.SdrPresetModeValue.HasValue)
					{
						if (setting.SdrPresetModeValue.Value != PRESET_MODES.UNSELECTED)
						{
							Parallel.ForEach(CurrentMonitors!.Where(m => m.Model == setting.Model), monitor =>
								{
									ret = SetMonitorPresetMode(appSyncSetting, setting, monitor, false);
								});
						}
					}
					if (setting.HdrPresetModeValue.HasValue)
					{
						if (setting.HdrPresetModeValue.Value != PRESET_MODES.UNSELECTED)
						{
							Parallel.ForEach(CurrentMonitors!.Where(m => m.Model == setting.Model), monitor =>
								{
									ret = SetMonitorPresetMode(appSyncSetting, setting, monitor, true);
								});
						}
					}
				});
			}
			return ret;
		}

		/// <summary>
		/// Reads the monitor's current preset first. Only on a successful read, and only when the
		/// monitor's HDR state equals isHDR, is the stored preset written. ret is true only if that
		/// callback has already run with success by the time GetFeature returns.
		/// </summary>
		private static bool SetMonitorPresetMode(AppSyncAppSetting appSyncSetting, 
			AppSyncMonitorSetting monitorSetting, MonitorDeviceTab monitor,
			bool isHDR)
		{
			bool ret = false;

			AppSyncViewModel.monitorDeviceCommunication
            .GetFeature(nameof(PRESET_MODES),
		        monitor, (result, resultCommand) => {
				    if (result == MccsCommandResult.Success && monitor.IsHDR == isHDR)
					{
						SetMonitorPresetMode(monitor,
							isHDR ?
							monitorSetting.HdrPresetModeValue!.Value :
							monitorSetting.SdrPresetModeValue!.Value);
						OutputMonitorLog(appSyncSetting, monitorSetting, monitor, isHDR);
						ret = true;
				    }
				});
			return ret;
		}

		/// <summary>
		/// The enum value is sent as a 16-bit feature value. A successful write refreshes the
		/// picture adjustment for the device named in the response, and exceptions thrown by
		/// SetFeature are logged.
		/// </summary>
		private static void SetMonitorPresetMode(MonitorDeviceTab monitor, PRESET_MODES preset)
		{
            try
            {
                AppSyncViewModel.monitorDeviceCommunication.SetFeature(
                    nameof(PRESET_MODES), monitor, Convert.ToUInt16(preset),
                    (MccsCommandResult result, MccsCommand resultCommand) =>
                    {
                        if (result == MccsCommandResult.Success)
                        {
                            GetPictureAdjustment(resultCommand.TargetDevice);
                        }
                    });
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
		}

		/// <summary>
		/// Builds, on the UI thread, the chosen preset's display text with " (HDR)" or " (SDR)"
		/// appended, using an empty name when no item matches, for example "Standard (SDR)".
		/// </summary>
		private static void OutputMonitorLog(AppSyncAppSetting appSetting, 
			AppSyncMonitorSetting monitorSetting, MonitorDeviceTab monitor, bool isHdr)
		{
			Application.Current.Dispatcher.InvokeAsync(() => {
				string? presetString = null;
				if (isHdr) {
					presetString = monitorSetting.HdrPresetModeEnumItems.FirstOrDefault(h => (h.Value as PRESET_MODES?) == monitorSetting.HdrPresetModeValue)?.Text;
				}
				else {
					presetString = monitorSetting.SdrPresetModeEnumItems.FirstOrDefault(h => (h.Value as PRESET_MODES?) == monitorSetting.SdrPresetModeValue)?.Text;
				}
				if (presetString == null)
				{
					presetString = string.Empty;
				}
				presetString += isHdr ? " (HDR)" : " (SDR)";
			});
        }
		
		/// <summary>
		/// The flag is cleared for every monitor, but the view model reloads only when this monitor
		/// is selected and the display-settings tab is open.
		/// </summary>
		private static void GetPictureAdjustment(MonitorDeviceTab monitor)
        {
            monitor.ReadPictureAdjustmentSettings = false;
            if (monitor.Equals(AppSyncViewModel.mainViewModel.SelectedMonitorDevice)) {
				if (AppSyncViewModel.mainViewModel.SelectedMenuItem?.MenuTabType == MENU_TAB_TYPES.MONITOR_DISPLAY_SETTINGS) {
					AppSyncViewModel.pictureModeSettingsViewModel.GetPictureAdjustment(monitor);
				}
			}
        }

		/// <summary>
		/// When the monitor is selected and the display-settings tab is open, the page reloads and
		/// the flag is left unchanged. Otherwise only ReadPagePictureModeSettings is cleared.
		/// </summary>
		private static void GetPictureModeSettingPageHdrStatusChanged(MonitorDeviceTab monitor)
		{
			if (monitor.Equals(AppSyncViewModel.mainViewModel.SelectedMonitorDevice))
			{
				if (AppSyncViewModel.mainViewModel.SelectedMenuItem?.MenuTabType == MENU_TAB_TYPES.MONITOR_DISPLAY_SETTINGS) {
					AppSyncViewModel.pictureModeSettingsViewModel.GetPictureModeSettingPageSelectedMonitorDevice();
					return;
				}
			}
			monitor.ReadPagePictureModeSettings = false;
		}
	}
}
