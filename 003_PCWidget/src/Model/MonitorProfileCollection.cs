/*
 * Saves and restores the picture-mode settings of the selected monitor as indented JSON through
 * one shared instance. Init must run first to register the main and picture-mode view models.
 * Export copies same-named properties from the picture-mode view model into a MonitorProfile and
 * serializes it. It then deletes the lines for settings the selected model does not accept and
 * rewrites preset-mode values as model-specific text. Import reverses this: it rejects a file
 * whose model series differs, turns preset text back into enum names, deserializes, and pushes the
 * values into the view model. After most writes it waits on the view model's ImportResetEvent.
 */
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace PCWidget.Model;

public class MonitorProfileCollection
{
    #region Enums

    /// <summary>
    /// Import returns OK when values were applied, ModelDifference when the file's model series
    /// does not match the selected device, and OtherError when an exception was caught and logged.
    /// </summary>
    public enum MonitorProfileResult
    {
        OK,

        ModelDifference,

        OtherError,
    }
    #endregion Enums

    #region Data Members
    /// <summary>
    /// Reads and writes share these options. Case-insensitive names, skipped comments, trailing
    /// commas and quoted numbers are all accepted on read. WriteIndented puts each property on its
    /// own line, which the line-by-line edits in Import and Export rely on.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = new()
    {
        AllowTrailingCommas = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        WriteIndented = true,
    };

    /// <summary>
    /// Set by Init and null before it; Import and Export both dereference these, so calling either
    /// first ends in the catch with an error result.
    /// </summary>
    private MainViewModel? mainViewModel;

    private PictureModeSettingsViewModel? pictureModeSettings;

    /// <summary>
    /// Profile property names whose write during import is not followed by a wait on
    /// ImportResetEvent; every other copied property blocks until the view model signals.
    /// </summary>
    private static readonly string[] NO_WAIT_COMMAND =
            [
                nameof(MonitorProfile.TimerSwitch),
            nameof(MonitorProfile.CrossHairSwitch),
            "AntiVRRFlicker",
            nameof(MonitorProfile.AdaptiveSyncVrr),
            "Inch24_5Resolution",
            nameof(MonitorProfile.TwentyFourPointFiveInchMode),
            "OverClock",
            "MotionBlurReductionToggle",
            ];
    #endregion Data Members

    #region Property
    /// <summary>
    /// The constructor is private, so this is the only instance.
    /// </summary>
    public static MonitorProfileCollection Current { get; } = new MonitorProfileCollection();

    /// <summary>
    /// True only while Import runs; its finally block clears it even when the import fails.
    /// </summary>
    public bool IsImpoting { get; private set; } = false;
    #endregion Property

    #region Constructors
    private MonitorProfileCollection()
    {
        this.IsImpoting = false;
    }
    #endregion Constructors

