/*
 * Reads and writes per-user settings and usage counters kept as Windows registry values, plus one
 * machine-wide install flag. Each member calls Registry.GetValue or Registry.SetValue with a full
 * key path, so no key handle is held. SetValue creates a missing key on write. Numeric reads go
 * through GetValue, which accepts DWORD or QWORD storage and otherwise falls back to a default.
 * String reads use "as string", so a missing key or a non-string value yields null. Some counters
 * and flags keep one value per device, view name or model under their own subkeys of the user key.
 */
using System;
using Microsoft.Win32;
using System.Linq;
using System.IO;

using PCWidget.ViewModel;
using System.Runtime.InteropServices.ComTypes;
namespace PCWidget.Model;

/// <summary>
/// Holds no state of its own: every get goes back to the registry, so a value written elsewhere is
/// seen on the next read.
/// </summary>
public static class RegistryData
{
    /// <summary>
    /// Root of all per-user values; each subkey path below is built by appending to it.
    /// </summary>
    private static readonly string REGISTRY_KEY_USER_SETTING = @"HKEY_CURRENT_USER\SOFTWARE\Sony Corporation\INZONE Hub";
    /// <summary>
    /// Machine-wide key, read only by Installed; nothing in this class writes to it.
    /// </summary>
    private static readonly string REGISTRY_KEY_COMMON_SETTING = @"HKEY_LOCAL_MACHINE\SOFTWARE\Sony Corporation\INZONE Hub";
    /// <summary>
    /// These subkeys hold one value per view name or device ID instead of a single named value.
    /// </summary>
    private static readonly string REGISTRY_KEY_TOTAL_VIEWS = REGISTRY_KEY_USER_SETTING + @"\TotalViews";
    private static readonly string REGISTRY_KEY_TOTAL_CONNECTING_TIME = REGISTRY_KEY_USER_SETTING + @"\TotalConnectingTime";
    private static readonly string REGISTRY_KEY_TOTAL_CONNECT_COUNT = REGISTRY_KEY_USER_SETTING + @"\TotalConnectCount";
    private static readonly string REGISTRY_KEY_SELECTED_PROFILE_ID = REGISTRY_KEY_USER_SETTING + @"\SelectedProfileID";

    /// <summary>
    /// Per-model flag subkeys. Impress adds one more level: a subkey per model that holds a
    /// Configured value (see GetImpressRegistryRoot).
    /// </summary>
    private static readonly string REGISTRY_KEY_PRODUCT_REGISTRY_DIALOG = REGISTRY_KEY_USER_SETTING + @"\ProductRegistryDialog";
    private static readonly string REGISTRY_KEY_TUTORIAL_DIALOG = REGISTRY_KEY_USER_SETTING + @"\TutorialDialog";
    private static readonly string REGISTRY_KEY_IMPRESS_CONFIGURED = REGISTRY_KEY_USER_SETTING + @"\Impress";

