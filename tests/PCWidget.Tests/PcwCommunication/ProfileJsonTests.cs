/*
 * Tests saving profiles to JSON and importing them back, with each test working in its own
 * temporary folder. Sound profiles are exported as a JSON array of objects keyed by property name.
 * A file standing where the folder should be makes that export fail. Keyboard profiles are
 * exported for one slot and read back by AnalyzeImportJsonFile, which uses the given comparison to
 * accept or refuse the file's model.
 */
using System;
using System.IO;
using System.Text.Json;
using PCWidget.Communication;
using PCWidget.Model;
using Xunit;

namespace PCWidget.Tests.PcwCommunication
{
    public sealed class ProfileJsonTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps separate test instances apart; Dispose deletes the folder
        /// recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pcw-profiles-" + Guid.NewGuid().ToString("N"));

        public ProfileJsonTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Accepts only an exact match of the model strings; any difference gives DifferentModel.
        /// </summary>
        private static ImportExportResult SameModel(string imported, string current) =>
            imported == current ? ImportExportResult.Success : ImportExportResult.DifferentModel;

        private string ExportKeyboardProfile(string model)
        {
            var path = Path.Combine(folder, "keyboard.json");
            var source = new KeyboardProfileCollection { new KeyboardProfile { Profile = PROFILE.TWO, Model = model, CurrentPreset = LIGHT_EFFECT.COLOR_CYCLE } };
            // The profile is exported from slot TWO, the same slot the imports ask for, and Export
            // reports success with true.
            Assert.True(source.Export(path, PROFILE.TWO));
            return path;
        }

        [Fact]
        public void SoundProfilesAreSavedAsAJsonArray()
        {
            // The sound folder does not exist yet, so Export has to create it.
            var path = Path.Combine(folder, "sound", "SoundProfile.json");

            new SoundProfileCollection { new SoundProfile { ProfileName = "Night", EQGain_125Hz = 4 } }.Export(path);

            using var json = JsonDocument.Parse(File.ReadAllText(path));
            var profile = Assert.Single(json.RootElement.EnumerateArray());
            Assert.Equal("Night", profile.GetProperty("ProfileName").GetString());
            Assert.Equal(4, profile.GetProperty("EQGain_125Hz").GetInt32());
        }

        [Fact]
        public void SoundProfilesCannotBeSavedWhereAFileBlocksTheFolder()
        {
            var blocker = Path.Combine(folder, "sound");
            // A plain file named sound takes the folder's place; ThrowsAny also accepts subtypes
            // of IOException.
            File.WriteAllText(blocker, string.Empty);

            Assert.ThrowsAny<IOException>(() => new SoundProfileCollection { new SoundProfile() }.Export(Path.Combine(blocker, "SoundProfile.json")));
        }

        [Fact]
        public void KeyboardProfileSurvivesExportAndImportIntoItsSlot()
        {
            var path = ExportKeyboardProfile("KB(US)");
            var target = new KeyboardProfileCollection { new KeyboardProfile { Profile = PROFILE.TWO, Model = "KB(US)" } };

            // importing receives the parsed profile when the result is Success.
            var result = target.AnalyzeImportJsonFile(path, PROFILE.TWO, out object importing, SameModel);

            Assert.Equal(ImportExportResult.Success, result);
            var profile = Assert.IsType<KeyboardProfile>(importing);
            Assert.Equal(LIGHT_EFFECT.COLOR_CYCLE, profile.CurrentPreset);
            Assert.Equal(PROFILE.TWO, profile.Profile);
        }

        [Fact]
        public void ProfileOfAnotherModelOrMissingFileIsNotImported()
        {
            var path = ExportKeyboardProfile("OTHER(US)");
            var target = new KeyboardProfileCollection { new KeyboardProfile { Profile = PROFILE.TWO, Model = "KB(US)" } };

            Assert.Equal(ImportExportResult.DifferentModel, target.AnalyzeImportJsonFile(path, PROFILE.TWO, out object importing, SameModel));
            // A refused file leaves importing null.
            Assert.Null(importing);
            // A path that does not exist gives NoExsitedFile.
            Assert.Equal(ImportExportResult.NoExsitedFile, target.AnalyzeImportJsonFile(Path.Combine(folder, "none.json"), PROFILE.TWO, out _, SameModel));
        }
    }
}
