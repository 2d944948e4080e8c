/*
 * Holds the shared list of sound profiles as an observable collection and reads or writes it as a
 * JSON array of SoundProfile objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PCWidget.Model
{
    /// <summary>
    /// サウンドプロファイルのリストです。
    /// </summary>
    public class SoundProfileCollection : System.Collections.ObjectModel.ObservableCollection<SoundProfile>
    {
        /// <summary>
        /// カレントに設定されたインスタンスを取得します。
        /// </summary>
        public static SoundProfileCollection Current { get; } = new SoundProfileCollection();

        public bool Import(string path)
        {
			// The string enum converter reads and writes EQPreset and DynamicRangeCompression as
			// names such as "Game" rather than numbers.
			var options = new JsonSerializerOptions
			{
				Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() },
			};

			using var stream = File.OpenRead(path);
			var profiles = JsonSerializer.Deserialize<SoundProfile[]>(stream, options);

			// Clear runs only after the file has been read and parsed, so a parse failure throws
			// before the current list is touched. Each Add then raises its own collection change.
			this.Clear();
			foreach (var profile in profiles)
			{
				this.Add(profile);
			}

			return true;

		}

        public void Export(string path)
		{
			var options = new JsonSerializerOptions
			{
				Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() },
			};

			// Copying into a List makes the serializer write a plain JSON array of the current
			// items.
			var profiles = new List<SoundProfile>(this);

			// FileMode.Create truncates an existing file before the new JSON is written.
			var stream = File.Open(path, FileMode.Create, FileAccess.Write);
			JsonSerializer.Serialize(stream, profiles, options);
			stream.Close();
		}

        /// <summary>
        /// プロファイルリストを再度読み込みます。
        /// </summary>
        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// プロファイルリストを保存します。
        /// </summary>
        public void Save()
        {
		}
    }
}