    #region public Method
    /// <summary>
    /// インポート/エクスポートするビューモデルを登録する
    /// </summary>
    /// <param name="maViewModel">メインビューモデル</param>
    /// <param name="pViewModel">モニター画面ビューモデル</param>
    internal void Init(MainViewModel maViewModel, PictureModeSettingsViewModel pViewModel)
    {
        this.mainViewModel = maViewModel;
        this.pictureModeSettings = pViewModel;
    }
    /// <summary>
    /// モニタープロファイルをインポートします。
    /// </summary>
    /// <param name="fileName">jsonファイル</param>
    /// <returns>インポート処理結果</returns>
    public MonitorProfileResult Import(string fileName)
    {
        var result = MonitorProfileResult.OK;

        try
        {
            this.IsImpoting = true;

            // A missing or unreadable file throws here and is reported as OtherError.
            var json = File.ReadAllText(fileName, Encoding.UTF8);
            if (this.IsSameModelImportFile(json))
            {
                // The text is split into lines so preset values can be rewritten textually before
                // deserialization.
                List<string> jsonLines = json.Split('\n').ToList();

                // enum変換の為のモデル情報
                var model = MonitorDeviceConfig.ConvertToModelValue(GetModelSeriesFromJson(json));

                var props = typeof(MonitorProfile).GetProperties();
                foreach (var prop in props)
                {
                    var at = prop.GetCustomAttribute<MonitorProfileAttribute>();
                    // PRESET_MODES properties are the only ones that Export stores as
                    // model-specific text rather than enum names, so their lines must be
                    // translated back.
                    if (at?.VcpCode == "PRESET_MODES")
                    {
                        // The closing quote in the search text keeps "PresetModeValue" from also
                        // matching the PresetModeValue2 line. FindAll returns a new list, so
                        // assigning into jsonLines inside ForEach is allowed.
                        jsonLines.FindAll(x => x.Contains("\"" + prop.Name + "\""))
                         .ForEach(y =>
                         {
                             var val = GetValueFromJSONText(y);
                             // A value that already parses as PRESET_MODES, by name or number, is
                             // left as is. Otherwise the model's text is mapped to a number, and
                             // the number is written back as the enum's ToString form.
                             if (!Enum.TryParse(typeof(PRESET_MODES), val, out var _))
                             {
                                 var sVal = Enum.ToObject(typeof(PRESET_MODES), MonitorDeviceConfig.ConvertToPresetModeValueForProfile(model, val)) as PRESET_MODES?;
                                 jsonLines[jsonLines.IndexOf(y)] = y.Replace(val, sVal.ToString());
                             }
                         });
                    }
                }

                // Properties absent from the file keep their default values in the deserialized
                // profile.
                var json2 = String.Join('\n', [.. jsonLines]);
                var profile = JsonSerializer.Deserialize<MonitorProfile>(json2, jsonOptions);
                // isGet false copies profile to view model, skipping settings the selected model
                // does not accept.
                this.CopyProfileValue(profile, false);
            }
            else
            {
                // A mismatched file changes nothing in the view model.
                result = MonitorProfileResult.ModelDifference;
            }
        }
        catch (Exception ex)
        {
            Logger.Current.Exception(ex);
            result = MonitorProfileResult.OtherError;
        }
        finally
        {
            this.IsImpoting = false;
        }

        return result;
    }

    /// <summary>
    /// モニタープロファイルをエクスポートします。
    /// </summary>
    /// <param name="fileName">jsonファイル</param>
    /// <returns>true:エクスポート成功/false:エクスポート失敗</returns>
    public bool Export(string fileName)
    {
        var result = true;

        try
        {
            var profile = new MonitorProfile();
            this.CopyProfileValue(profile, true);
            // Text2nd is stored as ModelSeries because Import compares the file against this same
            // field.
            profile.ModelSeries = this.mainViewModel.SelectedMonitorDevice.Text2nd;

            var json = JsonSerializer.Serialize(profile, jsonOptions);
            List<string> jsonLines = json.Split('\n').ToList();

            var props = typeof(MonitorProfile).GetProperties();
            foreach (var prop in props)
            {
                var at = prop.GetCustomAttribute<MonitorProfileAttribute>();
                if (at != null)
                {
                    // Lines for unsupported settings are removed. For example, on a model outside
                    // the OnlyPxPy pair, PresetModeValue's line is dropped and only
                    // PresetModeValue2 remains.
                    if (!MonitorDeviceConfig.IsSupportedVcpCode(at.VcpCode, this.mainViewModel.SelectedMonitorDevice.Model)
                        || !this.CheckCompatibility(at, this.mainViewModel.SelectedMonitorDevice.Model))
                    {
                        jsonLines.RemoveAll(x => x.Contains("\"" + prop.Name + "\""));
                    }

                    // If the preset line was just removed, FindAll finds nothing. Otherwise the
                    // enum name becomes its byte value via Enum.Parse and Convert.ToByte, and that
                    // byte is replaced with the model's preset text.
                    if (at.VcpCode == "PRESET_MODES")
                    {
                        jsonLines.FindAll(x => x.Contains("\"" + prop.Name + "\""))
                          .ForEach(y =>
                          {
                              var val = GetValueFromJSONText(y);
                              jsonLines[jsonLines.IndexOf(y)] = y.Replace(val, MonitorDeviceConfig.ConvertToPresetModeTextForProfile(this.mainViewModel.SelectedMonitorDevice.Model, Convert.ToByte(Enum.Parse<PRESET_MODES>(val))));
                          });
                    }
                }
            }

            // The edited lines are rejoined with '\n'; a write failure is caught and returns
            // false.
            File.WriteAllText(fileName, String.Join('\n', [.. jsonLines]), Encoding.UTF8);
        }
        catch (Exception ex)
        {
            Logger.Current.Exception(ex);
            result = false;
        }

        return result;
    }
    #endregion public Method

