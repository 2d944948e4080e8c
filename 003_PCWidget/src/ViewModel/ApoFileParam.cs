/*
 * Loads, defaults and writes a YAML settings file of audio-processing parameters, and holds the
 * values in the nested ApoParameter object exposed through the parameters field. Construction
 * first fills parameters with defaults for the given YamlType. It then either decodes the existing
 * file, or writes the defaults out when the file is missing or fails to load. Loading goes through
 * YamlDotNet into the loosely typed ParamData, where most sections are lists of single-key
 * dictionaries; DecodeParameters clears parameters, and each section class converts its own keys
 * with the shared static Decode helpers. Writing is done line by line with ApoFileWriter, whose
 * WriteLine overloads format decimals, bools and arrays in the forms the Decode helpers read back.
 * The fixed-length arrays are allocated once in the ApoParameter constructor, and clearing and
 * decoding write into them in place.
 */
using System.Collections.Generic;
using System.Linq;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// APO 関連処理
    /// </summary>
    public class ApoFileParam
    {
        /// <summary>
        /// Current settings. Only the init method assigns this field within the class, so callers
        /// may keep the reference. DecodeParameters and ClearAllData change its contents in place,
        /// while SetInitialData also swaps most EQ and preamp arrays for new ones.
        /// </summary>
        public ApoParameter parameters;

        // YAMLファイルのエンコード・デコードバッファ
        private ParamData paramdata;

        /// <summary>
        /// Slot count of every coefficient and band-parameter array in both equalizers. The
        /// constructor, ClearAllData and the default tables all rely on this length. Each default
        /// table lists exactly 12 literals with this size, so changing the constant means changing
        /// every table, or the array initializers no longer compile.
        /// </summary>
        private const int eqMaxParams   = 12; // EQのパラメータの最大数
        /// <summary>
        /// Length of the preamp Fc and Q arrays. The default table in SetInitialData lists exactly
        /// three values for each, while the writer and the decoder simply use whatever length the
        /// array has.
        /// </summary>
        private const int preampMaxParams   = 3;  // プリアンプパラメータの最大数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="yamlPath">YAMLファイルのパス</param>
        /// <param name="yamlType">YAMLファイルのタイプ(ゲーム/チャット)</param>
        public ApoFileParam(string yamlPath, YamlType yamlType)
        {
            // All setup, including reading and possibly writing the file at yamlPath, happens
            // inside construction, so creating an instance touches the disk.
            ApoFileParam_init(yamlPath, yamlType);
        }

        /// <summary>
        ///   初期化処理
        /// </summary>
        private void ApoFileParam_init(string yamlPath, YamlType yamlType)
        {
            // A fresh ParamData with its default empty sections; LoadYamlFile replaces it with the
            // deserialized result when a file is read.
            paramdata = new ParamData();
            // The ApoParameter constructor allocates every fixed-length array that ClearAllData
            // and the decoders later copy into, so this must come before SetInitialData and any
            // decode.
            parameters = new ApoParameter();
            // 初期データをセットする
            parameters.SetInitialData(yamlType);

            // YAMLファイルの有無チェック
            if (System.IO.File.Exists(yamlPath))
            {
                // LoadYamlFile returns -1 for an empty document and for any exception while
                // reading, parsing or decoding. Because DecodeParameters clears parameters before
                // filling it, a failure can leave the values cleared or half filled, so the
                // defaults are set again before the file is rewritten.
                if (LoadYamlFile(yamlPath) != 0) // 読み込み失敗ならば
                {
                    // YAMLファイルの中身が異常値だったらファイルを再生成する
                    parameters.SetInitialData(yamlType);
                    // Overwrites the unreadable file with the defaults just restored, so the next
                    // load finds a file in the layout this class writes; a write failure is only
                    // logged.
                    MakeYamlFile(yamlPath);
                }
            }
            else
            {
                // YAMLファイルがなかったら、初期値でファイルを生成する
                MakeYamlFile(yamlPath);
            }
        }

        //
        // YAMLファイル操作メソッド
        //

        /// <summary>
        /// YAMLファイルから設定値を読み込む
        /// </summary>
        /// <param name="loadPath">読み込みファイルパス</param>
        /// <returns>読み込み処理成否（0:成功, -1:失敗）</returns>
        public int LoadYamlFile(string loadPath)
        {
            // Stays 0 unless the catch block runs; the empty-document case returns -1 directly.
            int ret = 0;

            // The try covers opening, parsing and DecodeParameters, so a bad value in any section,
            // such as a non-numeric gain, ends as -1 instead of an exception reaching the caller.
            try
            {
                // YAMLファイルを読み込む
                using (var yamlReader = new System.IO.StreamReader(loadPath, System.Text.Encoding.UTF8))
                {
                    // YAMLファイルパース
                    var deserializer = new YamlDotNet.Serialization.Deserializer();
                    // Replaces the paramdata field, so DecodeParameters reads this file's data.
                    // The default YamlDotNet Deserializer matches keys to ParamData property names
                    // exactly as spelled, which is why those properties are lower case; a key with
                    // no matching property makes it throw, giving -1.
                    paramdata = deserializer.Deserialize<ParamData>(yamlReader);

                    // An empty document deserializes to null, and this returns before
                    // DecodeParameters runs, so parameters keeps whatever it held before the call.
                    if (paramdata == null)
                    {
                        // Returning from inside the using block still disposes the reader.
                        return -1;
                    }

                    // 読み込んだ設定値のファイルデコード
                    DecodeParameters();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and turned into the -1 result; the exception is not
                // rethrown.
                Model.Logger.Current.Exception(ex);
                ret = -1;
            }

            // 0 means the document was parsed and every section decoded without an exception.
            return ret;
        }

        /// <summary>
        /// YAMLファイルに設定値を書き込む
        /// </summary>
        /// <param name="makePath">生成ファイルパス</param>
        public void MakeYamlFile(string makePath)
        {
            // Errors from opening or writing are logged in the catch below, and the method then
            // returns normally, so the caller receives no result to test.
            try
            {
                // FileMode.Create truncates an existing file or creates a new one, so the whole
                // file is rewritten on each call; FileShare.Read lets other readers open it during
                // the write.
                using (var yamlWriteStream = new System.IO.FileStream(makePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                {
                    // BOMなし
                    using (var yamlWriter = new ApoFileWriter(yamlWriteStream, new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false)))
                    {
                        // Forces LF line endings whatever the platform default is.
                        yamlWriter.NewLine = "\n";

                        // The doubled braces are format escapes, so the value lands inside literal
                        // braces: a value X gives interamplifier: {X}. YAML reads that as a
                        // one-key flow mapping, which is why ParamData holds interamplifier as a
                        // dictionary and DecodeParameters takes its key.
                        yamlWriter.WriteLine("interamplifier: {{{0}}}", parameters.Interamplifier);
                        // Name and device are written inside double quotes, while the other scalar
                        // settings that follow are written bare.
                        yamlWriter.WriteLine("name: \"{0}\"", parameters.Name);
                        yamlWriter.WriteLine("device: \"{0}\"", parameters.Device);
                        // Label is written bare and with a capital L, matching the ParamData
                        // property Label rather than the lower-case style of the other keys.
                        yamlWriter.WriteLine("Label: {0}", parameters.Label);
                        // Version and dump_parameter are strings passed as they are; a null value
                        // makes ApoFileWriter skip the whole line, key included.
                        yamlWriter.WriteLine("version: {0}", parameters.Version);
                        yamlWriter.WriteLine("dump_parameter: {0}", parameters.Dump_parameter);
                        // Active and sysfx_disable go through the bool overload and become true or
                        // false. DecodeBoolean accepts that text for sysfx_disable, while active
                        // is converted straight into a bool by the deserializer.
                        yamlWriter.WriteLine("active: {0}", parameters.Active);
                        yamlWriter.WriteLine("sysfx_disable: {0}", parameters.Sysfx_disable);
                        yamlWriter.WriteLine("fx: {0}", parameters.Fx);
                        // Each virtualizer setting is written as its own list item holding one
                        // key, the shape VirtualizerPar.DecodeParameters expects: a list of
                        // dictionaries scanned key by key.
                        yamlWriter.WriteLine("virtualizer:");
                        // Uses the bool overload, writing true or false, which VirtualizerPar
                        // reads back with DecodeBoolean.
                        yamlWriter.WriteLine("  - enable: {0}", parameters.Virtualizer.Enable);
                        // RootPath is written without quotes; in a plain YAML scalar the
                        // backslashes of the default Windows path are kept as ordinary characters.
                        yamlWriter.WriteLine("  - rootpath: {0}", parameters.Virtualizer.RootPath); // 注意
                        yamlWriter.WriteLine("  - cef_name_hki: {0}", parameters.Virtualizer.CefNameHki); // 注意
                        yamlWriter.WriteLine("  - coef_name_ba: {0}", parameters.Virtualizer.CoefNameBa); // 注意
                        yamlWriter.WriteLine("  - alc_cfg_name: {0}", parameters.Virtualizer.AlcCfgName); // 注意

                        // Blank lines only separate the sections for a reader of the file; YAML
                        // ignores them.
                        yamlWriter.WriteLine();
                        // Unlike the list-shaped sections, mode_equalizer is a mapping: enable is
                        // a direct key, and coeffs and params hold lists of single-key items,
                        // matching ParamData.Equalizer.
                        yamlWriter.WriteLine("mode_equalizer:");
                        // Written as true or false; the deserializer converts it into the bool
                        // ParamData.Equalizer.enable.
                        yamlWriter.WriteLine("  enable: {0}", parameters.ModeEqualizer.Enable);
                        yamlWriter.WriteLine();
                        yamlWriter.WriteLine("  coeffs:"); // 注意
                        // The bool[] overload writes 1 or 0 per slot inside the brackets, e.g. [1,
                        // 1, 0], which DecodeBooleanArray turns back into bools through an integer
                        // conversion.
                        yamlWriter.WriteLine("    - enables: [{0}]", parameters.ModeEqualizer.Coeffs.Enables);
                        // The decimal[] overload joins every slot of the array with
                        // invariant-culture formatting, so the separator is a dot and the unused
                        // trailing slots appear as 0.
                        yamlWriter.WriteLine("    - a1: [{0}]", parameters.ModeEqualizer.Coeffs.A1);
                        yamlWriter.WriteLine("    - a2: [{0}]", parameters.ModeEqualizer.Coeffs.A2);
                        yamlWriter.WriteLine("    - b0: [{0}]", parameters.ModeEqualizer.Coeffs.B0);
                        yamlWriter.WriteLine("    - b1: [{0}]", parameters.ModeEqualizer.Coeffs.B1);
                        yamlWriter.WriteLine("    - b2: [{0}]", parameters.ModeEqualizer.Coeffs.B2);
                        yamlWriter.WriteLine();
                        // params uses the same list-of-one-key-items layout as coeffs; its keys
                        // enables, type, fc, q and gain are the ones EqParamsPar.DecodeParameters
                        // switches on.
                        yamlWriter.WriteLine("  params:"); // 注意
                        yamlWriter.WriteLine("    - enables: [{0}]", parameters.ModeEqualizer.Params.Enables);
                        yamlWriter.WriteLine("    - type: [{0}]", parameters.ModeEqualizer.Params.Type);
                        yamlWriter.WriteLine("    - fc: [{0}]", parameters.ModeEqualizer.Params.Fc);
                        yamlWriter.WriteLine("    - q: [{0}]", parameters.ModeEqualizer.Params.Q);
                        yamlWriter.WriteLine("    - gain: [{0}]", parameters.ModeEqualizer.Params.Gain);

                        yamlWriter.WriteLine();
                        // Same layout as mode_equalizer, written from the Equalizer object.
                        yamlWriter.WriteLine("equalizer:");
                        yamlWriter.WriteLine("  enable: {0}", parameters.Equalizer.Enable);
                        yamlWriter.WriteLine();
                        yamlWriter.WriteLine("  coeffs:");                                   // 注意
                        yamlWriter.WriteLine("    - enables: [{0}]", parameters.Equalizer.Coeffs.Enables);
                        yamlWriter.WriteLine("    - a1: [{0}]", parameters.Equalizer.Coeffs.A1);
                        yamlWriter.WriteLine("    - a2: [{0}]", parameters.Equalizer.Coeffs.A2);
                        yamlWriter.WriteLine("    - b0: [{0}]", parameters.Equalizer.Coeffs.B0);
                        yamlWriter.WriteLine("    - b1: [{0}]", parameters.Equalizer.Coeffs.B1);
                        yamlWriter.WriteLine("    - b2: [{0}]", parameters.Equalizer.Coeffs.B2);
                        yamlWriter.WriteLine();
                        yamlWriter.WriteLine("  params:"); // 注意
                        yamlWriter.WriteLine("    - enables: [{0}]", parameters.Equalizer.Params.Enables);
                        yamlWriter.WriteLine("    - type: [{0}]", parameters.Equalizer.Params.Type);
                        yamlWriter.WriteLine("    - fc: [{0}]", parameters.Equalizer.Params.Fc);
                        yamlWriter.WriteLine("    - q: [{0}]", parameters.Equalizer.Params.Q);
                        yamlWriter.WriteLine("    - gain: [{0}]", parameters.Equalizer.Params.Gain);

                        yamlWriter.WriteLine();
                        // Amp sections, like alc, drc and preamp below, are lists of single-key
                        // items indented by four spaces; each decoder reads only the keys named in
                        // its switch.
                        yamlWriter.WriteLine("amp1:");
                        yamlWriter.WriteLine("    - enable: {0}", parameters.Amp1.Enable);
                        // Gain is a decimal written with invariant culture; e.g. the Game default
                        // for Amp1 comes out as gain: -18.
                        yamlWriter.WriteLine("    - gain: {0}", parameters.Amp1.Gain);
                        yamlWriter.WriteLine("amp2:");
                        yamlWriter.WriteLine("    - enable: {0}", parameters.Amp2.Enable);
                        yamlWriter.WriteLine("    - gain: {0}", parameters.Amp2.Gain);

                        yamlWriter.WriteLine();
                        // Key spellings here, including the camel-case attackTime and releaseTime,
                        // must match the case labels in AlcPar.DecodeParameters, because the
                        // comparison there is case-sensitive.
                        yamlWriter.WriteLine("alc:");
                        yamlWriter.WriteLine("    - enable: {0}", parameters.Alc.Enable);
                        yamlWriter.WriteLine("    - threshold: {0}", parameters.Alc.Threshold);
                        yamlWriter.WriteLine("    - ratio: {0}", parameters.Alc.Ratio);
                        yamlWriter.WriteLine("    - attackTime: {0}", parameters.Alc.AttackTime);
                        // A decimal keeps the scale of its value, so the default ReleaseTime of
                        // 1.000m is written as 1.000 and parses back to the same value.
                        yamlWriter.WriteLine("    - releaseTime: {0}", parameters.Alc.ReleaseTime);

                        yamlWriter.WriteLine();
                        // DRC has three groups of four values, prefixed u, l and s; each key
                        // written here has a matching case in DrcPar.DecodeParameters.
                        yamlWriter.WriteLine("drc:");
                        yamlWriter.WriteLine("    - enable: {0}", parameters.Drc.Enable);
                        yamlWriter.WriteLine("    - uthreshold: {0}", parameters.Drc.Uthreshold);
                        yamlWriter.WriteLine("    - uratio: {0}", parameters.Drc.Uratio);
                        yamlWriter.WriteLine("    - uattackTime: {0}", parameters.Drc.UattackTime);
                        yamlWriter.WriteLine("    - ureleaseTime: {0}", parameters.Drc.UreleaseTime);
                        yamlWriter.WriteLine("    - lthreshold: {0}", parameters.Drc.Lthreshold);
                        yamlWriter.WriteLine("    - lratio: {0}", parameters.Drc.Lratio);
                        yamlWriter.WriteLine("    - lattackTime: {0}", parameters.Drc.LattackTime);
                        yamlWriter.WriteLine("    - lreleaseTime: {0}", parameters.Drc.LreleaseTime);
                        yamlWriter.WriteLine("    - sthreshold: {0}", parameters.Drc.Sthreshold);
                        yamlWriter.WriteLine("    - sratio: {0}", parameters.Drc.Sratio);
                        yamlWriter.WriteLine("    - sattackTime: {0}", parameters.Drc.SattackTime);
                        yamlWriter.WriteLine("    - sreleaseTime: {0}", parameters.Drc.SreleaseTime);

                        // プリアンプ
                        yamlWriter.WriteLine();
                        // Preamp mixes scalar keys with two bracketed arrays; fc and q each hold
                        // preampMaxParams values, e.g. fc: [125, 500, 4000] with the defaults.
                        yamlWriter.WriteLine("preamp:");
                        yamlWriter.WriteLine("    - enable: {0}", parameters.Preamp.Enable);
                        yamlWriter.WriteLine("    - gain: {0}", parameters.Preamp.Gain);
                        yamlWriter.WriteLine("    - high: {0}", parameters.Preamp.High);
                        yamlWriter.WriteLine("    - mid: {0}", parameters.Preamp.Mid);
                        yamlWriter.WriteLine("    - low: {0}", parameters.Preamp.Low);
                        yamlWriter.WriteLine("    - fc: [{0}]", parameters.Preamp.Fc);
                        yamlWriter.WriteLine("    - q: [{0}]", parameters.Preamp.Q);

                        // Pushes any buffered text to the file stream before the using blocks
                        // dispose the writer and the stream.
                        yamlWriter.Flush();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Logged and not rethrown, the same handling LoadYamlFile uses.
                Model.Logger.Current.Exception(ex);
            }
        }

        /// <summary>
        /// YAML[string]データ値のデコード
        /// </summary>
        /// <param name="param">デコード対象</param>
        /// <returns>データ値</returns>
        private static string DecodeString(object param)
        {
            // Any value that is not a string, null included, becomes an empty string, so string
            // settings decoded through this helper are never null.
            return (param as string) ?? string.Empty;
        }

        /// <summary>
        /// YAML[decimal]データ値のデコード
        /// </summary>
        /// <param name="param">デコード対象</param>
        /// <returns>データ値</returns>
        private static decimal DecodeDecimal(object param)
        {
            // Invariant culture keeps the dot as separator whatever the system locale. A null
            // value gives 0, and text that is not a plain number, such as an exponent form, throws
            // FormatException, which LoadYamlFile turns into -1.
            return System.Convert.ToDecimal(param, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// YAML[bool]データ値のデコード
        /// </summary>
        /// <param name="param">デコード対象</param>
        /// <returns>データ値</returns>
        private static bool DecodeBoolean(object param)
        {
            // Only the exact lower-case strings true and yes give true; True, 1, any other text
            // and any non-string value give false.
            string strParam     = param as string;
            return   ((strParam == "true") || (strParam == "yes"));
        }

        /// <summary>
        /// YAML[decimal配列]データ値のデコード
        /// </summary>
        /// <param name="array">デコード対象配列</param>
        /// <param name="param">デコード対象</param>
        private static void DecodeDecimalArray(decimal[] array, object param)
        {
            // A value that is not a YAML sequence, such as a bare scalar or null, leaves the array
            // unchanged.
            if (param is List<object> paramList)
            {
                // Copies only as many items as both lengths allow: a 10-item list into a 12-slot
                // array fills indexes 0 to 9 and leaves 10 and 11 as they were, and a 14-item list
                // drops its last two.
                for (int i = 0; i < array.Length && i < paramList.Count; ++i)
                {
                    // A non-numeric item throws part-way through, after the earlier slots have
                    // already been written.
                    array[i] = System.Convert.ToDecimal(paramList[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// YAML[bool配列]データ値のデコード
        /// </summary>
        /// <param name="array">デコード対象配列</param>
        /// <param name="param">デコード対象</param>
        private static void DecodeBooleanArray(bool[] array, object param)
        {
            // Same shape rules as DecodeDecimalArray: a non-sequence is ignored and only the
            // overlapping length is copied.
            if (param is List<object> paramList)
            {
                for (int i = 0; i < array.Length && i < paramList.Count; ++i)
                {
                    // Each item is read as an integer, so 1 or any other nonzero number gives true
                    // and 0 gives false; text such as true cannot be converted and throws, which
                    // fails the whole load.
                    array[i] = (System.Convert.ToInt32(paramList[i], System.Globalization.CultureInfo.InvariantCulture) != 0);
                }
            }
        }

        /// <summary>
        /// 読み込んだYAMLファイルの設定値をデコードする
        /// </summary>
        public void DecodeParameters()
        {
            // Clearing first means a key missing from the file ends up null, false or zero rather
            // than keeping its default. ClearAllData copies into the arrays allocated by the
            // ApoParameter constructor, so those must exist.
            parameters.ClearAllData();

            // interamplifier は解析対象外
            foreach (string keystr in paramdata.interamplifier.Keys)
            {
                // Every key of the interamplifier mapping is assigned in turn, so the last key
                // enumerated is kept; a file written by MakeYamlFile holds exactly one, the value
                // inside the braces. A null mapping throws here, ending the load with -1.
                parameters.Interamplifier = keystr;
            }
            // Plain string and bool fields are copied straight across, so a value absent from the
            // file arrives as null, or false for active.
            parameters.Name           = paramdata.name;
            parameters.Device         = paramdata.device;
            parameters.Label          = paramdata.Label;
            parameters.Version        = paramdata.version;
            parameters.Dump_parameter = paramdata.dump_parameter;
            parameters.Active         = paramdata.active;
            // sysfx_disable is held as a string in ParamData and turned into a bool here; the true
            // or false text the writer produces reads back unchanged.
            parameters.Sysfx_disable  = DecodeBoolean(paramdata.sysfx_disable);
            parameters.Fx             = paramdata.fx;

            // Each section decodes itself from its own raw part of paramdata. Most decoders skip a
            // null section through their own null check; DownMix instead reads its enable and
            // reset fields directly, so paramdata.downmix must be non-null.
            parameters.Virtualizer.DecodeParameters(paramdata.virtualizer);
            // MakeYamlFile writes no downmix section, so after reading such a file this decodes
            // the ParamData constructor's default DownMix: both flags false and empty channel
            // lists.
            parameters.DownMix.DecodeParameters(paramdata.downmix);
            // The ParamData constructor does not create mode_equalizer, so when the key is absent
            // this receives null and the mode EQ stays as ClearAllData left it.
            parameters.ModeEqualizer.DecodeParameters(paramdata.mode_equalizer);
            parameters.Equalizer.DecodeParameters(paramdata.equalizer);
            parameters.Amp1.DecodeParameters(paramdata.amp1);
            parameters.Amp2.DecodeParameters(paramdata.amp2);
            parameters.Alc.DecodeParameters(paramdata.alc);
            parameters.Drc.DecodeParameters(paramdata.drc);

            // The order of the section calls does not matter, since each decoder writes only into
            // its own object.
            parameters.Preamp.DecodeParameters(paramdata.preamp);
        }

        /// <summary>
        /// APO設定値
        /// </summary>
        public class ApoParameter
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ApoParameter()
            {
                // バーチャライザ設定
                Virtualizer = new VirtualizerPar();
                // ダウンミックス設定
                DownMix = new DownMixPar();
                // ダウンミックス5.1設定
                DownMix.Ch5_1 = new DownMixChPar();
                // ダウンミックス7.1設定
                DownMix.Ch7_1 = new DownMixChPar();

                // モードEQ設定
                ModeEqualizer = new EqPar();
                // モードEQ係数設定
                ModeEqualizer.Coeffs = new EqCoeffsPar();
                // Arrays are allocated here at full length because ClearAllData and the array
                // decoders copy into existing arrays instead of creating them; a null or shorter
                // array would make ClearAllData throw.
                ModeEqualizer.Coeffs.Enables = new bool[eqMaxParams];
                ModeEqualizer.Coeffs.A1 = new decimal[eqMaxParams];
                ModeEqualizer.Coeffs.A2 = new decimal[eqMaxParams];
                ModeEqualizer.Coeffs.B0 = new decimal[eqMaxParams];
                ModeEqualizer.Coeffs.B1 = new decimal[eqMaxParams];
                ModeEqualizer.Coeffs.B2 = new decimal[eqMaxParams];
                // モードEQパラメータ設定
                ModeEqualizer.Params = new EqParamsPar();
                // SetInitialData does not replace ModeEqualizer.Params.Enables, so until a decode
                // fills it, it holds this all-false array.
                ModeEqualizer.Params.Enables = new bool[eqMaxParams];
                ModeEqualizer.Params.Type = new decimal[eqMaxParams];
                ModeEqualizer.Params.Fc = new decimal[eqMaxParams];
                ModeEqualizer.Params.Q = new decimal[eqMaxParams];
                ModeEqualizer.Params.Gain = new decimal[eqMaxParams];

                // EQ設定
                Equalizer = new EqPar();
                // EQ係数設定
                Equalizer.Coeffs = new EqCoeffsPar();
                // The main EQ arrays get the same full-length allocation, though SetInitialData
                // then replaces each of them with its default table.
                Equalizer.Coeffs.Enables = new bool[eqMaxParams];
                Equalizer.Coeffs.A1 = new decimal[eqMaxParams];
                Equalizer.Coeffs.A2 = new decimal[eqMaxParams];
                Equalizer.Coeffs.B0 = new decimal[eqMaxParams];
                Equalizer.Coeffs.B1 = new decimal[eqMaxParams];
                Equalizer.Coeffs.B2 = new decimal[eqMaxParams];
                // EQパラメータ設定
                Equalizer.Params = new EqParamsPar();
                Equalizer.Params.Enables = new bool[eqMaxParams];
                Equalizer.Params.Type = new decimal[eqMaxParams];
                Equalizer.Params.Fc = new decimal[eqMaxParams];
                Equalizer.Params.Q = new decimal[eqMaxParams];
                Equalizer.Params.Gain = new decimal[eqMaxParams];

                // AMP1設定
                Amp1 = new AmpPar();
                // AMP2設定
                Amp2 = new AmpPar();
                // ALC設定
                Alc = new AlcPar();
                // DRC設定
                Drc = new DrcPar();
                // プリアンプ設定
                Preamp = new PreampPar();
                // The preamp arrays have preampMaxParams slots and, like the EQ arrays, are filled
                // in place by ClearAllData and the decoder.
                Preamp.Fc = new decimal[preampMaxParams];
                Preamp.Q = new decimal[preampMaxParams];
            }


            /// <summary>
            /// インターアンプリファイア用の定義
            /// </summary>
            public string Interamplifier { get; set; }

            /// <summary>
            /// 製品名。編集しないこと。
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// デバイスエンドポイント。編集しないこと。
            /// </summary>
            public string Device { get; set; }

            /// <summary>
            /// テキストラベル。編集しないこと。
            /// </summary>
            public string Label { get; set; }

            /// <summary>
            /// 編集しないこと。
            /// </summary>
            public string Version { get; set; }

            /// <summary>
            /// 編集しないこと。
            /// </summary>
            public string Dump_parameter { get; set; }

            /// <summary>
            /// trueのパラメータをデコードする。falseであれば最後に処理されたパラメーターの長さでデコードされる。
            /// </summary>
            public bool Active { get; set; }

            /// <summary>
            /// 0または1を示す。SFX処理を無効（1）にする場合、Microsoft SFXモジュールが追加のDSP処理を実行しません。
            /// </summary>
            public bool Sysfx_disable { get; set; }

            /// <summary>
            /// sfxまたはmfx。SFX処理（sfx）またはMFX処理（mfx）用のコンテナを示します。
            /// このパラメーターは、SFXモジュールが適切なシグナルフローを正しく識別できるように必ず設定してください。
            /// </summary>
            public string Fx { get; set; }

            /// <summary>
            /// バーチャライザ設定
            /// </summary>
            public VirtualizerPar Virtualizer { get; set; }

            /// <summary>
            /// ダウンミックス設定
            /// </summary>
            public DownMixPar DownMix { get; set; }

            /// <summary>
            /// モードEQ設定
            /// </summary>
            public EqPar ModeEqualizer { get; set; }

            /// <summary>
            /// EQ設定
            /// </summary>
            public EqPar Equalizer { get; set; }

            /// <summary>
            /// AMP1設定
            /// </summary>
            public AmpPar Amp1 { get; set; }

            /// <summary>
            /// AMP2設定
            /// </summary>
            public AmpPar Amp2 { get; set; }

            /// <summary>
            /// ALC設定
            /// </summary>
            public AlcPar Alc { get; set; }

            /// <summary>
            /// DRC設定
            /// </summary>
            public DrcPar Drc  { get; set; }

            /// <summary>
            /// Preamp設定
            /// </summary>
            public PreampPar Preamp { get; set; }

            /// <summary>
            /// パラメータを初期状態にする
            /// </summary>
            /// <param name="yamlType">YAMLファイルのタイプ(ゲーム/チャット/マイク)</param>
            public void SetInitialData(YamlType yamlType)
            {
                // インターアンプリファイア用の定義
                Interamplifier = "2BE3D3DE-07BC-4A20-9218-9BC407645CCD";
                // 製品名
                Name = "Sample";
                // デバイスエンドポイント
                Device = "{7FF7DD27-8463-4DEA-AEC2-CB57A87C23E5}";
                // テキストラベル
                Label = "Raw text label";
                // バージョン
                Version = "2.0";
                // dump_parameter
                Dump_parameter = "0";
                // active
                Active = true;
                // sysfx_disable
                Sysfx_disable = false;
                // fx
                Fx = "sfx";
                // バーチャライザ設定デフォルト値
                Virtualizer.Enable = yamlType == YamlType.Game;
                // The virtualizer file settings are the same for every type; only Enable, set just
                // above, depends on the type, and is true only for Game.
                Virtualizer.RootPath      = "C:\\ProgramData\\interamplifier\\Config";
                Virtualizer.CefNameHki    = "SHP_for_game_v2.0_512tap.hki2";
                Virtualizer.CoefNameBa    = "test_coef_hpeq.ba";
                // The config file name is taken from ApoFileCommunication.CfgFileName rather than
                // written as a literal here.
                Virtualizer.AlcCfgName    = ApoFileCommunication.CfgFileName;
                // ダウンミックス設定デフォルト値
                DownMix.Enable = yamlType == YamlType.Game;
                // Reset is off and both channel layouts are enabled for every type; only
                // DownMix.Enable, set just above, depends on the type, and is on only for Game.
                DownMix.Reset = false;
                DownMix.Ch5_1.Enable = true;
                DownMix.Ch7_1.Enable = true;
                // モードEQ設定デフォルト値
                ModeEqualizer.Enable = false;
                // モードEQ係数設定デフォルト値
                ModeEqualizer.Coeffs.Enables = new bool[eqMaxParams] {false,false,false,false,false,false,false,false,false,false, false, false };
                // Mode EQ defaults are the same for every type, and ModeEqualizer.Enable is false,
                // so these values are written to the file with the section switched off. Slot by
                // slot, A1 equals B1 and A2 equals B2, B0 is 1 in the ten used slots, and slots 10
                // and 11 are zero.
                ModeEqualizer.Coeffs.A1      = new decimal[eqMaxParams] { -1.99586819m, -1.99171955m, -1.98350548m, -1.96675398m, -1.96675398m, -1.86140844m, -1.71049705m, -1.38564065m, -0.69783052m, 0.69783052m, 0m, 0m };
                ModeEqualizer.Coeffs.A2      = new decimal[eqMaxParams] { 0.99588515m, 0.99178728m, 0.98377104m, 0.96780757m, 0.96780757m, 0.87747046m, 0.77083685m, 0.60000000m, 0.39566104m, 0.39566104m, 0m, 0m };
                ModeEqualizer.Coeffs.B0      = new decimal[eqMaxParams] { 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 0m, 0m };
                ModeEqualizer.Coeffs.B1      = new decimal[eqMaxParams] { -1.99586819m, -1.99171955m, -1.98350548m, -1.96675398m, -1.96675398m, -1.86140844m, -1.71049705m, -1.38564065m, -0.69783052m, 0.69783052m, 0m, 0m };
                ModeEqualizer.Coeffs.B2      = new decimal[eqMaxParams] { 0.99588515m, 0.99178728m, 0.98377104m, 0.96780757m, 0.96780757m, 0.87747046m, 0.77083685m, 0.60000000m, 0.39566104m, 0.39566104m, 0m, 0m };
                // モードEQパラメータ設定デフォルト値
                ModeEqualizer.Params.Type    = new decimal[eqMaxParams] { (decimal)4.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)6.00, (decimal)0.00, (decimal)0.00 };
                // Ten bands are used and slots 10 and 11 are zero; the first band's Type is 4
                // while the other nine are 6.
                ModeEqualizer.Params.Fc      = new decimal[eqMaxParams] { (decimal)36.00, (decimal)53.00, (decimal)92.00, (decimal)640.00, (decimal)800.00, (decimal)1500.00, (decimal)3000.00, (decimal)4500.00, (decimal)7000.00, (decimal)13000.00, (decimal)0.00, (decimal)0.00 };
                ModeEqualizer.Params.Q       = new decimal[eqMaxParams] { 0.5m, 2.5m, 0.65m, 0.9m, 6.6m, 3.6m, 2.7m, 3.5m, 2.5m, 3.0m, 0m, 0m };
                ModeEqualizer.Params.Gain    = new decimal[eqMaxParams] { -10.0m, 4.8m, -3.4m, 3.0m, -2.6m, -4.5m, 5.3m, -4.0m, -5.2m, -5.2m, 0m, 0m };
                // EQ設定デフォルト値
                if (yamlType == YamlType.Mic)
                {
                    // Mic turns the main EQ and every coefficient slot off; Game and Chat turn it
                    // on with the first ten coefficient slots enabled.
                    Equalizer.Enable = false;
                    Equalizer.Coeffs.Enables = new bool[eqMaxParams] { false, false, false, false, false, false, false, false, false, false, false, false };
                }
                else
                {
                    Equalizer.Enable = true;
                    Equalizer.Coeffs.Enables = new bool[eqMaxParams] { true, true, true, true, true, true, true, true, true, true, false, false };
                }

                // Chat is the only type with its own coefficient table; Game and Mic share the
                // table in the else branch, which matches the mode EQ defaults value for value.
                if (yamlType == YamlType.Chat)
                {
                    // In the Chat table A1 still equals B1 in every slot, but B0 differs from 1 in
                    // most used slots and A2 differs from B2 in most of them.
                    Equalizer.Coeffs.A1 = new decimal[eqMaxParams] { -1.99805745m, -1.99523183m, -1.99042931m, -1.97631949m, -1.96675398m, -1.88629709m, -1.76735210m, -1.46807524m, -0.79676965m, 0.79676965m, 0m, 0m };
                    Equalizer.Coeffs.A2 = new decimal[eqMaxParams] { 0.99807444m, 0.99529968m, 0.99069579m, 0.97737820m, 0.96780757m, 0.90257387m, 0.82969753m, 0.69518727m, 0.59353930m, 0.59353930m, 0m, 0m };
                    Equalizer.Coeffs.B0 = new decimal[eqMaxParams] { 1.00039718m, 1.00060852m, 1.00120455m, 1.00138014m, 1.00000000m, 0.99470250m, 0.98248680m, 0.96865431m, 0.86887850m, 0.86887850m, 0m, 0m };
                    Equalizer.Coeffs.B1 = new decimal[eqMaxParams] { -1.99805745m, -1.99523183m, -1.99042931m, -1.97631949m, -1.96675398m, -1.88629709m, -1.76735210m, -1.46807524m, -0.79676965m, 0.79676965m, 0m, 0m };
                    Equalizer.Coeffs.B2 = new decimal[eqMaxParams] { 0.99767726m, 0.99469116m, 0.98949124m, 0.97599806m, 0.96780757m, 0.90787137m, 0.84721074m, 0.72653296m, 0.72466080m, 0.72466080m, 0m, 0m };
                }
                else
                {
                    Equalizer.Coeffs.A1 = new decimal[eqMaxParams] { -1.99586819m, -1.99171955m, -1.98350548m, -1.96675398m, -1.96675398m, -1.86140844m, -1.71049705m, -1.38564065m, -0.69783052m, 0.69783052m, 0m, 0m };
                    Equalizer.Coeffs.A2 = new decimal[eqMaxParams] { 0.99588515m, 0.99178728m, 0.98377104m, 0.96780757m, 0.96780757m, 0.87747046m, 0.77083685m, 0.60000000m, 0.39566104m, 0.39566104m, 0m, 0m };
                    Equalizer.Coeffs.B0 = new decimal[eqMaxParams] { 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 1.00000000m, 0m, 0m };
                    Equalizer.Coeffs.B1 = new decimal[eqMaxParams] { -1.99586819m, -1.99171955m, -1.98350548m, -1.96675398m, -1.96675398m, -1.86140844m, -1.71049705m, -1.38564065m, -0.69783052m, 0.69783052m, 0m, 0m };
                    Equalizer.Coeffs.B2 = new decimal[eqMaxParams] { 0.99588515m, 0.99178728m, 0.98377104m, 0.96780757m, 0.96780757m, 0.87747046m, 0.77083685m, 0.60000000m, 0.39566104m, 0.39566104m, 0m, 0m };
                }
                // Only Game enables the first ten band-parameter slots; Chat and Mic start with
                // all twelve off.
                if (yamlType == YamlType.Game)
                {
                    Equalizer.Params.Enables = new bool[eqMaxParams] { true, true, true, true, true, true, true, true, true, true, false, false };
                }
                else
                {
                    Equalizer.Params.Enables = new bool[eqMaxParams] { false, false, false, false, false, false, false, false, false, false, false, false };
                }
                // Type, Fc, Q and Gain are the same for every type: ten bands whose Fc roughly
                // doubles each step from 31.5 to 16000, a Q of 1 and a gain of 0, with slots 10
                // and 11 zeroed.
                Equalizer.Params.Type = new decimal[eqMaxParams] { (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)2.00, (decimal)0.00, (decimal)0.00 };
                Equalizer.Params.Fc   = new decimal[eqMaxParams] { (decimal)31.50, (decimal)63.00, (decimal)125.00, (decimal)250.00, (decimal)500.00, (decimal)1000.00, (decimal)2000.00, (decimal)4000.00, (decimal)8000.00, (decimal)16000.00, (decimal)0.00, (decimal)0.00 };
                Equalizer.Params.Q    = new decimal[eqMaxParams] { 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 1.0m, 0m, 0m };
                Equalizer.Params.Gain = new decimal[eqMaxParams] { (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00, (decimal)0.00 };
                
                // AMP1設定デフォルト値
                if (yamlType == YamlType.Game)
                {
                    // Amp1 per type: Game is enabled at -18 and Chat at -5; any other type, Mic
                    // included, is disabled at 0.
                    Amp1.Enable = true;
                    Amp1.Gain = new decimal(-18);
                }
                else if (yamlType == YamlType.Chat)
                {
                    Amp1.Enable = true;
                    Amp1.Gain = new decimal(-5);
                }
                else
                {
                    Amp1.Enable = false;
                    Amp1.Gain = (decimal)0.0;
                }

                // AMP2設定デフォルト値
                if (yamlType == YamlType.Game)
                {
                    // Amp2 per type: Game is enabled at +18 and Chat is enabled at 0; any other
                    // type is disabled at 0. For Game the two amps therefore carry opposite gains
                    // of -18 and +18.
                    Amp2.Enable = true;
                    Amp2.Gain = new decimal(18);
                }
                else if (yamlType == YamlType.Chat)
                {
                    Amp2.Enable = true;
                    Amp2.Gain = new decimal(0.0);
                }
                else
                {
                    Amp2.Enable = false;
                    Amp2.Gain = (decimal)0.0;
                }

                // ALC設定デフォルト値
                Alc.Enable = yamlType == YamlType.Game;
                // The ALC values are shared by every type; only Enable depends on the type, and is
                // true only for Game.
                Alc.Threshold = new decimal(-18); // しきい値
                Alc.Ratio = 1000m;    // 比率
                Alc.AttackTime = (decimal)0.001;  // アタック
                Alc.ReleaseTime = 1.000m; // リリース

                // DRC設定デフォルト値
                Drc.Enable = false;
                // DRC starts disabled for every type; Mic gets its own thresholds, ratios and
                // times, and every other type shares the set in the else branch.
                if (yamlType == YamlType.Mic)
                {
                    Drc.Uthreshold = new decimal(-12); // しきい値
                    Drc.Uratio = 2.0m;                 // 比率
                    Drc.UattackTime = 0.010m;          // アタック
                    Drc.UreleaseTime = 0.200m;         // リリース
                    Drc.Lthreshold = new decimal(-44); // しきい値
                    Drc.Lratio = 2.0m;                 // 比率
                    Drc.LattackTime = 0.010m;          // アタック
                    Drc.LreleaseTime = 0.200m;         // リリース
                    Drc.Sthreshold = new decimal(-64); // しきい値
                    Drc.Sratio = 3.0m;                 // 比率
                    Drc.SattackTime = 0.010m;          // アタック
                    Drc.SreleaseTime = 0.200m;         // リリース
                }
                else
                {
                    Drc.Uthreshold = 0.4m;            // しきい値
                    Drc.Uratio = 13m;                 // 比率
                    Drc.UattackTime = (decimal)0.3;   // アタック
                    Drc.UreleaseTime = (decimal)0.4;  // リリース
                    Drc.Lthreshold = 0.6m;            // しきい値
                    Drc.Lratio = 19m;                 // 比率
                    Drc.LattackTime = (decimal)1.1;   // アタック
                    Drc.LreleaseTime = (decimal)0.8;  // リリース
                    Drc.Sthreshold = new decimal(-48);// しきい値
                    Drc.Sratio = 1.0m;                // 比率
                    Drc.SattackTime = (decimal)0.010; // アタック
                    Drc.SreleaseTime = (decimal)0.200;// リリース
                }

                // プリアンプ設定デフォルト値
                Preamp.Enable = (yamlType == YamlType.Game);
                // Preamp is enabled only for Game, set just above; Gain, High, Mid, Low and the
                // three Fc and Q pairs are the same for all types.
                Preamp.Gain = (decimal)0.1;  // ゲイン（デシベル）
                Preamp.High = (decimal)0.0; // HzGain
                Preamp.Mid = (decimal)0.5; // HzGain
                Preamp.Low = (decimal)0.0;  // HzGain
                // Replaces the constructor's arrays with new three-slot arrays; the number of
                // literals has to equal preampMaxParams for this to compile.
                Preamp.Fc = new decimal[preampMaxParams] { (decimal)125, (decimal)500, (decimal)4000 };
                Preamp.Q = new decimal[preampMaxParams] { (decimal)1.0, (decimal)1.0, (decimal)1.0 };
            }

            /// <summary>
            /// パラメータをクリアする
            /// </summary>
            public void ClearAllData()
            {
                // インターアンプリファイア用の定義
                Interamplifier = null;
                // 製品名
                Name = null;
                // デバイスエンドポイント
                Device = null;
                // テキストラベル
                Label = null;
                // バージョン
                Version = null;
                // dump_parameter
                Dump_parameter = null;
                // active
                Active = false;
                // sysfx_disable
                Sysfx_disable = false;
                // fx
                Fx = null;
                // バーチャライザ設定クリア
                Virtualizer.Enable = false;
                // Strings become null, so a MakeYamlFile call made while they are still null drops
                // these lines entirely, because ApoFileWriter skips null strings.
                Virtualizer.RootPath = null;
                Virtualizer.CefNameHki = null;
                Virtualizer.CoefNameBa = null;
                Virtualizer.AlcCfgName = null;
                // ダウンミックス設定クリア
                DownMix.Enable = false;
                // Reset and both channel flags are cleared; the Ch5_1 and Ch7_1 objects themselves
                // are kept.
                DownMix.Reset = false;
                DownMix.Ch5_1.Enable = false;
                DownMix.Ch7_1.Enable = false;

                // モードEQ設定クリア
                ModeEqualizer.Enable = false;
                // モードEQ係数設定クリア
                var flags = new bool[eqMaxParams];
                // Arrays are cleared by copying zeros into them rather than being replaced, so any
                // reference to them held elsewhere sees the cleared values. Each target must exist
                // and hold at least eqMaxParams slots, or Array.Copy throws.
                var datas = new decimal[eqMaxParams];
                System.Array.Copy(flags, ModeEqualizer.Coeffs.Enables, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Coeffs.A1, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Coeffs.A2, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Coeffs.B0, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Coeffs.B1, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Coeffs.B2, eqMaxParams);
                // モードEQパラメータ設定クリア
                System.Array.Copy(flags, ModeEqualizer.Params.Enables, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Params.Type, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Params.Fc, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Params.Q, eqMaxParams);
                System.Array.Copy(datas, ModeEqualizer.Params.Gain, eqMaxParams);

                // EQ設定クリア
                Equalizer.Enable = false;
                // EQ係数設定クリア
                flags = new bool[eqMaxParams];
                datas = new decimal[eqMaxParams];
                // The main EQ arrays are zeroed in the same way as the mode EQ ones, again in
                // place.
                System.Array.Copy(flags, Equalizer.Coeffs.Enables, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Coeffs.A1, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Coeffs.A2, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Coeffs.B0, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Coeffs.B1, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Coeffs.B2, eqMaxParams);
                // EQパラメータ設定クリア
                System.Array.Copy(flags, Equalizer.Params.Enables, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Params.Type, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Params.Fc, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Params.Q, eqMaxParams);
                System.Array.Copy(datas, Equalizer.Params.Gain, eqMaxParams);

                // AMP1設定クリア
                Amp1.Enable = false;
                Amp1.Gain = (decimal)0.0;
                // AMP2設定クリア
                Amp2.Enable = false;
                Amp2.Gain = (decimal)0.0;
                // ALC設定クリア
                Alc.Enable = false;
                // ALC, DRC and amp values drop to 0 here, not to their SetInitialData defaults
                // such as the ALC ratio of 1000, so a section or key absent from a loaded file
                // decodes as 0.
                Alc.Threshold = (decimal)0.0;  // しきい値
                Alc.Ratio = (decimal)0.0;      // 比率
                Alc.AttackTime = (decimal)0.0; // アタック
                Alc.ReleaseTime = (decimal)0.0;// リリース
                // DRC設定クリア
                Drc.Enable = false;
                Drc.Uthreshold = (decimal)0.0;  // しきい値
                Drc.Uratio = (decimal)0.0;      // 比率
                Drc.UattackTime = (decimal)0.0; // アタック
                Drc.UreleaseTime = (decimal)0.0;// リリース
                Drc.Lthreshold = (decimal)0.0;  // しきい値
                Drc.Lratio = (decimal)0.0;      // 比率
                Drc.LattackTime = (decimal)0.0; // アタック
                Drc.LreleaseTime = (decimal)0.0;// リリース
                Drc.Sthreshold = (decimal)0.0;  // しきい値
                Drc.Sratio = (decimal)0.0;      // 比率
                Drc.SattackTime = (decimal)0.0; // アタック
                Drc.SreleaseTime = (decimal)0.0;// リリース

                // プリアンプ設定クリア
                Preamp.Enable = false;
                Preamp.Gain = (decimal)0.0;
                Preamp.High = (decimal)0.0;
                Preamp.Mid = (decimal)0.0;
                Preamp.Low = (decimal)0.0;
                // The preamp arrays are shorter, so a separate zero array of preampMaxParams slots
                // is copied into them.
                datas = new decimal[preampMaxParams];
                System.Array.Copy(datas, Preamp.Fc, preampMaxParams);
                System.Array.Copy(datas, Preamp.Q, preampMaxParams);
            }

            /// <summary>
            /// バーチャライザ設定
            /// </summary>
            public class VirtualizerPar
            {
                /// <summary>
                /// trueでバーチャライザ処理を行う
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// コンボリューションファイル(.hki2)が置かれているファイルのパス
                /// </summary>
                public string RootPath { get; set; }

                /// <summary>
                /// HKIファイル名
                /// </summary>
                public string CefNameHki { get; set; }

                /// <summary>
                /// BAファイル名
                /// </summary>
                public string CoefNameBa { get; set; }

                /// <summary>
                /// 設定コンフィグ名
                /// </summary>
                public string AlcCfgName { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    // A null list leaves every field unchanged; an empty list, as from the
                    // ParamData constructor, does the same because the loops never run.
                    if(param != null)
                    {
                        // Each list item is one dictionary, normally holding the single key of a
                        // "- key: value" line. Every key of every item is checked, so a key
                        // repeated in a later item overrides the earlier one.
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                // Keys are compared case-sensitively, and unknown ones fall to the
                                // default branch and are ignored.
                                switch (pair.Key)
                                {
                                    case "enable": Enable = DecodeBoolean(pair.Value); break;
                                    case "rootpath": RootPath = DecodeString(pair.Value); break;
                                    case "cef_name_hki": CefNameHki = DecodeString(pair.Value); break;
                                    case "coef_name_ba": CoefNameBa = DecodeString(pair.Value); break;
                                    case "alc_cfg_name": AlcCfgName = DecodeString(pair.Value); break;
                                    default: break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// ダウンミックス設定
            /// </summary>
            public class DownMixPar
            {
                /// <summary>
                /// trueでダウンミックス処理を行う
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// 起動時にダウンミックスをリセットする（ヘッドフォンのミュートが解除されたとき）
                /// </summary>
                public bool Reset { get; set; }

                /// <summary>
                /// 5.1chダウンミックス設定
                /// </summary>
                public DownMixChPar Ch5_1 { get; set; }

                /// <summary>
                /// 7.1chダウンミックス設定
                /// </summary>
                public DownMixChPar Ch7_1 { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(ParamData.DownMix param)
                {
                    // There is no null check, so param must not be null; that holds when it comes
                    // from the ParamData constructor's default or from a downmix mapping in the
                    // file. enable and reset already arrive as bools from the deserializer.
                    Enable = param.enable;
                    Reset  = param.reset;

                    // Each channel decodes its own list; a null list is skipped inside
                    // DownMixChPar.
                    Ch5_1.DecodeParameters(param.ch5_1);
                    Ch7_1.DecodeParameters(param.ch7_1);
                }
            }

            /// <summary>
            /// ダウンミックスのチャンネル毎設定
            /// </summary>
            public class DownMixChPar
            {
                /// <summary>
                /// trueでダウンミックス処理を行う
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                // Only the enable key is read; any other key in the list is
                                // ignored.
                                if (pair.Key == "enable") Enable = DecodeBoolean(pair.Value);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// EQの共通設定
            /// </summary>
            public class EqPar
            {
                /// <summary>
                /// trueでドルビー処理を行う
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public EqCoeffsPar Coeffs { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public EqParamsPar Params { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(ParamData.Equalizer param)
                {
                    // A null section, such as an absent mode_equalizer, leaves Enable and both
                    // array groups as they were.
                    if (param != null)
                    {
                        // enable is already a bool, converted by the deserializer from the mapping
                        // key.
                        Enable = param.enable;
                        // Coeffs and Params write into their existing arrays, so the file can
                        // change their values but never their length.
                        Coeffs.DecodeParameters(param.coeffs);
                        Params.DecodeParameters(param.@params);
                    }
                }
            }

            /// <summary>
            /// EQの数値情報
            /// </summary>
            public class EqCoeffsPar
            {
                /// <summary>
                ///  EQパラメータを個別に適用するかを0/1で設定で設定する
                /// </summary>
                public bool[] Enables { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] A1 { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] A2 { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] B0 { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] B1 { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] B2 { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    // A null coeffs list, as from a coeffs key with no value, leaves all six
                    // arrays unchanged.
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch (pair.Key)
                                {
                                    // Each key fills the matching array in place; keys with no
                                    // case here are ignored.
                                    case "enables": DecodeBooleanArray(Enables, pair.Value); break;
                                    case "a1": DecodeDecimalArray(A1, pair.Value); break;
                                    case "a2": DecodeDecimalArray(A2, pair.Value); break;
                                    case "b0": DecodeDecimalArray(B0, pair.Value); break;
                                    case "b1": DecodeDecimalArray(B1, pair.Value); break;
                                    case "b2": DecodeDecimalArray(B2, pair.Value); break;
                                    default: break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// EQのパラメータ情報
            /// </summary>
            public class EqParamsPar
            {
                /// <summary>
                ///  EQパラメータを個別に適用するかを0/1で設定で設定する
                /// </summary>
                public bool[] Enables { get; set; }

                /// <summary>
                /// Per-slot Type values, one for each of the eqMaxParams slots; like the other
                /// three arrays here it is filled in place by DecodeDecimalArray and written as a
                /// bracketed list.
                /// </summary>
                public decimal[] Type { get; set; }

                /// <summary>
                /// Per-slot Fc values; in the main EQ defaults the first ten slots run 31.5, 63,
                /// 125 and on up to 16000.
                /// </summary>
                public decimal[] Fc { get; set; }

                /// <summary>
                /// Per-slot Q values; 1.0 for each used slot of the main EQ defaults.
                /// </summary>
                public decimal[] Q { get; set; }

                /// <summary>
                /// Per-slot Gain values; all twelve are 0 in the main EQ defaults.
                /// </summary>
                public decimal[] Gain { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch(pair.Key)
                                {
                                    // Keys match the lines written under params in MakeYamlFile;
                                    // enables goes through the integer-based bool decoder, the
                                    // rest through the decimal one.
                                    case "enables": DecodeBooleanArray(Enables, pair.Value); break;
                                    case "type": DecodeDecimalArray(Type, pair.Value); break;
                                    case "fc": DecodeDecimalArray(Fc, pair.Value); break;
                                    case "q": DecodeDecimalArray(Q, pair.Value); break;
                                    case "gain": DecodeDecimalArray(Gain, pair.Value); break;
                                    default: break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// AMP設定
            /// </summary>
            public class AmpPar
            {
                /// <summary>
                /// Trueの場合、効果を有効にする
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// ゲイン
                /// </summary>
                public decimal Gain { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch (pair.Key)
                                {
                                    // There is no default case, so unknown keys simply match
                                    // nothing and are ignored; gain must be a plain number or
                                    // decoding throws and the load fails.
                                    case "enable": Enable =  DecodeBoolean(pair.Value); break;
                                    case "gain": Gain     =  DecodeDecimal(pair.Value); break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// ALC設定
            /// </summary>
            public class AlcPar
            {
                /// <summary>
                /// Trueの場合、効果を有効にする
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// しきい値
                /// </summary>
                public decimal Threshold { get; set; }

                /// <summary>
                /// 比率
                /// </summary>
                public decimal Ratio { get; set; }

                /// <summary>
                /// アタック
                /// </summary>
                public decimal AttackTime { get; set; }

                /// <summary>
                /// リリース
                /// </summary>
                public decimal ReleaseTime { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch (pair.Key)
                                {
                                    // Key names are case-sensitive and camel-cased as in the
                                    // writer, so attackTime is matched but attacktime is not.
                                    case "enable": Enable      =  DecodeBoolean(pair.Value); break;
                                    case "threshold": Threshold=  DecodeDecimal(pair.Value); break;
                                    case "ratio": Ratio        =  DecodeDecimal(pair.Value); break;
                                    case "attackTime": AttackTime  =  DecodeDecimal(pair.Value); break;
                                    case "releaseTime": ReleaseTime=  DecodeDecimal(pair.Value); break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// DRC設定
            /// </summary>
            public class DrcPar
            {
                /// <summary>
                /// Trueの場合、効果を有効にする
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// DRCを異音タップに適用する場合、しきい値を設定します。
                /// </summary>
                public decimal Uthreshold { get; set; }

                /// <summary>
                /// DRCを異音タップに適用する場合、比率を設定します。
                /// </summary>
                public decimal Uratio { get; set; }

                /// <summary>
                /// DRCを異音タップに適用する場合、アタック時間を設定します（秒）。このタップは短い時間に設定してください。
                /// </summary>
                public decimal UattackTime { get; set; }

                /// <summary>
                /// DRCを異音タップに適用する場合、リリース時間を設定します（秒）。
                /// </summary>
                public decimal UreleaseTime { get; set; }

                /// <summary>
                /// DRCを低音タップに適用する場合、しきい値を設定します。
                /// </summary>
                public decimal Lthreshold { get; set; }

                /// <summary>
                /// DRCを低音タップに適用する場合、比率を設定します。
                /// </summary>
                public decimal Lratio { get; set; }

                /// <summary>
                /// DRCを低音タップに適用する場合、アタック時間を設定します（秒）。このタップは短い時間に設定してください。
                /// </summary>
                public decimal LattackTime { get; set; }

                /// <summary>
                /// DRCを低音タップに適用する場合、リリース時間を設定します（秒）。
                /// </summary>
                public decimal LreleaseTime { get; set; }

                /// <summary>
                /// DRCを最も静かな音のタップに適用する場合、しきい値を設定します。
                /// </summary>
                public decimal Sthreshold { get; set; }

                /// <summary>
                /// DRCを最も静かな音のタップに適用する場合、比率を設定します。
                /// </summary>
                public decimal Sratio { get; set; }

                /// <summary>
                /// DRCを最も静かな音のタップに適用する場合、アタック時間を設定します（秒）。
                /// </summary>
                public decimal SattackTime { get; set; }

                /// <summary>
                /// DRCを最も静かな音のタップに適用する場合、リリース時間を設定します（秒）。
                /// </summary>
                public decimal SreleaseTime { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch (pair.Key)
                                {
                                    // Thirteen keys map one to one onto the properties; a missing
                                    // key leaves its property at the zero ClearAllData gave it.
                                    case "enable": Enable           =  DecodeBoolean(pair.Value); break;
                                    case "uthreshold": Uthreshold   =  DecodeDecimal(pair.Value); break;
                                    case "uratio": Uratio           =  DecodeDecimal(pair.Value); break;
                                    case "uattackTime": UattackTime =  DecodeDecimal(pair.Value); break;
                                    case "ureleaseTime": UreleaseTime= DecodeDecimal(pair.Value); break;
                                    case "lthreshold": Lthreshold   =  DecodeDecimal(pair.Value); break;
                                    case "lratio": Lratio           =  DecodeDecimal(pair.Value); break;
                                    case "lattackTime": LattackTime =  DecodeDecimal(pair.Value); break;
                                    case "lreleaseTime": LreleaseTime= DecodeDecimal(pair.Value); break;
                                    case "sthreshold": Sthreshold   =  DecodeDecimal(pair.Value); break;
                                    case "sratio": Sratio           =  DecodeDecimal(pair.Value); break;
                                    case "sattackTime": SattackTime =  DecodeDecimal(pair.Value); break;
                                    case "sreleaseTime": SreleaseTime= DecodeDecimal(pair.Value); break;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// プリアンプ設定
            /// </summary>
            public class PreampPar
            {
                /// <summary>
                /// Trueの場合、プリアンプ設定を適用する
                /// </summary>
                public bool Enable { get; set; }

                /// <summary>
                /// ゲイン（デシベル）
                /// </summary>
                public decimal Gain { get; set; }

                /// <summary>
                /// High HzGain
                /// </summary>
                public decimal High { get; set; }

                /// <summary>
                /// Mid HzGain
                /// </summary>
                public decimal Mid { get; set; }

                /// <summary>
                /// Low HzGain
                /// </summary>
                public decimal Low { get; set; }

                /// <summary>
                /// プリアンプ設定Fc値
                /// </summary>
                public decimal[] Fc { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public decimal[] Q { get; set; }

                /// <summary>
                /// パラメータをデコードする
                /// </summary>
                /// <param name="param">デコード対象</param>
                public void DecodeParameters(List<Dictionary<string, object>> param)
                {
                    if (param != null)
                    {
                        foreach (var tempdic in param)
                        {
                            foreach (var pair in tempdic)
                            {
                                switch (pair.Key)
                                {
                                    // Scalars are assigned directly; fc and q fill the existing
                                    // three-slot arrays, so list items beyond preampMaxParams are
                                    // dropped.
                                    case "enable": Enable =  DecodeBoolean(pair.Value); break;
                                    case "gain": Gain     =  DecodeDecimal(pair.Value); break;
                                    case "high": High     =  DecodeDecimal(pair.Value); break;
                                    case "mid": Mid       =  DecodeDecimal(pair.Value); break;
                                    case "low": Low       =  DecodeDecimal(pair.Value); break;
                                    case "fc": DecodeDecimalArray(Fc, pair.Value); break;
                                    case "q": DecodeDecimalArray(Q, pair.Value); break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// YAMLファイルの設定値
        /// YAMLファイルを扱うフレームワークの制約で全部string型にしておいて、
        /// 解析時に型を変換する
        /// </summary>
        public class ParamData
        {
            /// <summary>
            /// コンストラク
            /// </summary>
            public ParamData()
            {
                // Pre-filled so that sections absent from a file keep these empty values instead
                // of null: the deserializer builds ParamData through this constructor and then
                // sets only the properties whose keys appear.
                interamplifier = new Dictionary<string, object>();
                virtualizer = new List<Dictionary<string, object>>();
                // downmix starts with empty channel lists, which DownMixPar.DecodeParameters
                // relies on because it reads param without a null check.
                downmix = new DownMix()
                {
                    ch5_1 = new List<Dictionary<string, object>>(),
                    ch7_1 = new List<Dictionary<string, object>>()
                };
                // Only equalizer gets a default object here; mode_equalizer stays null when its
                // key is absent, and EqPar.DecodeParameters checks for that.
                equalizer = new Equalizer()
                {
                    coeffs = new List<Dictionary<string, object>>(),
                    @params = new List<Dictionary<string, object>>()
                };
                // Each list-shaped section starts empty, so its decoder loops zero times when the
                // key is missing.
                amp1 = new List<Dictionary<string, object>>();
                amp2 = new List<Dictionary<string, object>>();
                alc = new List<Dictionary<string, object>>();
                drc = new List<Dictionary<string, object>>();
                preamp = new List<Dictionary<string, object>>();
            }

            /// <summary>
            /// インターアンプリファイア用の定義
            /// </summary>
            public Dictionary<string, object> interamplifier { get; set; }

            /// <summary>
            /// 製品名。編集しないこと。
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// デバイスエンドポイント。編集しないこと。
            /// </summary>
            public string device { get; set; }

            /// <summary>
            /// テキストラベル。編集しないこと。
            /// </summary>
            public string Label { get; set; }

            /// <summary>
            /// 編集しないこと。
            /// </summary>
            public string version { get; set; }

            /// <summary>
            /// 編集しないこと。
            /// </summary>
            public string dump_parameter { get; set; }

            /// <summary>
            /// trueのパラメータをデコードする。falseであれば最後に処理されたパラメーターの長さでデコードされる。
            /// </summary>
            public bool active { get; set; }

            /// <summary>
            /// 0または1を示す。SFX処理を無効（1）にする場合、Microsoft SFXモジュールが追加のDSP処理を実行しません。
            /// </summary>
            public string sysfx_disable { get; set; }

            /// <summary>
            /// sfxまたはmfx。SFX処理（sfx）またはMFX処理（mfx）用のコンテナを示します。
            /// このパラメーターは、SFXモジュールが適切なシグナルフローを正しく識別できるように必ず設定してください。
            /// </summary>
            public string fx { get; set; }

            /// <summary>
            /// バーチャライザ設定
            /// </summary>
            public List<Dictionary<string, object>> virtualizer { get; set; }

            /// <summary>
            /// ダウンミックス設定
            /// </summary>
            public DownMix downmix { get; set; }

            /// <summary>
            /// ダウンミックス
            /// </summary>
            public class DownMix
            {
                /// <summary>
                /// trueでダウンミックス処理を行う
                /// </summary>
                public bool enable { get; set; }

                /// <summary>
                /// 起動時にダウンミックスをリセットする（ヘッドフォンのミュートが解除されたとき）
                /// </summary>
                public bool reset { get; set; }

                /// <summary>
                /// 5.1chダウンミックス設定
                /// </summary>
                public List<Dictionary<string, object>> ch5_1 { get; set; }

                /// <summary>
                /// 7.1chダウンミックス設定
                /// </summary>
                public List<Dictionary<string, object>> ch7_1 { get; set; }

            }

            /// <summary>
            /// モードEQ設定
            /// </summary>
            public Equalizer mode_equalizer { get; set; }

            /// <summary>
            /// EQ設定
            /// </summary>
            public Equalizer equalizer { get; set; }

            /// <summary>
            /// EQの共通設定
            /// </summary>
            public class Equalizer
            {
                /// <summary>
                /// trueでドルビー処理を行う
                /// </summary>
                public bool enable { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public List<Dictionary<string, object>> coeffs { get; set; }

                /// <summary>
                /// 編集しないこと。
                /// </summary>
                public List<Dictionary<string, object>> @params { get; set; }
            }

            /// <summary>
            /// AMP1設定
            /// </summary>
            public List<Dictionary<string, object>> amp1 { get; set; }

            /// <summary>
            /// AMP2設定
            /// </summary>
            public List<Dictionary<string, object>> amp2 { get; set; }

            /// <summary>
            /// ALC設定
            /// </summary>
            public List<Dictionary<string, object>> alc { get; set; }

            /// <summary>
            /// DRC設定
            /// </summary>
            public List<Dictionary<string, object>> drc { get; set; }

            /// <summary>
            /// プリアンプ設定
            /// </summary>
            public List<Dictionary<string, object>> preamp { get; set; }
        }

        /// <summary>
        /// 値の型ごとの書式で出力するYAMLファイルライター
        /// </summary>
        private class ApoFileWriter : System.IO.StreamWriter
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ApoFileWriter(System.IO.Stream stream, System.Text.Encoding encoding)
                : base(stream, encoding)
            {
            }

            /// <summary>
            /// 文字列
            /// </summary>
            /// <param name="format">フォーマット書式</param>
            /// <param name="param">デコード対象</param>
            public void WriteLine(string format, string param)
            {
                // A null string writes nothing at all, not even the line break, so a null setting
                // drops out of the file instead of leaving an empty key.
                if (param != null)
                {
                    // The cast to object selects the inherited WriteLine(string, object) overload;
                    // without it the call would resolve back to this string overload and recurse.
                    base.WriteLine(format, (object)param);
                }
            }

            /// <summary>
            /// 数値
            /// </summary>
            /// <param name="format">フォーマット書式</param>
            /// <param name="param">デコード対象</param>
            public void WriteLine(string format, decimal param)
            {
                // Invariant culture keeps the dot as separator and the decimal's own scale, e.g.
                // 0.010m is written as 0.010; the text then goes through the string overload
                // above.
                WriteLine(format, param.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// bool値
            /// </summary>
            /// <param name="format">フォーマット書式</param>
            /// <param name="param">デコード対象</param>
            public void WriteLine(string format, bool param)
            {
                // Writes the lower-case words true and false, the forms DecodeBoolean accepts for
                // sysfx_disable and the virtualizer and amp flags.
                WriteLine(format, (param ? "true" : "false"));
            }

            /// <summary>
            /// 数値配列
            /// </summary>
            /// <param name="format">フォーマット書式</param>
            /// <param name="param">デコード対象</param>
            public void WriteLine(string format, decimal[] param)
            {
                // Items are joined with a comma and a space, e.g. { 1.0m, 0.5m } becomes 1.0, 0.5,
                // and the format string supplies the brackets; param must not be null, since
                // Select throws on null.
                WriteLine(format, string.Join(", ", param.Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture))));
            }

            /// <summary>
            /// bool配列
            /// </summary>
            /// <param name="format">フォーマット書式</param>
            /// <param name="param">デコード対象</param>
            public void WriteLine(string format, bool[] param)
            {
                // Bools are written as 1 and 0 rather than true and false because
                // DecodeBooleanArray reads each item with an integer conversion; e.g. { true,
                // false } becomes 1, 0.
                WriteLine(format, string.Join(", ", param.Select(x => (x ? "1" : "0"))));
            }
        }
    }



}
