/*
 * Keeps the app-wide list of sound profiles and persists it as a JSON array in a fixed file under
 * the user's roaming application data folder. Load refills the shared Current list from that file,
 * fixes up IDs, makes sure one profile exists, then saves back. Save writes the file and sets a
 * registry flag that Load later uses to tell a first run from a lost file. Import appends another
 * file's profiles under fresh IDs up to 256, and Export writes to any path.
 */
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;

namespace PCWidget.Model;

public class SoundProfileCollection : ObservableCollection<SoundProfile>
{
    public static SoundProfileCollection Current { get; } = new();

    private static readonly string filePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        @"Sony\INZONE Hub\SoundProfile.json");

    /// <summary>
    /// Reading accepts comments, trailing commas, numbers written as strings and any property-name
    /// casing. Relaxed escaping writes non-ASCII profile names as-is.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions()
    {
        AllowTrailingCommas = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        WriteIndented = true,
    };

    public SoundProfileCollection()
    {
    }

    public SoundProfileCollection(System.Collections.Generic.IEnumerable<SoundProfile> soundProfiles) : base(soundProfiles)
    {
    }

    /// <summary>
    /// Each imported profile gets a new ID, so it cannot collide with one already listed. Read or
    /// parse errors reach the caller. Example: with 250 profiles in Current and 10 in the file, 6
    /// are added, and the 7th shows the dialog and returns false with those 6 kept.
    /// </summary>
    public bool Import(string path)
    {
        string json = File.ReadAllText(path, Encoding.UTF8);
        SoundProfile[] soundProfiles = JsonSerializer.Deserialize<SoundProfile[]>(json, jsonOptions)!;

        bool result = true;
        foreach (var profile in soundProfiles)
        {
            if (Current.Count < 256)
            {
                profile.ProfileID = Guid.NewGuid().ToString();
                Add(profile);
            }
            else
            {
                // The dialog appears only if the main window's DataContext is a
                // DummyWindowOpenerBase; otherwise only the false result signals the limit.
                DummyWindowOpenerBase? dw = ((FrameworkElement)Application.Current.MainWindow).DataContext as DummyWindowOpenerBase;
                if (dw != null)
                {
                    dw.ShowMessageDialog(new StandardMessageDialogMessageArgs(StringResources.STR_ERROR_PROFILE_CANT_IMPORT_OVER_LIST, nameof(StringResources.STR_ERROR_PROFILE_CANT_IMPORT_OVER_LIST)),
                        MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
                result = false;
                break;
            }
        }
        return result;
    }

    public void Export(string path)
    {
        var json = JsonSerializer.Serialize(this.ToArray(), jsonOptions);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, json, Encoding.UTF8);
    }

    /// <summary>
    /// Replaces the contents with the file's profiles. Returns false when the file cannot be read
    /// or parsed, or when it is missing although one was written before. A first run with no file
    /// returns true. Afterwards the list is never empty and has been saved back, unless an existing
    /// file failed to load.
    /// </summary>
    public bool Load()
    {
        bool result = true;

        // Clearing first means a failed read leaves the list empty, and the Count check below then
        // adds one default profile.
        Clear();

        try
        {
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath, Encoding.UTF8);
                SoundProfile[] soundProfiles = JsonSerializer.Deserialize<SoundProfile[]>(json, jsonOptions)!;

                foreach (var profile in soundProfiles)
                {
                    // Entries past 256 are dropped silently; Import instead stops and reports.
                    if (Current.Count < 256)
                    {
                        // A missing or unparsable ID gets a fresh GUID. A valid one is rewritten
                        // in lowercase hyphenated form, so a braced uppercase GUID loses its
                        // braces and case.
                        if (profile.ProfileID == null || !Guid.TryParse(profile.ProfileID, out var guid))
                        {
                            guid = Guid.NewGuid();
                        }
                        profile.ProfileID = guid.ToString();
                        Add(profile);
                    }
                }
            }
            else if (RegistryData.SoundProfileAlreadyCreated)
            {
                // A file was saved before but is now gone. This reports failure, even though a
                // default list is then created and saved.
                result = false;
            }
        }
        catch (Exception e_)
        {
            Logger.Current.Exception(e_);
            result = false;
        }

        if (Count <= 0)
        {
            Add(new SoundProfile());
        }
        // Skipped when an existing file failed to load, so its contents are kept.
        if (result || !File.Exists(filePath))
        {
            Save();
        }
        return result;
    }

    /// <summary>
    /// Errors are logged and swallowed, so callers get no signal. The registry flag is set only
    /// after Export succeeds, and only if it was not already set.
    /// </summary>
    public void Save()
    {
        try
        {
            Export(filePath);
            if (RegistryData.SoundProfileAlreadyCreated == false)
            {
                RegistryData.SoundProfileAlreadyCreated = true;
            }
        }
        catch (Exception e_)
        {
            Logger.Current.Exception(e_);
        }
    }
}
