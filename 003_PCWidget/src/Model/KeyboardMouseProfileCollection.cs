/*
 * Keeps the keyboard or mouse profiles as an observable list and moves single profiles to and from
 * JSON files. Importing takes two steps. First, AnalyzeImportJsonFile reads a file, checks its
 * model against the entry with the same PROFILE value through a comparer the caller supplies, and
 * builds the incoming profile if the comparer accepts it. Then Import puts that profile in place
 * of the matching entry. Export writes one entry as indented UTF-8 JSON, and file or parse errors
 * are logged and returned as result codes or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PCWidget.Communication;

namespace PCWidget.Model;

public class KeyboardMouseProfileCollection<T> :
    System.Collections.ObjectModel.ObservableCollection<T>
    where T : KeyboardMouseProfile
{
    public KeyboardMouseProfileCollection() { }
    public KeyboardMouseProfileCollection(IEnumerable<T> profiles) : base(profiles) { }

    /// <summary>
    /// Reading is lenient, accepting trailing commas, comments, quoted numbers and any name casing,
    /// and output is indented with non-ASCII text left unescaped; these options are used for the
    /// full profile read and for export, not for the first model check.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions()
    {
        AllowTrailingCommas = true,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        WriteIndented = true,
    };

    /// <summary>
    /// インポートしようとするファイルのModelとLanguageが現在設定している物と一致するか解析する
    /// </summary>
    /// <param name="path"></param>
    /// <param name="profile"></param>
    /// <param name="importingProfile"></param>
    /// <param name="compareModelFunc"></param>
    /// <returns></returns>
    public virtual ImportExportResult AnalyzeImportJsonFile(string path, PROFILE profile, out object importingProfile, Func<string, string, ImportExportResult> compareModelFunc)
    {
        importingProfile = null;
        try
        {
            if(!File.Exists(path))
            {
                return ImportExportResult.NoExsitedFile;
            }
            var json = File.ReadAllText(path, System.Text.Encoding.UTF8);
            // Default options are used here because this parse only needs Model from the file for
            // the comparison.
            var analyzed = JsonSerializer.Deserialize<KeyboardMouseProfileBase>(json);
            for(var i = 0; i < this.Count; i++)
            {
                if(this[i].Profile == profile)
                {
                    var result = compareModelFunc(analyzed.Model, this[i].Model);
                    if(result == ImportExportResult.Success || result == ImportExportResult.DifferentLanguage)
                    {
                        // The file's settings are kept, but its identity fields are overwritten
                        // with the current entry's values, so the imported profile takes that
                        // entry's Profile, IsRead, Model, Version and ExportedBy; dynamic is used
                        // because the out value is typed object.
                        importingProfile = JsonSerializer.Deserialize<T>(json, jsonOptions);
                        (importingProfile as dynamic).Profile = profile;
                        (importingProfile as dynamic).IsRead = this[i].IsRead;
                        (importingProfile as dynamic).Model = this[i].Model;
                        (importingProfile as dynamic).Version = this[i].Version;
                        (importingProfile as dynamic).ExportedBy = this[i].ExportedBy;
                    }
                    // Only the first entry with a matching Profile is checked; for any result
                    // other than Success or DifferentLanguage, importingProfile stays null.
                    return result;
                }
            }

            return ImportExportResult.DontMatchProfile;
        }
        catch(Exception ex)
        {
            Logger.Current.Exception(ex);
            return ImportExportResult.Exception;
        }
    }

    public virtual void Import(T profile)
    {
        // Expects an entry whose Profile equals the incoming one; that entry is replaced at its
        // index, which raises the collection's replace notification.
        var index = this.IndexOf(this.FirstOrDefault(p => p.Profile == profile.Profile));

        this.SetItem(index, profile);
    }

    /// <summary>
    /// ゲーミングキーボードプロファイルをJSONファイルにエクスポートする
    /// </summary>
    /// <param name="path"></param>
    /// <param name="profile"></param>
    /// <returns></returns>
    public virtual bool Export(string path, PCWidget.Communication.PROFILE profile)
    {
        var res = false;

        try
        {
            var dirPath = System.IO.Path.GetDirectoryName(path);
            if(Directory.Exists(dirPath))
            {
                var p = this.FirstOrDefault(x => x.Profile == profile);
                if(p != null)
                {
                    // The marker is set on the entry held in the collection itself, so it stays
                    // set after the export.
                    p.ExportedBy = "Desktop";
                    var json = JsonSerializer.Serialize(p, jsonOptions);
                    File.WriteAllText(path, json, System.Text.Encoding.UTF8);

                    res = true;
                }
            }
        }
        catch(Exception ex)
        {
            Logger.Current.Exception(ex);
        }

        // True only when the folder exists, the entry is found and the write succeeds.
        return res;
    }
}