    /// <summary>
    /// Value names inside the user key. Two are the exception: Installed is looked up under the
    /// machine key, and Configured under a per-model Impress subkey.
    /// </summary>
    private static readonly string REGISTRY_NAME_UUID = "UUID";
    private static readonly string REGISTRY_NAME_LAST_CONNECTED_HEADSET = "LastConnectedHeadset";
    private static readonly string REGISTRY_NAME_LAST_CONNECTED_MOUSE = "LastConnectedMouse";
    private static readonly string REGISTRY_NAME_LAST_CONNECTED_KEYBOARD = "LastConnectedKeyboard";
    private static readonly string REGISTRY_NAME_AUTO_LAUNCH = "AutoLaunch";
    private static readonly string REGISTRY_NAME_TOTAL_OPERATING_TIME = "TotalOperatingTime";
    private static readonly string REGISTRY_NAME_CAN_DISPLAY_TO_CUSTOM_DIALOG = "CanDisplayToCustomDialog";
    private static readonly string REGISTRY_NAME_SOUND_PROFILE_ALREADY_CREATED = "SoundProfileAlreadyCreated";
    private static readonly string REGISTRY_NAME_DOWNLOADED_FW_UPDATER_VERSION = "DownloadedFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_DOWNLOADED_MNMAIN_FW_UPDATER_VERSION = "DownloadedMnMainFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_DOWNLOADED_MNSUB_FW_UPDATER_VERSION = "DownloadedMnSubFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_DOWNLOADED_MOUSE_DONGLE_FW_UPDATER_VERSION = "DownloadedMouseDongleFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_DOWNLOADED_MOUSE_MOUSE_FW_UPDATER_VERSION = "DownloadedMouseMouseFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_DOWNLOADED_KEYBOARD_FW_UPDATER_VERSION = "DownloadedKeyboardFwUpdaterVersion";
    private static readonly string REGISTRY_NAME_INSTALLED = "Installed";
    private static readonly string REGISTRY_NAME_IMPRESS_CONFIGURED = "Configured";
    private static readonly string REGISTRY_NAME_SELECTED_SOUND_PROFILE_ID = "SelectedSoundProfileID";
    private static readonly string REGISTRY_NAME_CAN_DISPLAY_OVERWRITE_KEYMOU_PROFILE_DIALOG = "CanDisplayKeyboardMouseProfileOverwriteCheckDialog";
    private static readonly string REGISTRY_NAME_CAN_DISPLAY_WARNING_KEYMOU_PROFILE_DIALOG = "CanDisplayKeyboardMouseProfileOverwriteWarningDialog";
    private static readonly string REGISTRY_NAME_CAN_DISPLAY_MACRO_CLEAR_DIALOG = "CanDisplayMacroClearDialog";
    private static readonly string REGISTRY_NAME_DISPLAYED_QUESTIONNAIRE_TOAST = "DisplayedQuestionnaireToast";

    /// <summary>
    /// Registry.GetValue returns int for REG_DWORD and long for REG_QWORD, and both are widened to
    /// long here. A missing key or value, or any other type such as a REG_SZ holding "5", returns
    /// defaultValue.
    /// </summary>
    private static long GetValue(string keyName, string valueName, long defaultValue)
    {
        // A null default makes a missing value look the same as a missing key; both end in
        // defaultValue.
        object? obj = Registry.GetValue(keyName, valueName, null);
        if (obj is int iResult)
        {
            return iResult;
        }
        else if (obj is long lResult)
        {
            return lResult;
        }
        else
        {
            return defaultValue;
        }

    }

