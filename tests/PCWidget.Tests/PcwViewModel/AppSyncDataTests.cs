/*
 * Tests the static AppSyncData store: which saved link applies to the foreground app, how links
 * reselect their mouse profile when the profile list changes, what Save writes, and how the
 * options Load uses read a hand-edited file. Private fields and methods are reached by reflection.
 * Dispose resets the shared static lists and flags after each test, so no test sees another's
 * entries. The collection attribute keeps these tests from running in parallel with others in the
 * same collection, which share the same static state and temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwViewModel
{
    /// <summary>
    /// App Sync without WPF: building an AppSyncAppSetting sets its icon (PresentationCore), and
    /// Load and SetAppProfile reach Logger (WindowsBase) and the view models, so entries are made
    /// without their constructor and the private choice is called directly.
    /// </summary>
    [Collection(PcwViewModelCollection.Name)]
    public class AppSyncDataTests : IDisposable
    {
        /// <summary>
        /// AppSyncData keeps its state in static members, so every private lookup below uses these
        /// flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;
        /// <summary>
        /// Shared temporary folder; FilePath checks that the save file lies under it.
        /// </summary>
        private readonly TempAppDataFolder appData;

        public AppSyncDataTests(TempAppDataFolder appData)
        {
            this.appData = appData;
        }

        public void Dispose()
        {
            // Clears the static lists and restores the unloaded state, so the next test starts
            // empty and Save again refuses to write until isLoaded is set.
            AppSyncData.Current.Clear();
            AppSyncData.AppFileNotExistList.Clear();
            typeof(AppSyncData).GetField("isLoaded", Private).SetValue(null, false);
            typeof(AppSyncData).GetField("foregroundAppPath", Private).SetValue(null, string.Empty);
        }

        private static AppSyncAppSetting Entry(string appPath, string appExePath, PROFILE mouseProfile = PROFILE.ONE)
        {
            // Skips the constructor, so only the fields set below hold values.
            var entry = (AppSyncAppSetting)RuntimeHelpers.GetUninitializedObject(typeof(AppSyncAppSetting));
            entry.saveData = new AppSyncSaveData { AppPath = appPath, AppExePath = appExePath, MouseProfileNumber = mouseProfile };
            // The paths are set both in saveData and in the private fields, so the entry agrees
            // with itself whichever of them the code under test reads.
            typeof(AppSyncAppSetting).GetField("appPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, appPath);
            typeof(AppSyncAppSetting).GetField("appExePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, appExePath);
            return entry;
        }

        private string FilePath()
        {
            // The path is read from AppSyncData itself, so the test writes and reads the same file
            // Save uses.
            var path = (string)typeof(AppSyncData).GetField("filePath", Private).GetValue(null);
            // Never write the user's own file.
            Assert.StartsWith(appData.Path, path);
            return path;
        }

        private static bool IsForegroundApp(string foreground, string appPath, out AppSyncAppSetting found)
        {
            // IsForegroundApp compares against this static field, so it is set before the call.
            typeof(AppSyncData).GetField("foregroundAppPath", Private).SetValue(null, foreground);
            var args = new object[] { appPath, null };
            var result = (bool)typeof(AppSyncData).GetMethod("IsForegroundApp", Private).Invoke(null, args);
            // Reflection writes an out argument back into the argument array, so the found entry
            // is read from args[1] after Invoke.
            found = (AppSyncAppSetting)args[1];
            return result;
        }

        private static AppSyncSaveData[] ReadAsLoadDoes(string json)
        {
            // Uses the same JsonSerializerOptions as Load, so the assertions hold for what Load
            // would read.
            var options = (JsonSerializerOptions)typeof(AppSyncData).GetField("jsonOptions", Private).GetValue(null);
            return JsonSerializer.Deserialize<AppSyncSaveData[]>(json, options);
        }

        [Fact]
        public void ForegroundAppChoosesTheFirstLinkThatMatchesIt()
        {
            // The running test host stands for the game, so its process is found by name.
            var name = Process.GetCurrentProcess().ProcessName;
            // The foreground path lies in a folder where no link was made from the file itself,
            // and the process name still matches the running test host.
            var foreground = Path.Combine(appData.Path, "games", name + ".exe");
            // Same file name in another folder: a full-path link to it does not match.
            var otherCopy = Entry(Path.Combine(appData.Path, "old", name + ".exe"), Path.Combine(appData.Path, "old", name + ".exe"));
            // A launcher link with an icon path and only the exe name, added before the exact
            // link.
            var byExeName = Entry(Path.Combine(appData.Path, "launcher", "app.ico"), name + ".exe");
            var exact = Entry(foreground, foreground);
            AppSyncData.Current.Add(otherCopy);
            AppSyncData.Current.Add(byExeName);
            AppSyncData.Current.Add(exact);

            Assert.True(IsForegroundApp(foreground, foreground, out var found));
            // The exe-name link wins over the exact one only because it comes first in Current.
            Assert.Same(byExeName, found);

            // Not the foreground app, or not running: no link applies.
            Assert.False(IsForegroundApp(Path.Combine(appData.Path, "desktop.exe"), foreground, out _));
            // A fresh GUID in the name ensures that no process with that name is running.
            var notRunning = Path.Combine(appData.Path, "games", "not-running-" + Guid.NewGuid().ToString("N") + ".exe");
            AppSyncData.Current.Add(Entry(notRunning, notRunning));
            // The paths agree, but with no running process of that name the link does not apply.
            Assert.False(IsForegroundApp(notRunning, notRunning, out _));
        }

        [Theory]
        // A link made from the file itself needs the full path.
        [InlineData("/games/a/game.exe", "/games/a/game.exe", "/games/a/game.exe", true)]
        [InlineData("/games/a/game.exe", "/games/a/game.exe", "/games/b/game.exe", false)]
        // A launcher link (icon path plus exe name) matches the exe name anywhere.
        [InlineData("/apps/chat/app.ico", "Chat.exe", "/apps/chat/app-1.2/Chat.exe", true)]
        [InlineData("/apps/chat/app.ico", "Chat.exe", "/apps/chat/app-1.2/Update.exe", false)]
        // An entry with no app, or no foreground path, matches nothing.
        [InlineData(null, null, "/games/a/game.exe", false)]
        [InlineData("/games/a/game.exe", "/games/a/game.exe", "", false)]
        public void LinkMatchesByFullPathOrByExeName(string appPath, string appExePath, string foreground, bool expected)
        {
            // Arguments are the foreground path and then the entry, in the order the private
            // method takes them.
            var matches = (bool)typeof(AppSyncData).GetMethod("IsCurrentAppHasProfile", Private)
                .Invoke(null, new object[] { foreground, Entry(appPath, appExePath) });

            Assert.Equal(expected, matches);
        }

        [Fact]
        public void ChangedProfileListReselectsTheLinkedProfileOrFallsBackToNone()
        {
            // Builds a profile whose name is its number, so each instance is told apart only by
            // reference.
            MouseProfile Profile(PROFILE number) => new() { ProfileName = new KeyboardParam.ProfileNameElement { ProfileName = number.ToString() }, Profile = number, Model = string.Empty };
            var link = Entry("/games/a/game.exe", "/games/a/game.exe", PROFILE.THREE);
            AppSyncData.Current.Add(link);
            var three = Profile(PROFILE.THREE);

            AppSyncData.KeyboardMouseProfileCollectionChanged(new MouseProfileCollection { Profile(PROFILE.ONE), three }, null);
            // Assert.Same shows the link holds the instance from the new list, chosen by the saved
            // profile number THREE.
            Assert.Same(three, link.SelectedMouseProfile);

            AppSyncData.KeyboardMouseProfileCollectionChanged(new MouseProfileCollection { Profile(PROFILE.ONE) }, null);
            // With profile THREE gone, the link falls back to the shared default rather than
            // keeping the old instance.
            Assert.Same(AppSyncData.DEFAULT_MOUSE_PROFILE, link.SelectedMouseProfile);
        }

        [Fact]
        public void SaveWritesEachAppOnceAndKeepsMissingApps()
        {
            var path = FilePath();
            var game = Path.Combine(appData.Path, "game.exe");
            var gone = Path.Combine(appData.Path, "gone.exe");
            var entry = Entry(game, game, PROFILE.THREE);
            entry.saveData.SdrMonitorPresetModes[CAPABILITY_STRING_MODEL.SDM_27U9M2] = PRESET_MODES.FPS_PLUS;
            AppSyncData.Current.Add(entry);
            // An entry with no app is not written.
            AppSyncData.Current.Add(Entry(null, null));
            AppSyncData.AppFileNotExistList.Add(new AppSyncSaveData { AppPath = gone, AppExePath = gone, KeyboardProfileNumber = PROFILE.TWO });
            // A copy of the current entry in the list of missing apps tests that an app is saved
            // only once.
            AppSyncData.AppFileNotExistList.Add(new AppSyncSaveData(entry.saveData));

            // Before Load has run, Save must not overwrite the file.
            AppSyncData.Save();
            Assert.False(File.Exists(path));

            // Sets the flag Load would leave behind, so the second Save writes.
            typeof(AppSyncData).GetField("isLoaded", Private).SetValue(null, true);
            AppSyncData.Save();

            var saved = ReadAsLoadDoes(File.ReadAllText(path));
            // Current entries come first, then missing apps; the null entry and the duplicate copy
            // are left out.
            Assert.Equal(new[] { game, gone }, saved.Select(s => s.AppPath));
            Assert.Equal(PROFILE.THREE, saved[0].MouseProfileNumber);
            Assert.Equal(PRESET_MODES.FPS_PLUS, saved[0].SdrMonitorPresetModes[CAPABILITY_STRING_MODEL.SDM_27U9M2]);
            // Only the SDR preset was set for this monitor model; its HDR preset stays null after
            // the round trip.
            Assert.Null(saved[0].HdrMonitorPresetModes[CAPABILITY_STRING_MODEL.SDM_27U9M2]);
            // A missing app keeps its own settings in the saved file.
            Assert.Equal(PROFILE.TWO, saved[1].KeyboardProfileNumber);
        }

        [Fact]
        public void HandEditedFileIsRead()
        {
            // Hand-written JSON with a comment, trailing commas, a lower-case property name, a
            // quoted number for the profile and a property name not used in the other tests.
            var json = "[ // one link\n { \"apppath\": \"/games/a/game.exe\", \"AppExePath\": \"/games/a/game.exe\", \"MouseProfileNumber\": \"2\", \"MonitorPresetModes\": [], }, ]";

            var read = ReadAsLoadDoes(json);

            // Despite those departures from strict JSON, the single entry is read with its path
            // and profile.
            Assert.Equal("/games/a/game.exe", Assert.Single(read).AppPath);
            Assert.Equal(PROFILE.TWO, read[0].MouseProfileNumber);
        }
    }
}
