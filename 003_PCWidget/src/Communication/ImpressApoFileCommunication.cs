/*
 * Builds per-user "Impress" virtualizer .ba files for supported headset models and points the game
 * parameters at them. For the standard and personalized variants in turn, it decrypts a
 * coefficient bin (regenerating it from a bundled zip and batch file when absent) and writes it as
 * a CSV file. It also writes the measured data held by ESACommunication as a CSV file, then runs a
 * bundled libba executable that combines the two into the output .ba. When coefficients are
 * unavailable, the measured data is unusable or libba fails, a standard .ba is copied under the
 * Impress name instead. The helper executable and DLLs, and the CSV files unless OutputLog is set,
 * are deleted after each run, and ImpressBaFileChanged reports creation (true) or deletion
 * (false).
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;

using PCWidget.Model;
using PCWidget.ViewModel;
using PCWidget.Properties;


namespace PCWidget.Communication
{
    public class ImpressApoFileCommunication : ApoFileCommunication
    {
        #region Constructor
        /// <summary>
        /// The value returned by Get_db_regularization is discarded here; the call still creates
        /// peak_limiting.cfg with the default value when the file is missing.
        /// </summary>
        public ImpressApoFileCommunication(ESACommunication esaCom)
        {
            this.esaCommunication = esaCom;
            this.Get_db_regularization();
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised from the finally blocks of CreateImpressBaFile (true) and DeleteAllImpressBaFile
        /// (false), so handlers run even when the work threw and the exception was only logged.
        /// </summary>
        public event EventHandler<bool> ImpressBaFileChanged;
        #endregion

        #region Properties
        /// <summary> ESACommunication </summary>
        private ESACommunication esaCommunication { get; }

        /// <summary>
        /// 周波数テーブル
        /// </summary>
        private static decimal[] frequencyData
        {
            // A new array is built on every read. Its order matters: coefficient rows are matched
            // to it by index, and the measured data for each side must have exactly as many
            // entries as it has.
            get
            {
                return new decimal[]
                {
                    23.4375m, 46.875m, 70.3125m, 93.75m, 117.1875m, 140.625m, 164.0625m, 187.5m,
                    210.9375m, 234.375m, 257.8125m, 281.25m, 304.6875m, 328.125m, 351.5625m, 375m,
                    398.4375m, 421.875m, 445.3125m, 468.75m, 492.1875m, 515.625m, 539.0625m, 562.5m,
                    585.9375m, 609.375m, 632.8125m, 656.25m, 679.6875m, 703.125m, 726.5625m, 750m,
                    773.4375m, 796.875m, 820.3125m, 843.75m, 867.1875m, 890.625m, 914.0625m, 937.5m,
                    960.9375m, 984.375m, 1007.8125m, 1031.25m, 1101.5625m, 1171.875m, 1242.1875m, 1265.625m,
                    1312.5m, 1382.8125m, 1476.5625m, 1500m, 1546.875m, 1640.625m, 1734.375m, 1851.5625m,
                    1968.75m, 2062.5m, 2203.125m, 2320.3125m, 2367.1875m, 2460.9375m, 2554.6875m, 2601.5625m,
                    2718.75m, 2812.5m, 2929.6875m, 2976.5625m, 3046.875m, 3164.0625m, 3281.25m, 3351.5625m,
                    3468.75m, 3539.0625m, 3609.375m, 3750m, 3820.3125m, 3960.9375m, 4125m, 4195.3125m,
                    4359.375m, 4453.125m, 4617.1875m, 4710.9375m, 4804.6875m, 4992.1875m, 5085.9375m, 5273.4375m,
                    5367.1875m, 5578.125m, 5695.3125m, 5906.25m, 6023.4375m, 6257.8125m, 6375m, 6632.8125m,
                    6750m, 7031.25m, 7148.4375m, 7429.6875m, 7570.3125m, 7875m, 8179.6875m, 8343.75m,
                    8648.4375m, 8812.5m, 9351.5625m, 9890.625m, 10476.5625m, 11085.9375m, 11742.1875m, 12421.875m,
                    13148.4375m, 13921.875m, 14742.1875m, 15609.375m, 16523.4375m, 17507.8125m, 18515.625m, 19617.1875m,
                    19992.1875m
                };
            }
        }
        #endregion


        #region Field
        /// <summary>
        /// Hashed with SHA-256 in GetDecryptedBinData to form the AES key.
        /// </summary>
        private static readonly string BIN_DATA_DECRYPT_KEY = "YOUR_BIN_DATA_DECRYPT_KEY";
        /// <summary>
        /// Written into a newly created peak_limiting.cfg; when the file holds exactly this value,
        /// no -dbreg argument is passed to libba.
        /// </summary>
        private static readonly float DEFAULT_DB_REGULARIZATION = -20.0f;
        /// <summary>
        /// Suffixes appended to the model name for the Impress output, e.g. model "M" gives
        /// "M_standard_A.ba" for standard and "M_A.ba" for personalized.
        /// </summary>
        private static readonly string HRTF_OFF_IMPRESS_ON_BA_FILE = "_standard_A.ba";
        private static readonly string HRTF_ON_IMPRESS_ON_BA_FILE = "_A.ba";
        /// <summary>
        /// The encrypted coefficient file is "{model}_param.bin" in the standard folder.
        /// </summary>
        private static readonly string COEF_BIN_FILE = "_param.bin";
        private static readonly string peakLimittingCfgFileName = "peak_limiting.cfg";

        /// <summary>
        /// The helper executable and both DLLs are written from resources into the same folder
        /// before libba runs and are deleted afterwards.
        /// </summary>
        private static readonly string libDllFileName = "libcrypto-1_1-x64.dll";
        private static readonly string runtimeDllFileName = "vcruntime140.dll";
        private static readonly string libBaFileName = "libba.exe";

        private static readonly string runtimeDllFilePath = Path.Combine(HrtfFileNames.InzoneHubFolderPath, runtimeDllFileName);
        private static readonly string libDllPath = Path.Combine(HrtfFileNames.InzoneHubFolderPath, libDllFileName);
        private static readonly string libBaExePath = Path.Combine(HrtfFileNames.InzoneHubFolderPath, libBaFileName);

        /// <summary>
        /// The bundled zip is written here and unpacked into the combine_csv folder beside it; both
        /// are removed after each regeneration.
        /// </summary>
        private static readonly string combineCsvPath = Path.Combine(HrtfFileNames.InzoneHubFolderPath, "combine_csv.zip");
        private static readonly string zipExtractPath = Path.Combine(Path.GetDirectoryName(combineCsvPath), "combine_csv\\");

        /// <summary>
        /// 引数入力モデル。「GTW」と「GTW_ForHRTF」は、「ImpressOnBa」に対応したモデルなので引数チェック
        /// </summary>
        private static readonly List<string> impressSupportedModels = new List<string>
        {
            HeadsetModels.GTW,
            HeadsetModels.GTW_ForHRTF
        };
        #endregion

        #region Property
        /// <summary>
        /// ログ（CSVファイル）の出力を切り替える
        /// </summary>
        public static bool OutputLog { get; set; }
        #endregion



        #region Method
        /// <summary>
        /// When virtualization is off, Impress is not configured, or the converted model is not in
        /// impressSupportedModels, the three-argument overload decides the settings. Otherwise the
        /// Impress .ba in the user folder is selected and Enable is forced on. ConvertModelString
        /// runs first, so the support check sees the converted name.
        /// </summary>
        public void SetVirtualizer(bool enabled, bool personalized, bool impressConfigured, string model)
        {
            model = ConvertModelString(model, personalized);

            if (!enabled || !impressConfigured || !impressSupportedModels.Contains(model))
            {
                this.SetVirtualizer(enabled, personalized, model);
            }
            else
            {
                this.gameParam.parameters.Virtualizer.RootPath = virtualizeUserPath;
                // Personalized selects the personalized .hki; otherwise the disabled .hki name is
                // used.
                this.gameParam.parameters.Virtualizer.CefNameHki = personalized ? HrtfFileNames.PersonalizeHki : HrtfDisabledHkiFileName;
                // e.g. model "M" gives "M_A.ba" when personalized and "M_standard_A.ba" otherwise.
                this.gameParam.parameters.Virtualizer.CoefNameBa = GetImpressBaFileName(model, personalized);
                this.gameParam.parameters.Virtualizer.AlcCfgName = GetCfgFileName(model, enabled);
                this.gameParam.parameters.Virtualizer.Enable = true;
            }

            // RootPath and CoefNameBa come from whichever branch ran above.
            var filePath = Path.Combine(this.gameParam.parameters.Virtualizer.RootPath, this.gameParam.parameters.Virtualizer.CoefNameBa);
            if (enabled)
            {
                // import向けバーチャライズのba、hkiファイルのチェック
                File.Exists(filePath);
            }
        }

        /// <summary>
        /// Impress向けのバーチャライズbaファイルを削除する。
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <returns>true：削除成功、false：削除失敗</returns>
        public bool DeleteAllImpressBaFile(string model)
        {
            // Becomes true when at least one of the two files was deleted before any exception. If
            // deleting the first file throws, the second is not tried.
            bool retVal = false;

            try
            {
                // The standard file is handled first, then the personalized one.
                bool personalized = false;
                model = ConvertModelString(model, personalized);
                string impressBaFilePath = GetImpressBaFilePath(model, personalized);
                if (File.Exists(impressBaFilePath))
                {
                    File.Delete(impressBaFilePath);
                    retVal = true;
                }

                personalized = true;
                impressBaFilePath = GetImpressBaFilePath(model, personalized);
                if (File.Exists(impressBaFilePath))
                {
                    File.Delete(impressBaFilePath);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            finally
            {
                // Raised with false whether or not anything was deleted.
                ImpressBaFileChanged?.Invoke(this, false);
            }

            return retVal;
        }

        /// <summary>
        /// Impress向けのバーチャライズbaファイルを作成し、ユーザ用のフォルダに格納する。
        /// </summary>
        /// <param name="model">モデル名</param>
        public void CreateImpressBaFile(string model)
        {
            // Each variant is built only when its output does not exist yet, so an existing .ba is
            // kept; DeleteAllImpressBaFile must run first to force a rebuild.
            try
            {
                bool personalized = false;
                model = ConvertModelString(model, personalized);
                var impressBaFilePath = Path.Combine(virtualizeUserPath, GetImpressBaFileName(model, personalized));
                if (!File.Exists(impressBaFilePath))
                {
                    // false (coefficients missing or libba failed) falls back to copying the
                    // standard .ba; null needs no copy because SaveImpressData already copied it.
                    var ret = this.CreateImpressBaFile(model, impressBaFilePath, personalized);
                    if (ret == false)
                    {
                        this.CopyStandardBaFile(model, personalized);
                    }
                }

                personalized = true;
                impressBaFilePath = Path.Combine(virtualizeUserPath, GetImpressBaFileName(model, personalized));
                if (!File.Exists(impressBaFilePath))
                {
                    var ret = this.CreateImpressBaFile(model, impressBaFilePath, personalized);
                    if (ret == false)
                    {
                        this.CopyStandardBaFile(model, personalized);
                    }
                }

                // ISコマンドが送信不可能な状態にする
                this.esaCommunication.DeleteImpressInfo();
            }
            catch (Exception ex)
            {
                Logger.Current.Exception(ex);
            }
            finally
            {
                // Raised with true even when building failed.
                ImpressBaFileChanged?.Invoke(this, true);
            }
        }

        /// <summary>
        /// Impress向けのバーチャライズbaファイルを作成する。
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="outputPath">出力先</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        /// <returns>true:成功、false:失敗、null：何もしてない状態(ファイルが存在しているか、計測不良)</returns>
        private bool? CreateImpressBaFile(string model, string outputPath, bool personalized)
        {
            // The coefficient CSV is written before the measured CSV, and the order of the checks
            // decides the result: false if coefficients are unavailable, null if measured data is
            // unusable, otherwise libba's exit status.
            try
            {
                // csvファイルを作る
                if (!this.CreateCoefCsvFile(model, personalized))
                {
                    return false;
                }

                // 計測値を保存する
                if (!this.SaveImpressData(model, personalized))
                {
                    return null;
                }

                // db_regularization
                var db_regularization = this.Get_db_regularization();

                // Each helper file is overwritten if it already exists.
                ExtractResourceToFile(Resources.vcruntime140, runtimeDllFilePath);
                ExtractResourceToFile(Resources.libcrypto_1_1_x64, libDllPath);
                ExtractResourceToFile(Resources.libba, libBaExePath);

                // For model "M", standard: -mdr "...\M_measured.csv" -gtw "...\M_coef.csv" -o
                // "...\M_standard_A.ba". With a cfg value of -15.5, " -dbreg -15.5" is appended;
                // Invariant formatting keeps the decimal point in every culture.
                string arg =
                    $"-mdr \"{GetImpressDataFilePath(model, false, personalized)}\" " +
                    $"-gtw \"{GetImpressDataFilePath(model, true, personalized)}\" " +
                    $"-o \"{outputPath}\"";

                if (db_regularization.HasValue)
                {
                    arg += FormattableString.Invariant($" -dbreg {db_regularization.Value}");
                }

                // True only when libba exits with code 0.
                return this.ProcessStart(libBaExePath, arg);
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions; the CSV files
                // are kept only while OutputLog is on.
                if (!OutputLog)
                {
                    string csvFilePath;

                    // 作成したcsvファイルを削除する
                    csvFilePath = GetImpressDataFilePath(model, false, personalized);
                    if (File.Exists(csvFilePath))
                    {
                        File.Delete(csvFilePath);
                    }
                    csvFilePath = GetImpressDataFilePath(model, true, personalized);
                    if (File.Exists(csvFilePath))
                    {
                        File.Delete(csvFilePath);
                    }
                }

                // Errors deleting the helper files are logged and swallowed, so they neither
                // replace the method's result nor an exception already propagating.
                try
                {
                    // 作成したファイルを削除する
                    if (File.Exists(runtimeDllFilePath))
                    {
                        File.Delete(runtimeDllFilePath);
                    }
                    if (File.Exists(libDllPath))
                    {
                        File.Delete(libDllPath);
                    }
                    if (File.Exists(libBaExePath))
                    {
                        File.Delete(libBaExePath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Impress用に計測したスタンダードHRTFを保存する。
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        private bool SaveImpressData(string model, bool personalized)
        {
            // InitializeImpressInfo runs before ImpressData is read. The data is rejected when it
            // is null, when any side is null, or when any side's length differs from
            // frequencyData; in that case the standard .ba is copied and false is returned.
            this.esaCommunication.InitializeImpressInfo();

            if (this.esaCommunication.ImpressData == null ||
                this.esaCommunication.ImpressData.Any(d => d.Value == null) ||
                this.esaCommunication.ImpressData.Any(i => i.Value.Length != frequencyData.Length))
            {
                this.CopyStandardBaFile(model, personalized);
                return false;
            }
            else
            {
                // Rows are "frequency,left,right", e.g. "23.4375,-5.5,-3" for raw bytes 0xF5 and
                // 0xFA.
                using (var csv = CreateBomFile(GetImpressDataFilePath(model, false, personalized)))
                using (var writer = new StreamWriter(csv, new UTF8Encoding(false)))
                {
                    foreach (var a in frequencyData.Zip(
                        this.esaCommunication.ImpressData[SIDE.LEFT],
                        this.esaCommunication.ImpressData[SIDE.RIGHT]))
                    {
                        writer.WriteLine(FormattableString.Invariant($"{a.Item1},{ConvertMeasuredData(a.Item2)},{ConvertMeasuredData(a.Item3)}"));
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Writes the UTF-8 byte order mark by hand and returns the open stream. Callers wrap it in
        /// a StreamWriter using UTF8Encoding(false), so the mark appears once, and disposing that
        /// writer closes this stream.
        /// </summary>
        private FileStream CreateBomFile(string path)
        {
            var csv = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            csv.WriteByte(0xEF);
            csv.WriteByte(0xBB);
            csv.WriteByte(0xBF);
            return csv;
        }

        /// <summary>
        /// Reads the byte as the two's complement of a count of half units and prints the value as
        /// negative: 0xF5 gives 256-245=11, 11&gt;&gt;1=5, and the set low bit adds ".5", so the
        /// result is "-5.5". 0xFA gives "-3", and 0x00 gives "-0".
        /// </summary>
        private string ConvertMeasuredData(byte rawData)
        {
            var val = ((~rawData + 1) & 0xFF) >> 1;

            return FormattableString.Invariant($"-{val}{(((rawData & 1) == 1) ? ".5" : string.Empty)}");
        }

        /// <summary>
        /// 係数binファイルを復号化して、係数のCSVファイルを作成する。
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        private bool CreateCoefCsvFile(string model, bool personalized)
        {
            // Writes nothing and returns false when GetCoefBinData returns null; otherwise rows
            // are "frequency,coefficient".
            var datas = GetCoefBinData(model, personalized);
            if (datas != null)
            {
                using (var csv = CreateBomFile(GetImpressDataFilePath(model, true, personalized)))
                using (var writer = new StreamWriter(csv, new UTF8Encoding(false)))
                {
                    foreach (var a in frequencyData.Zip(datas))
                    {
                        writer.WriteLine(FormattableString.Invariant($"{a.Item1},{a.Item2}"));
                    }
                }
            }

            return datas != null;
        }

        /// <summary>
        /// 係数binファイルを復号化して値を変換して返し、無い場合は、インストーラーに含まれるcsvファイルを圧縮して入れたZIPファイルを解凍してで新規から変換処理を行う。
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        private decimal[] GetCoefBinData(string model, bool personalized)
        {
            // The bin is looked up in the standard folder and is regenerated only when it is
            // missing there.
            var coefBinFileName = FormattableString.Invariant($"{model}{COEF_BIN_FILE}");
            var coefBinFilePath = Path.Combine(virtualizeStandardPath, coefBinFileName);
            var retList = new List<decimal>();

            if (!File.Exists(coefBinFilePath))
            {
                try
                {
                    // Regeneration writes the zip and unpacks it if the combine_csv folder does
                    // not exist. It then creates the output folder and runs "{model}.bat" with the
                    // unpacked folder as working directory. Finally it copies
                    // output\{model}_param.bin into the standard folder, overwriting any existing
                    // file. If the batch produces no file, File.Copy throws.
                    ExtractResourceToFile(Resources.combine_csv, combineCsvPath);

                    if (File.Exists(combineCsvPath))
                    {
                        var resultPath = Path.Combine(zipExtractPath, "output\\");

                        if (!Directory.Exists(Path.GetDirectoryName(zipExtractPath)))
                        {
                            ZipFile.ExtractToDirectory(combineCsvPath, zipExtractPath);
                            Directory.CreateDirectory(resultPath);
                        }

                        var batFilePath = Path.Combine(zipExtractPath, $"{model}.bat");
                        ProcessStart(batFilePath, string.Empty, zipExtractPath);

                        File.Copy(Path.Combine(resultPath, coefBinFileName), coefBinFilePath, true);
                    }
                }
                finally
                {
                    // The unpacked folder and the zip are removed even when regeneration throws,
                    // so every later regeneration unpacks afresh.
                    if (Directory.Exists(zipExtractPath))
                    {
                        Directory.Delete(zipExtractPath, true);
                    }
                    if (File.Exists(combineCsvPath))
                    {
                        File.Delete(combineCsvPath);
                    }
                }
            }

            // If the bin still does not exist here, File.ReadAllBytes throws and the exception
            // reaches the public CreateImpressBaFile. The decrypted bytes are read as ASCII lines.
            var decodeBinData = GetDecryptedBinData(File.ReadAllBytes(coefBinFilePath));
            var records =
                Encoding.ASCII
                    .GetString(decodeBinData)
                    .Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < records.Length; i++)
            {
                var items =
                    records[i].Split(',', StringSplitOptions.RemoveEmptyEntries);

                // Row i is kept only if it has three fields, its first field equals
                // frequencyData[i] numerically, and the chosen column parses. Column 1 is used for
                // personalized and column 2 for standard, so "23.4375,-1.2,-0.8" yields -1.2 or
                // -0.8.
                if (items.Length == 3 &&
                    decimal.TryParse(items[0], NumberStyles.Number, CultureInfo.InvariantCulture, out var freq) &&
                    freq.Equals(frequencyData[i]) &&
                    decimal.TryParse(items[personalized ? 1 : 2], NumberStyles.Number, CultureInfo.InvariantCulture, out var gain))
                {
                    retList.Add(gain);
                }
            }
            // Any rejected row leaves the list short, so a single bad line makes the whole result
            // null.
            return (retList.Count == frequencyData.Length) ? retList.ToArray() : null;
        }

        /// <summary>
        /// Runs the file without a shell or window, captures both output streams and waits for it
        /// to exit; success means exit code 0. workDir is applied only when it is non-empty.
        /// </summary>
        private bool ProcessStart(string executeFilePath, string arg, string workDir = null)
        {
            var success = false;
            var pi = new ProcessStartInfo(executeFilePath, arg);
            pi.UseShellExecute = false;
            pi.RedirectStandardError = true;
            pi.RedirectStandardOutput = true;
            pi.RedirectStandardInput = false;
            pi.CreateNoWindow = true;
            if (!string.IsNullOrEmpty(workDir))
            {
                pi.WorkingDirectory = workDir;
            }

            using (var p = Process.Start(pi))
            {
                // Standard output is read asynchronously while standard error is read to the end,
                // so neither pipe can fill up and block both processes.
                var standardOutputTask = p.StandardOutput.ReadToEndAsync();
                string standardError = p.StandardError.ReadToEnd();
                string standardOutput = standardOutputTask.Result;
                string allMassage = standardError + standardOutput;

                // ExitCode is read only after WaitForExit, once both streams have been read to the
                // end.
                p.WaitForExit();
                success = (p.ExitCode == 0);
                p.Close();
            }

            return success;
        }

        /// <summary>
        /// The first line containing both "peak_limiting" and "=" that yields a float decides the
        /// result: "peak_limiting=-15.5" returns -15.5, while "peak_limiting=-20.0" returns null
        /// because it equals the default. Lines without a parsable value are skipped. A missing
        /// file is created with the default, and null is returned.
        /// </summary>
        private float? Get_db_regularization()
        {
            var peakLimittingCfgFilePath = Path.Combine(virtualizeStandardPath, peakLimittingCfgFileName);
            if (File.Exists(peakLimittingCfgFilePath))
            {
                foreach (var line in File.ReadAllLines(peakLimittingCfgFilePath))
                {
                    if (line.Contains("peak_limiting") && line.Contains("="))
                    {
                        // The first part that parses as a float is used; in "peak_limiting=-15.5"
                        // the name part fails to parse and "-15.5" is taken.
                        var val = line.Split("=", StringSplitOptions.None)
                                      .Where(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var _))
                                      .FirstOrDefault();
                        if (!string.IsNullOrEmpty(val))
                        {
                            var tmp = float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);

                            return !tmp.Equals(DEFAULT_DB_REGULARIZATION) ? tmp : default(float?);
                        }
                    }
                }
            }
            else
            {
                using (var stream = File.Create(peakLimittingCfgFilePath))
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    // N1 with invariant formatting writes the default as "peak_limiting=-20.0".
                    writer.WriteLine(FormattableString.Invariant($"peak_limiting={DEFAULT_DB_REGULARIZATION:N1}"));
                }
            }
            return default(float?);
        }

        /// <summary>
        /// Copies the user-folder standard .ba over the Impress name, overwriting it. The source is
        /// model + HrtfFileExtensions.Ba when personalized and model + StandardBaFileNameSuffix
        /// otherwise. Nothing happens when the source is absent.
        /// </summary>
        private void CopyStandardBaFile(string model, bool personalized)
        {
            var impressStandardBaFileName = GetImpressStandardBaFileName(model, personalized);
            var standardBaFilePath = Path.Combine(virtualizeUserPath, impressStandardBaFileName);
            if (File.Exists(standardBaFilePath))
            {
                var impressBaFileName = GetImpressBaFileName(model, personalized);
                var impressBaFilePath = Path.Combine(virtualizeUserPath, impressBaFileName);
                File.Copy(standardBaFilePath, impressBaFilePath, true);
            }
        }

        /// <summary>
        /// Impress用の企画値のファイルをに出力するディレクトリパスを取得する
        /// <para>ユーザごとのディレクトリが返却されます</para>
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="isCoefDataFile">エンハンス企画値のCSVファイルかどうか</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        /// <returns>Impress用の企画値のファイルをに出力するディレクトリパス</returns>
        private static string GetImpressDataFilePath(string model, bool isCoefDataFile, bool personalized)
        {
            // Gives four names per model, e.g. for "M": M_measured.csv, M_coef.csv,
            // M_measured_personalized.csv and M_coef_personalized.csv, so the standard and
            // personalized runs do not overwrite each other's files.
            return Path.Combine(
                virtualizeUserPath,
                FormattableString.Invariant($"{model}{(isCoefDataFile ? "_coef" : "_measured")}{(personalized ? "_personalized" : string.Empty)}.csv"));
        }

        /// <summary>
        /// Impress向けのバーチャライズbaファイルを保存するディレクトリパスを取得する
        /// <para>ユーザごとのディレクトリが返却されます</para>
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        /// <returns>Impress向けのバーチャライズbaファイルを保存するディレクトリパス</returns>
        private static string GetImpressBaFilePath(string model, bool personalized)
        {
            return Path.Combine(virtualizeUserPath, GetImpressBaFileName(model, personalized));
        }

        /// <summary>
        /// Impress向けのバーチャライズbaファイル名を取得する
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        /// <returns>Impress向けのバーチャライズbaファイル名</returns>
        private static string GetImpressBaFileName(string model, bool personalized)
        {
            return FormattableString.Invariant($"{model}{(personalized ? HRTF_ON_IMPRESS_ON_BA_FILE : HRTF_OFF_IMPRESS_ON_BA_FILE)}");
        }

        /// <summary>
        /// Impress向けのスタンダードHRTFのバーチャライズbaファイル名を取得する
        /// </summary>
        /// <param name="model">モデル名</param>
        /// <param name="personalized">パーソナライズドHRTF用か(そうでなければスタンダードHRTF用)</param>
        /// <returns>Impress向けのスタンダードHRTFのバーチャライズbaファイル名</returns>
        private static string GetImpressStandardBaFileName(string model, bool personalized)
        {
            return FormattableString.Invariant($"{model}{(personalized ? HrtfFileExtensions.Ba : StandardBaFileNameSuffix)}");
        }


        /// <summary>
        /// FileMode.Create truncates an existing file, so older content is replaced.
        /// </summary>
        private void ExtractResourceToFile(byte[] resource, string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                fs.Write(resource, 0, resource.Length);
            }
        }

        /// <summary>
        /// 暗号化されたバイナリデータを復号化する。
        /// <para>暗号アルゴリズムはAES(128bit)を使用する。</para>
        /// </summary>
        /// <param name="plainBytes">暗号化されたバイナリデータ</param>
        /// <returns>復号化されたバイナリデータ</returns>
        private byte[] GetDecryptedBinData(byte[] plainBytes)
        {
            byte[] retVal;

            // Decrypts in ECB mode with zero padding.
            using (var aes = Aes.Create())
            {
                aes.BlockSize = 128;
                aes.KeySize = 128;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.Zeros;

                using (var sha2 = SHA256.Create())
                {
                    // The key is the SHA-256 hash of the UTF-8 bytes of BIN_DATA_DECRYPT_KEY.
                    aes.Key = sha2.ComputeHash(new UTF8Encoding().GetBytes(BIN_DATA_DECRYPT_KEY));
                }

                using (var decryptor = aes.CreateDecryptor())
                using (var memoryStream = new MemoryStream(plainBytes))
                {
                    byte[] decryptedData = new byte[plainBytes.Length];
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Read calls are repeated into a buffer the size of the ciphertext until the
                        // stream ends. The bytes they do not fill stay zero and are removed below.
                        int offset = 0;
                        int read;
                        while ((read = cryptoStream.Read(decryptedData, offset, decryptedData.Length - offset)) > 0)
                        {
                            offset += read;
                        }
                    }

                    // Removing every 0x00 byte drops both the zero padding and the unfilled tail
                    // of the buffer; any zero byte inside the data is dropped as well.
                    var list = decryptedData.ToList();
                    list.RemoveAll(d => d == 0x00);

                    retVal = list.ToArray();
                }
            }

            return retVal;
        }
        #endregion

    }
}