    /// <summary>
    /// Per-user identifier created lazily. The first read generates a GUID and stores it, and later
    /// reads return the stored string. A value stored with a non-string type reads as null and is
    /// replaced by a new GUID.
    /// </summary>
    public static string UUID
    {
        get
        {
            string? result = Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_UUID, null) as string;
            if (result == null)
            {
                result = Guid.NewGuid().ToString();
                // Storing before returning keeps the first caller and all later ones on the same
                // ID.
                Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_UUID, result, RegistryValueKind.String);
            }
            return result;
        }
    }

    public static string? LastConnectedHeadset
    {
        // Returns null when the key or value is absent, or when the value is not a string.
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_HEADSET, null) as string ;}
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_HEADSET, value, RegistryValueKind.String); }
    }

    public static string? LastConnectedMouse
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_MOUSE, null) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_MOUSE, value, RegistryValueKind.String); }
    }

    public static string? LastConnectedKeyboard
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_KEYBOARD, null) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_LAST_CONNECTED_KEYBOARD, value, RegistryValueKind.String); }
    }

    /// <summary>
    /// Defaults to on, since an absent value reads as 1; it is written as DWORD 1 or 0.
    /// </summary>
    public static bool AutoLaunch
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_AUTO_LAUNCH, 1) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_AUTO_LAUNCH, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    /// <summary>
    /// Written as QWORD so it can pass the 32-bit range; absent reads as 0.
    /// </summary>
    public static long TotalOperatingTime
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_TOTAL_OPERATING_TIME, 0); }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_TOTAL_OPERATING_TIME, value, RegistryValueKind.QWord); }
    }

    /// <summary>
    /// SoundProfileCollection.Save sets this after writing the profile file. Load reads it to tell
    /// a first run apart from a file that has gone missing.
    /// </summary>
    public static bool SoundProfileAlreadyCreated
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_SOUND_PROFILE_ALREADY_CREATED, 0) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_SOUND_PROFILE_ALREADY_CREATED, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    /// <summary>
    /// Gives string.Empty when the key exists but the value does not. If the user key itself is
    /// absent, Registry.GetValue gives null, so callers can get either. The five properties below
    /// follow the same rules.
    /// </summary>
    public static string? DownloadedFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }
    public static string? DownloadedMnMainFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MNMAIN_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MNMAIN_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }
    public static string? DownloadedMnSubFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MNSUB_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MNSUB_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }

    public static string? DownloadedMouseDongleFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MOUSE_DONGLE_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MOUSE_DONGLE_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }
    public static string? DownloadedMouseMouseFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MOUSE_MOUSE_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_MOUSE_MOUSE_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }

    public static string? DownloadedKeyboardFwUpdaterVersion
    {
        get { return Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_KEYBOARD_FW_UPDATER_VERSION, string.Empty) as string; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DOWNLOADED_KEYBOARD_FW_UPDATER_VERSION, value!, RegistryValueKind.String); }
    }

    /// <summary>
    /// The view name is the value name under the TotalViews subkey, and absent reads as 0. If the
    /// value was stored as a QWORD, the int cast keeps only its low 32 bits.
    /// </summary>
    public static int GetTotalViews(string name)
    {
        return (int)GetValue(REGISTRY_KEY_TOTAL_VIEWS, name, 0);
    }
    public static void SetTotalViews(string name, int value)
    {
        Registry.SetValue(REGISTRY_KEY_TOTAL_VIEWS, name, value, RegistryValueKind.DWord);
    }

    /// <summary>
    /// Per-device total under the TotalConnectingTime subkey, keyed by device ID and stored as
    /// QWORD; an unseen device reads as 0.
    /// </summary>
    public static long GetTotalConnectingTime(string deviceId)
    {
        return GetValue(REGISTRY_KEY_TOTAL_CONNECTING_TIME, deviceId, 0);
    }
    public static void SetTotalConnectingTime(string deviceId, long value)
    {
        Registry.SetValue(REGISTRY_KEY_TOTAL_CONNECTING_TIME, deviceId, value, RegistryValueKind.QWord);
    }

    /// <summary>
    /// Same per-device layout as the connecting time, but stored as a 32-bit DWORD.
    /// </summary>
    public static int GetTotalConnectCount(string deviceId)
    {
        return (int)GetValue(REGISTRY_KEY_TOTAL_CONNECT_COUNT, deviceId, 0);
    }
    public static void SetTotalConnectCount(string deviceId, int value)
    {
        Registry.SetValue(REGISTRY_KEY_TOTAL_CONNECT_COUNT, deviceId, value, RegistryValueKind.DWord);
    }

    /// <summary>
    /// This is the single global selection. If it was never written, the getter falls back to
    /// per-device selections under the SelectedProfileID subkey. The fallback result is not written
    /// back, so every read repeats the scan until the setter runs.
    /// </summary>
    public static string? SelectedSoundProfileID
    {
        get
        {
            string? id = Registry.GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_SELECTED_SOUND_PROFILE_ID, null) as string;
            // Without the data directory there is nothing to scan, and null is returned.
            if (id == null && Directory.Exists(ApoFileCommunication.userYamlPath))
            {
                // データファイルの更新日時が新しい順に調査し、最初に見つかった選択中プロファイル情報を利用
                var files = Directory.GetFiles(ApoFileCommunication.userYamlPath);
                foreach (var file in files.OrderByDescending(file => File.GetLastWriteTime(file)))
                {
                    // The file name without its extension serves as the value name under
                    // SelectedProfileID. Example: the newest file is named ABC123, so value ABC123
                    // is read; if it is empty or absent, the next-newest file is tried.
                    string deviceSN = Path.GetFileNameWithoutExtension(file);
                    string? result = Registry.GetValue(REGISTRY_KEY_SELECTED_PROFILE_ID, deviceSN, null) as string;
                    // Empty strings are skipped like missing ones, so only a non-empty selection
                    // ends the scan.
                    if (!string.IsNullOrEmpty(result))
                    {
                        id = result;
                        break;
                    }
                }
            }
            return id;
        }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_SELECTED_SOUND_PROFILE_ID, value!, RegistryValueKind.String); }
    }

    /// <summary>
    /// Shown by default: absent reads as 1 until it is set false. The three CanDisplay flags
    /// further down work the same way.
    /// </summary>
    public static bool CanDisplayToCustomDialog
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_TO_CUSTOM_DIALOG, 1) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_TO_CUSTOM_DIALOG, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    /// <summary>
    /// Read-only and taken from the machine key, not the user key; absent reads as false.
    /// </summary>
    public static bool Installed
    {
        get { return GetValue(REGISTRY_KEY_COMMON_SETTING, REGISTRY_NAME_INSTALLED, 0) != 0; }
    }

    /// <summary>
    /// True once SetProductRegistryDialog has stored 1 under this model name.
    /// </summary>
    public static bool GetProductRegistryDialog(string model)
    {
        return GetValue(REGISTRY_KEY_PRODUCT_REGISTRY_DIALOG, model, 0) != 0;
    }
    /// <summary>
    /// This can only set the flag, and no member here clears it.
    /// </summary>
    public static void SetProductRegistryDialog(string model)
    {
        Registry.SetValue(REGISTRY_KEY_PRODUCT_REGISTRY_DIALOG, model, 1, RegistryValueKind.DWord);
    }

    public static bool GetTutorialDialog(string model)
    {
        return GetValue(REGISTRY_KEY_TUTORIAL_DIALOG, model, 0) != 0;
    }
    public static void SetTutorialDialog(string model)
    {
        Registry.SetValue(REGISTRY_KEY_TUTORIAL_DIALOG, model, 1, RegistryValueKind.DWord);
    }

    /// <summary>
    /// Builds the per-model subkey path. Example: model "M1" gives the Impress key plus \M1, whose
    /// Configured value holds the flag.
    /// </summary>
    private static string GetImpressRegistryRoot(string model)
    {
        return REGISTRY_KEY_IMPRESS_CONFIGURED + @"\" + model;
    }

    public static bool GetImpressConfigured(string model)
    {
        return GetValue(GetImpressRegistryRoot(model), REGISTRY_NAME_IMPRESS_CONFIGURED, 0) != 0;
    }
    /// <summary>
    /// Unlike the dialog flags, this one can be cleared: false writes 0.
    /// </summary>
    public static void SetImpressConfigured(string model, bool configure)
    {
        Registry.SetValue(GetImpressRegistryRoot(model), REGISTRY_NAME_IMPRESS_CONFIGURED, configure ? 1 : 0, RegistryValueKind.DWord);
    }





    /// <summary>
    /// Absent reads as true; setting false stores 0, so later reads return false.
    /// </summary>
    public static bool CanDisplayKeyboardMouseProfileOverwriteCheckDialog
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_OVERWRITE_KEYMOU_PROFILE_DIALOG, 1) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_OVERWRITE_KEYMOU_PROFILE_DIALOG, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    public static bool CanDisplayMacroClearDialog
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_MACRO_CLEAR_DIALOG, 1) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_MACRO_CLEAR_DIALOG, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    public static bool CanDisplayKeyboardMouseProfileOverwriteWarningDialog
    {
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_WARNING_KEYMOU_PROFILE_DIALOG, 1) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_CAN_DISPLAY_WARNING_KEYMOU_PROFILE_DIALOG, value ? 1 : 0, RegistryValueKind.DWord); }
    }

    // AboutDialog_QuestinnaireToast 使用済み(有効化)
    public static bool DisplayedQuestionnaireToast
    {
        // Defaults to false (0) until set, the opposite of the CanDisplay flags.
        get { return GetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DISPLAYED_QUESTIONNAIRE_TOAST, 0) != 0; }
        set { Registry.SetValue(REGISTRY_KEY_USER_SETTING, REGISTRY_NAME_DISPLAYED_QUESTIONNAIRE_TOAST, value ? 1 : 0, RegistryValueKind.DWord); }
    }

}