    #region private Method
    /// <summary>
    /// モニタープロファイルとモニター画面を設定値をコピーします。
    /// </summary>
    /// <param name="profile">モニタープロファイル</param>
    /// <param name="isGet">モニター画面からモニタープロファイルに設定値を移す場合はtrue、逆はfalse</param>
    private void CopyProfileValue(MonitorProfile profile, bool isGet)
    {
        // Properties are paired by exact name. A profile property with no same-named view-model
        // property is never copied; isGet picks which side is source and which is target.
        var src1 = this.pictureModeSettings.GetType().GetProperties();
        var src2 = profile.GetType().GetProperties();

        foreach (var profileProperty in src2)
        {
            var picProperty = src1?.FirstOrDefault(pic => pic.Name == profileProperty.Name);
            if (picProperty != default)
            {
                var from = isGet ? (object)this.pictureModeSettings : profile;
                var to = isGet ? (object)profile : this.pictureModeSettings;
                var fromProperty = isGet ? picProperty : profileProperty;
                var toProperty = isGet ? profileProperty : picProperty;

                var at = profileProperty.GetCustomAttribute<MonitorProfileAttribute>();

                // OnlyPxPy and IgnorePxPy exclude each other per model, so at most one of each
                // such pair, such as Gamma and Gamma2, is copied.
                if (at != null
                    && MonitorDeviceConfig.IsSupportedVcpCode(at.VcpCode, this.mainViewModel.SelectedMonitorDevice.Model)
                    && this.CheckCompatibility(at, this.mainViewModel.SelectedMonitorDevice.Model))
                {
                    // The event is reset before the write so that the later Wait blocks until the
                    // view model reacts to this particular value. Export also resets it but never
                    // waits.
                    this.pictureModeSettings.ImportResetEvent.Reset();

                    var val = fromProperty.GetValue(from);
                    // モニタープロファイルのCrossHairSwitch/TimerSwitchとCrossHairValue/TimerValueの整合性を取る

                    if (this.GetCustomValue(profileProperty.Name, from, val, out var customVal))
                    {
                        val = customVal;
                    }

                    toProperty.SetValue(to, val);

                    // Only imports wait; this call passes no timeout, so the import thread blocks
                    // until the view model sets the event.
                    if (!isGet && !NO_WAIT_COMMAND.Contains(profileProperty.Name))
                    {
                        this.pictureModeSettings.ImportResetEvent.Wait();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps each switch and its value consistent. For example, a source CrossHairValue of OFF
    /// yields CrossHairSwitch false. A source CrossHairSwitch of false yields CrossHairValue OFF
    /// whatever value is stored, while true passes the stored value through; TIMER works the same
    /// way. The method returns false for other names, or when the partner property is missing or of
    /// another type.
    /// </summary>
    private bool GetCustomValue(string propName, object src, object srcValue, out object? val)
    {
        switch (propName)
        {
            case nameof(MonitorProfile.CrossHairSwitch):
                if (this.GetPropValue(src, nameof(MonitorProfile.CrossHairValue)) is CROSS_HAIR cross)
                {
                    val = (cross != CROSS_HAIR.OFF);
                    return true;
                }
                break;
            case nameof(MonitorProfile.CrossHairValue):
                if (srcValue is CROSS_HAIR crValue
                    && this.GetPropValue(src, nameof(MonitorProfile.CrossHairSwitch)) is Boolean swt)
                {
                    val = swt ? crValue : CROSS_HAIR.OFF;
                    return true;
                }

                break;
            case nameof(MonitorProfile.TimerSwitch):
                if (this.GetPropValue(src, nameof(MonitorProfile.TimerValue)) is TIMER tValue)
                {
                    val = (tValue != TIMER.OFF);
                    return true;
                }

                break;
            case nameof(MonitorProfile.TimerValue):
                if (this.GetPropValue(src, nameof(MonitorProfile.TimerSwitch)) is bool tSwt
                    && srcValue is TIMER tSrVal)
                {
                    val = tSwt ? tSrVal : TIMER.OFF;
                    return true;
                }

                break;
        }

        val = default;
        return false;
    }

    /// <summary>
    /// 様々なフォーマットで書かれたJSONテキストから値を取得
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <returns>値</returns>
    private static string GetValueFromJSONText(string text)
    {
        // The lookbehind needs a colon, optional spaces and a quote, and the greedy match runs to
        // the line's last quote. For example, `  "PresetModeValue": "ABC",` yields ABC, and a line
        // without a quoted value yields an empty string.
        return Regex.Match(text, @"(?<=: *\"").+(?=\"")").Value;
    }

    /// <summary>
    /// <see cref="object"/>のプロパティから、指定した名前のプロパティを探して値を返す
    /// </summary>
    /// <param name="srcObject">ソースオブジェクト</param>
    /// <param name="targetPropName">プロパティ名</param>
    /// <returns>指定した名前のプロパティがない場合はnull</returns>
    private object? GetPropValue(object srcObject, string targetPropName)
    {
        // The runtime type is used, so the same lookup serves both the view model and the profile;
        // a missing name gives null.
        return srcObject.GetType().GetProperties().FirstOrDefault(s => s.Name == targetPropName)?.GetValue(srcObject);
    }

    /// <summary>
    /// モニターモデルがモニタープロファイルと互換性があるか
    /// </summary>
    /// <param name="atr">モニタープロファイルの属性</param>
    /// <param name="model">現在選択しているモデルの値</param>
    /// <returns>true:通信可能コマンド/false:通信不可コマンド</returns>
    private bool CheckCompatibility(MonitorProfileAttribute atr, CAPABILITY_STRING_MODEL model)
    {
        // OnlyPxPy properties apply only to SDM_U27M90 and SDM_F27M30, IgnorePxPy ones to every
        // other model, and properties with no option apply to all.
        return atr.CompatibilityOption switch
        {
            MonitorProfileCompatibilityOption.IgnorePxPy => model != CAPABILITY_STRING_MODEL.SDM_U27M90 && model != CAPABILITY_STRING_MODEL.SDM_F27M30,
            MonitorProfileCompatibilityOption.OnlyPxPy => model == CAPABILITY_STRING_MODEL.SDM_U27M90 || model == CAPABILITY_STRING_MODEL.SDM_F27M30,
            _ => true,
        };
    }

    /// <summary>
    /// インポートしようとしている設定ファイルが、選択されているディスプレイのモデルと一致しているかを判定する
    /// </summary>
    /// <param name="json">設定ファイルのJSON文字列</param>
    /// <returns>一致していればtrue</returns>
    /// <remarks>UHDと27型は同じモデルとして扱う</remarks>
    private bool IsSameModelImportFile(string json)
    {
        // A file's "UHD" series is accepted only for one specific device text; any other series
        // must equal Text2nd exactly.
        var fileModel = this.GetModelSeriesFromJson(json);
        if (fileModel == "UHD")
        {
            if ("SDM-U27M90" == this.mainViewModel.SelectedMonitorDevice.Text2nd)
            {
                return true;
            }
        }
        else if (fileModel == this.mainViewModel.SelectedMonitorDevice.Text2nd)
        {
            return true;
        }

        return false;
    }

    private string? GetModelSeriesFromJson(string json)
    {
        // The whole document is parsed into the base type just to read ModelSeries; malformed JSON
        // throws to Import's catch.
        return JsonSerializer.Deserialize<MonitorProfileBase>(json, jsonOptions)?.ModelSeries;
    }
    #endregion private Method
}
