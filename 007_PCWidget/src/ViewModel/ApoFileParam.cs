/*
 * Holds the settings of one audio-effect profile and moves them between a YAML file and an
 * in-memory model. LoadYamlFile reads the file through YamlSerializer and deserializes it into the
 * loosely typed ParamData. It then copies the top-level values into a new ApoParameter held in the
 * parameters field, allocates each effect-section object, and has DecodeParameters fill those
 * sections. MakeYamlFile works in the other direction: it builds the file text by hand from
 * parameters and writes only the sections whose Enable flag is set, with most effect settings
 * written as fixed literals. SetInitialData and ClearAllData give an ApoParameter starting values
 * without reading any file.
 */
using System;
using System.Collections.Generic;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Equalizer_APO用の設定ファイルのパラメータ構造体
    /// </summary>
    public partial class ApoFileParam
    {
        /// <summary>
        /// 保存/読み込み用データ構造
        /// </summary>
        public partial class ApoParameter
        {
            /// <summary>
            /// 4ch放送向けのパラメータを有効化（今回は未使用）
            /// </summary>
            public string Interamplifier { get; set; }
            /// <summary>
            /// プロファイル名
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// デバイス名
            /// </summary>
            public string Device { get; set; }
            /// <summary>
            /// ラベル名
            /// </summary>
            public string Label { get; set; }
            /// <summary>
            /// バージョン
            /// </summary>
            public string Version { get; set; }
            /// <summary>
            /// パラメータを呼び出し用（今回は未使用）
            /// </summary>
            public string Dump_parameter { get; set; }
            /// <summary>
            /// pluginの有効化
            /// </summary>
            public bool Active { get; set; }
            /// <summary>
            /// Spatial Soundの無効化
            /// </summary>
            public bool Sysfx_disable { get; set; }
            /// <summary>
            /// 音響効果(EXE用の本設定ファイルでは削除)
            /// </summary>
            public string Fx { get; set; }
            /// <summary>
            /// xHive Virtualizer Surroundパラメータ
            /// </summary>
            public VirtualizerPar Virtualizer { get; set; }
            /// <summary>
            /// ダウンミックス変換係数パラメータ
            /// </summary>
            public DownMixPar DownMix { get; set; }
            /// <summary>
            /// 9-band Equalizerのフィルタ係数
            /// </summary>
            public EqPar Equalizer { get; set; }
            /// <summary>
            /// スピーカ音量レベル1
            /// </summary>
            public AmpPar Amp1 { get; set; }
            /// <summary>
            /// スピーカ音量レベル2
            /// </summary>
            public AmpPar Amp2 { get; set; }
            /// <summary>
            /// オートレベルコントロール
            /// </summary>
            public AlcPar Alc { get; set; }
            /// <summary>
            /// ダイナミックレンジ補正
            /// </summary>
            public DrcPar Drc { get; set; }
            /// <summary>
            /// プリアンプイコライザ
            /// </summary>
            public PreampPar Preamp { get; set; }
            
            /// <summary>
            /// 値と構造体の初期化
            /// </summary>
            /// <param name="yamlType"></param>
            public void SetInitialData(YamlType yamlType)
            {
                // Starts a new profile with empty text fields, a fixed default name and version,
                // and both flags off. Fx is blanked here so that any YAML type without a case in
                // the switch below ends up with an empty effect name.
                Interamplifier = "";
                Name = "Realtek Audio";
                Device = "";
                Label = "";
                Version = "2.0.0.0";
                Dump_parameter = "";
                // Both flags start off, so a freshly initialised profile is written by
                // MakeYamlFile as active: false and sysfx_disable: false.
                Active = false;
                Sysfx_disable = false;
                Fx = "";

                // Only the five matrix and virtual-surround types choose an effect. For example,
                // YamlType.RearOutMatrix sets Fx to Rear_OMatrix, which MakeYamlFile later writes
                // as the fx entry Rear_OMatrix.dll. Every other type falls to default and leaves
                // Fx empty, and MakeYamlFile then omits the fx block entirely.
                switch (yamlType)
                {
                    case YamlType.SideInMatrix: Fx = "Side_IMatrix"; break;
                    case YamlType.SideOutMatrix: Fx = "Side_OMatrix"; break;
                    case YamlType.RearInMatrix: Fx = "Rear_IMatrix"; break;
                    case YamlType.RearOutMatrix: Fx = "Rear_OMatrix"; break;
                    case YamlType.VirtualSurround: Fx = "VirtualSurround"; break;
                    default: break;
                }

                // Replaces every section object with a new instance, discarding any values decoded
                // earlier. MakeYamlFile and ClearAllData dereference these objects without checks,
                // so this step must run before either of them when the profile did not come from
                // LoadYamlFile.
                Virtualizer = new VirtualizerPar();
                DownMix = new DownMixPar();
                Equalizer = new EqPar();
                Amp1 = new AmpPar();
                Amp2 = new AmpPar();
                Alc = new AlcPar();
                Drc = new DrcPar();
                Preamp = new PreampPar();
            }

            /// <summary>
            /// 保持しているデータのクリア
            /// </summary>
            public void ClearAllData()
            {
                // Unlike SetInitialData, this keeps the existing section objects and overwrites
                // their fields in place. It therefore needs every section, including DownMix.Ch5_1
                // and DownMix.Ch7_1, to be non-null already. All top-level strings, Name and
                // Version included, become empty.
                Interamplifier = "";
                Name = "";
                Device = "";
                Label = "";
                Version = "";
                Dump_parameter = "";
                Active = false;
                Sysfx_disable = false;
                Fx = "";

                // Resetting Enable alone keeps the virtualizer block out of MakeYamlFile's output,
                // because that block is written only while Enable is true.
                Virtualizer.Enable = false;
                Virtualizer.RootPath = "";
                Virtualizer.CefNameHki = "";
                Virtualizer.AlcCfgName = "";

                // With DownMix.Enable false, MakeYamlFile skips the whole downmix block, including
                // both channel matrices, whatever Ch5_1 and Ch7_1 hold.
                DownMix.Enable = false;
                DownMix.Reset = false;

                DownMix.Ch5_1.Enable = false;

                DownMix.Ch7_1.Enable = false;

                // Only Enable is cleared; the band arrays in Coeffs and Params are left as they
                // are. MakeYamlFile reads those arrays only while Enable is true.
                Equalizer.Enable = false;

                // A gain of 0 is also what MakeYamlFile would write if this amp were enabled again
                // without a new gain being set.
                Amp1.Enable = false;
                Amp1.Gain = 0;

                Amp2.Enable = false;
                Amp2.Gain = 0;

                // ALC and DRC return to fixed non-zero starting values rather than zeros. A
                // cleared profile that is enabled again therefore writes, for example,
                // alc_threshold:-15, alc_attack:25 and alc_release:50.
                Alc.Enable = false;
                Alc.Threshold = -15;
                Alc.Ratio = 0;
                Alc.AttackTime = 25;
                Alc.ReleaseTime = 50;

                // The three DRC bands map to MakeYamlFile's band1 (U fields), band2 (L fields) and
                // band3 (S fields). After clearing, all three ratios are 2 and all attack and
                // release times are 25 and 50. Only the thresholds differ per band: -15, -30 and
                // 0.
                Drc.Enable = false;
                Drc.Uthreshold = -15;
                Drc.Uratio = 2;
                Drc.UattackTime = 25;
                Drc.UreleaseTime = 50;
                Drc.Lthreshold = -30;
                Drc.Lratio = 2;
                Drc.LattackTime = 25;
                Drc.LreleaseTime = 50;
                Drc.Sthreshold = 0;
                Drc.Sratio = 2;
                Drc.SattackTime = 25;
                Drc.SreleaseTime = 50;

                // The Fc and Q arrays are left untouched; only the enable flag and the overall
                // gain are reset.
                Preamp.Enable = false;
                Preamp.Gain = 0;
            }

            /// <summary>
            /// Virtualizerパラメータ
            /// </summary>
            public partial class VirtualizerPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// HRIRのルートパス
                /// </summary>
                public string RootPath { get; set; }
                /// <summary>
                /// cef_name_hki
                /// </summary>
                public string CefNameHki { get; set; }
                /// <summary>
                /// coef_name_ba
                /// </summary>
                public string CoefNameBa { get; set; }
                /// <summary>
                /// alc_cfg_name
                /// </summary>
                public string AlcCfgName { get; set; }
            }

            /// <summary>
            /// ダウンミックスパラメータ
            /// </summary>
            public partial class DownMixPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// リセット機能
                /// </summary>
                public bool Reset { get; set; }
                /// <summary>
                /// 5.1ch変換パラメータ
                /// </summary>
                public DownMixChPar Ch5_1 { get; set; }
                /// <summary>
                /// 7.1ch変換パラメータ
                /// </summary>
                public DownMixChPar Ch7_1 { get; set; }
            }

            /// <summary>
            /// ダウンミックスのチャンネル別パラメータ
            /// </summary>
            public partial class DownMixChPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
            }

            /// <summary>
            /// Eqパラメータ
            /// </summary>
            public partial class EqPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// フィルタ係数
                /// </summary>
                public EqCoeffsPar Coeffs { get; set; }
                /// <summary>
                /// 各バンドのフィルタパラメータ
                /// </summary>
                public EqParamsPar Params { get; set; }
            }

            /// <summary>
            /// Eqのフィルタ係数
            /// </summary>
            public partial class EqCoeffsPar
            {
                /// <summary>
                /// 各バンドの使用/不使用フラグ
                /// </summary>
                public bool[] Enables { get; set; }
                /// <summary>
                /// MakeYamlFile writes none of these five arrays. From Coeffs it emits only the
                /// Enables flags, as eq_onoff0 to eq_onoff8.
                /// </summary>
                public decimal[] A1 { get; set; }
                public decimal[] A2 { get; set; }
                public decimal[] B0 { get; set; }
                public decimal[] B1 { get; set; }
                public decimal[] B2 { get; set; }
            }

            /// <summary>
            /// Eqの各バンドのフィルタパラメータ
            /// </summary>
            public partial class EqParamsPar
            {
                /// <summary>
                /// 各バンドの使用/不使用フラグ
                /// </summary>
                public bool[] Enables { get; set; }
                /// <summary>
                /// フィルタタイプ
                /// </summary>
                public decimal[] Type { get; set; }
                /// <summary>
                /// 中心周波数
                /// </summary>
                public decimal[] Fc { get; set; }
                /// <summary>
                /// Q値
                /// </summary>
                public decimal[] Q { get; set; }
                /// <summary>
                /// ゲイン
                /// </summary>
                public decimal[] Gain { get; set; }
            }

            /// <summary>
            /// 音量レベルパラメータ
            /// </summary>
            public partial class AmpPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// ゲイン
                /// </summary>
                public decimal Gain { get; set; }
            }

            /// <summary>
            /// オートレベルコントロールパラメータ
            /// </summary>
            public partial class AlcPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// Written unchanged as alc_threshold, alc_ratio, alc_attack and alc_release. The
                /// knee and the other ALC lines in the file are fixed text.
                /// </summary>
                public decimal Threshold { get; set; }
                public decimal Ratio { get; set; }
                public decimal AttackTime { get; set; }
                public decimal ReleaseTime { get; set; }
            }

            /// <summary>
            /// ダイナミックレンジ補正パラメータ
            /// </summary>
            public partial class DrcPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// Each group of four is one band of the written DRC preset: U goes to band1, L to
                /// band2 and S to band3. Within each band the values are written as Release,
                /// Attack, Threshold and Ratio.
                /// </summary>
                public decimal Uthreshold { get; set; }
                public decimal Uratio { get; set; }
                public decimal UattackTime { get; set; }
                public decimal UreleaseTime { get; set; }
                public decimal Lthreshold { get; set; }
                public decimal Lratio { get; set; }
                public decimal LattackTime { get; set; }
                public decimal LreleaseTime { get; set; }
                public decimal Sthreshold { get; set; }
                public decimal Sratio { get; set; }
                public decimal SattackTime { get; set; }
                public decimal SreleaseTime { get; set; }
            }

            /// <summary>
            /// プリアンプイコライザパラメータ
            /// </summary>
            public partial class PreampPar
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool Enable { get; set; }
                /// <summary>
                /// Gain is the overall preamp gain. High, Mid and Low are written as eq_gain under
                /// params HIGH, MID and LOW. Each section's centre frequency and Q come from Fc and
                /// Q at index 2, 1 and 0 respectively.
                /// </summary>
                public decimal Gain { get; set; }
                public decimal High { get; set; }
                public decimal Mid { get; set; }
                public decimal Low { get; set; }
                /// <summary>
                /// 中心周波数(LOW/MID/HIGH)
                /// </summary>
                public decimal[] Fc { get; set; }
                /// <summary>
                /// Q値(LOW/MID/HIGH)
                /// </summary>
                public decimal[] Q { get; set; }
            }
        }

        /// <summary>
        /// 読み込み用データ構造
        /// </summary>
        public class ParamData
        {
            /// <summary>
            /// 4ch放送向けのパラメータ
            /// </summary>
            public Dictionary<string, object> interamplifier { get; set; }
            /// <summary>
            /// プロファイル名
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// デバイス
            /// </summary>
            public string device { get; set; }
            /// <summary>
            /// ラベル名
            /// </summary>
            public string Label { get; set; }
            /// <summary>
            /// バージョン
            /// </summary>
            public string version { get; set; }
            /// <summary>
            /// ユーザプロファイル用ポインタ
            /// </summary>
            public string dump_parameter { get; set; }
            /// <summary>
            /// pluginの有効化
            /// </summary>
            public bool active { get; set; }
            /// <summary>
            /// Spatial Soundの無効化
            /// </summary>
            public string sysfx_disable { get; set; }
            /// <summary>
            /// Copied as is into ApoParameter.Fx, with null becoming an empty string.
            /// </summary>
            public string fx { get; set; }
            /// <summary>
            /// xHive Virtualizer Surroundパラメータ
            /// </summary>
            public List<Dictionary<string, object>> virtualizer { get; set; }
            /// <summary>
            /// ダウンミックス変換係数パラメータ
            /// </summary>
            public DownMix downmix { get; set; }
            /// <summary>
            /// 9-band Equalizerのフィルタ係数
            /// </summary>
            public Equalizer equalizer { get; set; }
            /// <summary>
            /// スピーカー用音量レベル1
            /// </summary>
            public List<Dictionary<string, object>> amp1 { get; set; }
            /// <summary>
            /// スピーカ-用音量レベル2
            /// </summary>
            public List<Dictionary<string, object>> amp2 { get; set; }
            /// <summary>
            /// オートレベルコントロール
            /// </summary>
            public List<Dictionary<string, object>> alc { get; set; }
            /// <summary>
            /// ダイナミックレンジ補正
            /// </summary>
            public List<Dictionary<string, object>> drc { get; set; }
            /// <summary>
            /// プリアンプイコライザ
            /// </summary>
            public List<Dictionary<string, object>> preamp { get; set; }

            /// <summary>
            /// Eq
            /// </summary>
            public class Equalizer
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool enable { get; set; }
                /// <summary>
                /// フィルタ係数
                /// </summary>
                public List<Dictionary<string, object>> coeffs { get; set; }
                /// <summary>
                /// 各バンドのフィルタパラメータ
                /// </summary>
                public List<Dictionary<string, object>> @params { get; set; }
            }

            /// <summary>
            /// ダウンミクス
            /// </summary>
            public class DownMix
            {
                /// <summary>
                /// 使用/不使用フラグ
                /// </summary>
                public bool enable { get; set; }
                /// <summary>
                /// リセット機能
                /// </summary>
                public bool reset { get; set; }
                /// <summary>
                /// 5.1ch変換パラメータ
                /// </summary>
                public List<Dictionary<string, object>> ch5_1 { get; set; }
                /// <summary>
                /// 7.1ch変換パラメータ
                /// </summary>
                public List<Dictionary<string, object>> ch7_1 { get; set; }
            }
        }

        /// <summary>
        /// Null until LoadYamlFile succeeds or a caller assigns it. MakeYamlFile and
        /// DecodeParameters dereference it and its section objects without checks.
        /// </summary>
        public ApoParameter parameters;      //読み込んだパラメータ

        /// <summary>
        /// ファイルからパラメータを読み込む
        /// </summary>
        /// <param name="loadPath">パスとファイル名</param>
        /// <returns></returns>
        public int LoadYamlFile(string loadPath)
        {
            YamlSerializer yamlSerializer;
            string data;
            ParamData tmpParameters;

            yamlSerializer = new YamlSerializer();
            // The text returned by Load is what gets deserialized. An empty result makes the
            // method return -2 and leaves parameters unchanged.
            data = yamlSerializer.Load(loadPath);
            if (data != "")
            {
                // Deserialize maps the YAML keys onto ParamData's properties. A null result
                // returns -1, again leaving parameters as it was.
                tmpParameters = yamlSerializer.Deserialize<ParamData>(data);

                if (tmpParameters == null) return -1;
                else
                {
                    // A new ApoParameter replaces any previous profile, so references to the old
                    // object held elsewhere stop reflecting this instance's state.
                    parameters = new ApoParameter();
                    // The dictionary is not parsed: its ToString text is stored as is. An absent
                    // interamplifier section yields an empty string.
                    parameters.Interamplifier = tmpParameters?.interamplifier != null ? tmpParameters.interamplifier.ToString() : "";
                    // Each string field takes the YAML value, or an empty string when the key is
                    // missing, so parameters never holds null for these fields.
                    parameters.Name = tmpParameters?.name ?? "";
                    parameters.Device = tmpParameters?.device ?? "";
                    parameters.Label = tmpParameters?.Label ?? "";
                    parameters.Version = tmpParameters?.version ?? "";
                    parameters.Dump_parameter = tmpParameters?.dump_parameter ?? "";
                    // active is already a bool, so only a true value sets Active.
                    parameters.Active = tmpParameters?.active == true;
                    // sysfx_disable arrives as a string and counts as true only when it is exactly
                    // the lower-case text true. Values such as True, yes or 1 all give false.
                    parameters.Sysfx_disable = tmpParameters?.sysfx_disable == "true";
                    parameters.Fx = tmpParameters?.fx ?? "";
                    
                    // Every section object must exist before DecodeParameters runs, because that
                    // method calls DecodeParameters on each of them. The section lists in
                    // tmpParameters are not handed over; each section gets its data from
                    // YamlSerializer.GetTargetData instead.
                    parameters.Virtualizer = new ApoParameter.VirtualizerPar();
                    parameters.DownMix = new ApoParameter.DownMixPar();
                    parameters.Equalizer = new ApoParameter.EqPar();
                    parameters.Amp1 = new ApoParameter.AmpPar();
                    parameters.Amp2 = new ApoParameter.AmpPar();
                    parameters.Alc = new ApoParameter.AlcPar();
                    parameters.Drc = new ApoParameter.DrcPar();
                    parameters.Preamp = new ApoParameter.PreampPar();
                    // This call must come after the allocations above; run any earlier, it would
                    // call into null section objects.
                    DecodeParameters();

                    // 0 means the profile was loaded. Callers tell the two failures apart by the
                    // code: -1 for a null deserialization and -2 for empty input.
                    return 0;
                }
            }
            return -2;
        }

        /// <summary>
        /// ファイルにパラメータを書き込む
        /// </summary>
        /// <param name="makePath">パスとファイル名</param>
        public void MakeYamlFile(string makePath)
        {
            //Dump_parameterは今回未使用のためfalseを設定
            string ParaData = "#name=\'" + parameters.Name + "\'" + Environment.NewLine +
                              "#label=" + parameters.Label + Environment.NewLine +
                              "#urlapo=http://www.equalizerapo.com" + Environment.NewLine +
                              "#version=\'" + parameters.Version + "\'" + Environment.NewLine +
                              "#device=\'" + parameters.Device + "\'" + Environment.NewLine +
                              "#Interamp=" + parameters.Interamplifier + Environment.NewLine +
                              "active: " + (parameters.Active ? "true" : "false") + Environment.NewLine +
                              "sysfx_disable: " + (parameters.Sysfx_disable ? "true" : "false") + Environment.NewLine;
                              
            // The header lines starting with # carry the name, label, version, device and
            // interamplifier text. Name, version and device are wrapped in single quotes; label
            // and Interamp are not. The fx list appears only when Fx is non-empty, with .dll
            // appended, so an Fx of VirtualSurround is written as - "VirtualSurround.dll".
            if(parameters.Fx!= "")
            {
                ParaData += "fx:" + Environment.NewLine +
                            "- \"" + parameters.Fx + ".dll\"" + Environment.NewLine;
            }
            
            ParaData += "dump_parameter: false" + Environment.NewLine;

            // Of all the virtualizer settings, only the four path and name strings come from
            // parameters. Every other line in this block is fixed text, so changing those values
            // means editing the literals here.
            if (parameters.Virtualizer.Enable)
            {
                ParaData += "virtualizer:" + Environment.NewLine +
                            "- VER:xHive sVirtualizer / xHive Virtualizer Surround V1.2.0" + Environment.NewLine +
                            "- use_virtualizer:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- hrir_root:" + parameters.Virtualizer.RootPath + Environment.NewLine +
                            "- cef_name_hki:" + parameters.Virtualizer.CefNameHki + Environment.NewLine +
                            "- coef_name_ba:" + parameters.Virtualizer.CoefNameBa + Environment.NewLine +
                            "- alc_cfg_name:" + parameters.Virtualizer.AlcCfgName + Environment.NewLine +
                            "- rlvl:0.69999999" + Environment.NewLine +
                            "- speaker_dist:" + Environment.NewLine +
                            "- area_size:3" + Environment.NewLine +
                            "- max_phantom:3" + Environment.NewLine +
                            "- co_max_phantom:3" + Environment.NewLine +
                            "- phant_lvl:1" + Environment.NewLine +
                            "- ir_length:1" + Environment.NewLine +
                            "- gain:1" + Environment.NewLine +
                            "- bypass:0" + Environment.NewLine +
                            "- cc_mode:1" + Environment.NewLine +
                            "- ils_mode:2" + Environment.NewLine +
                            "- ear_spacing:-0.075000003" + Environment.NewLine +
                            "- virtualizer_off:0" + Environment.NewLine +
                            "- virtualizer_gain:0" + Environment.NewLine +
                            "- alc_lvl:0" + Environment.NewLine +
                            "- hpseq_gain:0" + Environment.NewLine +
                            "- hpseq_on:0" + Environment.NewLine;
            }

            // DownMix.Reset is written to both reset_2_5_1_matrix and reset_2_7_1_matrix, as 1 or
            // 0; the channel layout and gain lines are fixed. The per-layout matrices below are
            // added only inside this block, so enabling Ch5_1 or Ch7_1 without DownMix.Enable
            // produces nothing.
            if (parameters.DownMix.Enable)
            {
                ParaData += "downmix:" + Environment.NewLine +
                            "- VER:xHive Down Mix V1.2.0" + Environment.NewLine +
                            "- downmixer_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- ch_layout: 5_1ch" + Environment.NewLine +
                            "- ch5_1_enable_relation_to_digitial_out: 0" + Environment.NewLine +
                            "- ch7_1_enable_relation_to_digitial_out: 0" + Environment.NewLine +
                            "- ch_5_1_center_lpf_gain: 127" + Environment.NewLine +
                            "- ch_5_1_center_emphasis_off: 0" + Environment.NewLine +
                            "- ch2_emphasis_off: 0" + Environment.NewLine +
                            "- reset_2_5_1_matrix:" + (parameters.DownMix.Reset ? 1 : 0) + Environment.NewLine +
                            "- reset_2_7_1_matrix:" + (parameters.DownMix.Reset ? 1 : 0) + Environment.NewLine +
                            "- gain: 1" + Environment.NewLine;

                // Because this block is reached only when Ch5_1.Enable is true, 2_5_1_matrix_sw is
                // always written as 1. The mix gains that follow are fixed literals, six per row
                // across six rows.
                if (parameters.DownMix.Ch5_1.Enable)
                {
                    ParaData += "- params:CH_1_5" + Environment.NewLine +
                                "- 2_5_1_matrix_sw: " + (parameters.DownMix.Ch5_1.Enable ? 1 : 0) + Environment.NewLine +
                                "- 2_5_1_directmix0_1_gain: 88.528701782227203" + Environment.NewLine +
                                "- 2_5_1_directmix0_2_gain: 108" + Environment.NewLine +
                                "- 2_5_1_directmix0_3_gain: 84" + Environment.NewLine +
                                "- 2_5_1_directmix0_4_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix0_5_gain: -16" + Environment.NewLine +
                                "- 2_5_1_directmix0_6_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix1_1_gain: 76.8697738647461" + Environment.NewLine +
                                "- 2_5_1_directmix1_2_gain: 108" + Environment.NewLine +
                                "- 2_5_1_directmix1_3_gain: 84" + Environment.NewLine +
                                "- 2_5_1_directmix1_4_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix1_5_gain: 16" + Environment.NewLine +
                                "- 2_5_1_directmix1_6_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix2_1_gain: 80" + Environment.NewLine +
                                "- 2_5_1_directmix2_2_gain: 76" + Environment.NewLine +
                                "- 2_5_1_directmix2_3_gain: 90" + Environment.NewLine +
                                "- 2_5_1_directmix2_4_gain: -2" + Environment.NewLine +
                                "- 2_5_1_directmix2_5_gain: 2" + Environment.NewLine +
                                "- 2_5_1_directmix2_6_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix3_1_gain: 80" + Environment.NewLine +
                                "- 2_5_1_directmix3_2_gain: 76" + Environment.NewLine +
                                "- 2_5_1_directmix3_3_gain: 90" + Environment.NewLine +
                                "- 2_5_1_directmix3_4_gain: -2" + Environment.NewLine +
                                "- 2_5_1_directmix3_5_gain: 2" + Environment.NewLine +
                                "- 2_5_1_directmix3_6_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix4_1_gain: 68" + Environment.NewLine +
                                "- 2_5_1_directmix4_2_gain: 154.79158020019499" + Environment.NewLine +
                                "- 2_5_1_directmix4_3_gain: 120" + Environment.NewLine +
                                "- 2_5_1_directmix4_4_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix4_5_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix4_6_gain: 2" + Environment.NewLine +
                                "- 2_5_1_directmix5_1_gain: 176" + Environment.NewLine +
                                "- 2_5_1_directmix5_2_gain: 152" + Environment.NewLine +
                                "- 2_5_1_directmix5_3_gain: 7.2160544395446804" + Environment.NewLine +
                                "- 2_5_1_directmix5_4_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix5_5_gain: 0" + Environment.NewLine +
                                "- 2_5_1_directmix5_6_gain: 4" + Environment.NewLine;
                }
                // Follows the same pattern for the 7.1 layout, with eight gains per row across six
                // rows. Here too, 2_7_1_matrix_sw is always written as 1.
                if (parameters.DownMix.Ch7_1.Enable)
                {
                    ParaData += "- params:CH_1_7" + Environment.NewLine +
                                "- 2_7_1_matrix_sw: " + (parameters.DownMix.Ch7_1.Enable ? 1 : 0) + Environment.NewLine +
                                "- 2_7_1_directmix0_1_gain: 88.528701782227203" + Environment.NewLine +
                                "- 2_7_1_directmix0_2_gain: 108" + Environment.NewLine +
                                "- 2_7_1_directmix0_3_gain: 84" + Environment.NewLine +
                                "- 2_7_1_directmix0_4_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix0_5_gain: -16" + Environment.NewLine +
                                "- 2_7_1_directmix0_6_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix0_7_gain: -160" + Environment.NewLine +
                                "- 2_7_1_directmix0_8_gain: -160" + Environment.NewLine +
                                "- 2_7_1_directmix1_1_gain: 76.8697738647461" + Environment.NewLine +
                                "- 2_7_1_directmix1_2_gain: 108" + Environment.NewLine +
                                "- 2_7_1_directmix1_3_gain: 84" + Environment.NewLine +
                                "- 2_7_1_directmix1_4_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix1_5_gain: 16" + Environment.NewLine +
                                "- 2_7_1_directmix1_6_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix1_7_gain: 160" + Environment.NewLine +
                                "- 2_7_1_directmix1_8_gain: 160" + Environment.NewLine +
                                "- 2_7_1_directmix2_1_gain: 80" + Environment.NewLine +
                                "- 2_7_1_directmix2_2_gain: 76" + Environment.NewLine +
                                "- 2_7_1_directmix2_3_gain: 90" + Environment.NewLine +
                                "- 2_7_1_directmix2_4_gain: -2" + Environment.NewLine +
                                "- 2_7_1_directmix2_5_gain: 2" + Environment.NewLine +
                                "- 2_7_1_directmix2_6_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix2_7_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix2_8_gain: -20" + Environment.NewLine +
                                "- 2_7_1_directmix3_1_gain: 80" + Environment.NewLine +
                                "- 2_7_1_directmix3_2_gain: 76" + Environment.NewLine +
                                "- 2_7_1_directmix3_3_gain: 90" + Environment.NewLine +
                                "- 2_7_1_directmix3_4_gain: -2" + Environment.NewLine +
                                "- 2_7_1_directmix3_5_gain: 2" + Environment.NewLine +
                                "- 2_7_1_directmix3_6_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix3_7_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix3_8_gain: -20" + Environment.NewLine +
                                "- 2_7_1_directmix4_1_gain: 68" + Environment.NewLine +
                                "- 2_7_1_directmix4_2_gain: 154.79158020019499" + Environment.NewLine +
                                "- 2_7_1_directmix4_3_gain: 120" + Environment.NewLine +
                                "- 2_7_1_directmix4_4_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix4_5_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix4_6_gain: 2" + Environment.NewLine +
                                "- 2_7_1_directmix4_7_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix4_8_gain: 0.44952574372291598" + Environment.NewLine +
                                "- 2_7_1_directmix5_1_gain: 176" + Environment.NewLine +
                                "- 2_7_1_directmix5_2_gain: 152" + Environment.NewLine +
                                "- 2_7_1_directmix5_3_gain: 7.2160544395446804" + Environment.NewLine +
                                "- 2_7_1_directmix5_4_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix5_5_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix5_6_gain: 4" + Environment.NewLine +
                                "- 2_7_1_directmix5_7_gain: 0" + Environment.NewLine +
                                "- 2_7_1_directmix5_8_gain: -148" + Environment.NewLine;
                }
            }

            // Writes a coeffs and params pair for each band from 0 to 8. Coeffs and Params must be
            // non-null, and Coeffs.Enables and the Type, Fc, Q and Gain arrays of Params must each
            // hold at least nine entries, or building the string throws. Decimals are converted
            // with their default ToString, which follows the current culture; for example, a Q of
            // 0.7 is written as eq_Q0: 0.7 where the decimal separator is a period.
            if (parameters.Equalizer.Enable)
            {
                ParaData += "equalizer:" + Environment.NewLine +
                            "- VER:" + "9Band Parametric Eq V2.08" + Environment.NewLine +
                            "- equalizer_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- gain:0" + Environment.NewLine +
                            "- coeffs:BAND0" + Environment.NewLine +
                            "- eq_onoff0: " + (parameters.Equalizer.Coeffs.Enables[0] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND0" + Environment.NewLine +
                            "- eq_type0: " + parameters.Equalizer.Params.Type[0] + Environment.NewLine +
                            "- eq_fc0: " + parameters.Equalizer.Params.Fc[0] + Environment.NewLine +
                            "- eq_Q0: " + parameters.Equalizer.Params.Q[0] + Environment.NewLine +
                            "- eq_gain0: " + parameters.Equalizer.Params.Gain[0] + Environment.NewLine +

                            "- coeffs:BAND1" + Environment.NewLine +
                            "- eq_onoff1: " + (parameters.Equalizer.Coeffs.Enables[1] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND1" + Environment.NewLine +
                            "- eq_type1: " + parameters.Equalizer.Params.Type[1] + Environment.NewLine +
                            "- eq_fc1: " + parameters.Equalizer.Params.Fc[1] + Environment.NewLine +
                            "- eq_Q1: " + parameters.Equalizer.Params.Q[1] + Environment.NewLine +
                            "- eq_gain1: " + parameters.Equalizer.Params.Gain[1] + Environment.NewLine +

                            "- coeffs:BAND2" + Environment.NewLine +
                            "- eq_onoff2: " + (parameters.Equalizer.Coeffs.Enables[2] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND2" + Environment.NewLine +
                            "- eq_type2: " + parameters.Equalizer.Params.Type[2] + Environment.NewLine +
                            "- eq_fc2: " + parameters.Equalizer.Params.Fc[2] + Environment.NewLine +
                            "- eq_Q2: " + parameters.Equalizer.Params.Q[2] + Environment.NewLine +
                            "- eq_gain2: " + parameters.Equalizer.Params.Gain[2] + Environment.NewLine +

                            "- coeffs:BAND3" + Environment.NewLine +
                            "- eq_onoff3: " + (parameters.Equalizer.Coeffs.Enables[3] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND3" + Environment.NewLine +
                            "- eq_type3: " + parameters.Equalizer.Params.Type[3] + Environment.NewLine +
                            "- eq_fc3: " + parameters.Equalizer.Params.Fc[3] + Environment.NewLine +
                            "- eq_Q3: " + parameters.Equalizer.Params.Q[3] + Environment.NewLine +
                            "- eq_gain3: " + parameters.Equalizer.Params.Gain[3] + Environment.NewLine +

                            "- coeffs:BAND4" + Environment.NewLine +
                            "- eq_onoff4: " + (parameters.Equalizer.Coeffs.Enables[4] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND4" + Environment.NewLine +
                            "- eq_type4: " + parameters.Equalizer.Params.Type[4] + Environment.NewLine +
                            "- eq_fc4: " + parameters.Equalizer.Params.Fc[4] + Environment.NewLine +
                            "- eq_Q4: " + parameters.Equalizer.Params.Q[4] + Environment.NewLine +
                            "- eq_gain4: " + parameters.Equalizer.Params.Gain[4] + Environment.NewLine +

                            "- coeffs:BAND5" + Environment.NewLine +
                            "- eq_onoff5: " + (parameters.Equalizer.Coeffs.Enables[5] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND5" + Environment.NewLine +
                            "- eq_type5: " + parameters.Equalizer.Params.Type[5] + Environment.NewLine +
                            "- eq_fc5: " + parameters.Equalizer.Params.Fc[5] + Environment.NewLine +
                            "- eq_Q5: " + parameters.Equalizer.Params.Q[5] + Environment.NewLine +
                            "- eq_gain5: " + parameters.Equalizer.Params.Gain[5] + Environment.NewLine +

                            "- coeffs:BAND6" + Environment.NewLine +
                            "- eq_onoff6: " + (parameters.Equalizer.Coeffs.Enables[6] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND6" + Environment.NewLine +
                            "- eq_type6: " + parameters.Equalizer.Params.Type[6] + Environment.NewLine +
                            "- eq_fc6: " + parameters.Equalizer.Params.Fc[6] + Environment.NewLine +
                            "- eq_Q6: " + parameters.Equalizer.Params.Q[6] + Environment.NewLine +
                            "- eq_gain6: " + parameters.Equalizer.Params.Gain[6] + Environment.NewLine +

                            "- coeffs:BAND7" + Environment.NewLine +
                            "- eq_onoff7: " + (parameters.Equalizer.Coeffs.Enables[7] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND7" + Environment.NewLine +
                            "- eq_type7: " + parameters.Equalizer.Params.Type[7] + Environment.NewLine +
                            "- eq_fc7: " + parameters.Equalizer.Params.Fc[7] + Environment.NewLine +
                            "- eq_Q7: " + parameters.Equalizer.Params.Q[7] + Environment.NewLine +
                            "- eq_gain7: " + parameters.Equalizer.Params.Gain[7] + Environment.NewLine +

                            "- coeffs:BAND8" + Environment.NewLine +
                            "- eq_onoff8: " + (parameters.Equalizer.Coeffs.Enables[8] ? 1 : 0) + Environment.NewLine +

                            "- params:BAND8" + Environment.NewLine +
                            "- eq_type8: " + parameters.Equalizer.Params.Type[8] + Environment.NewLine +
                            "- eq_fc8: " + parameters.Equalizer.Params.Fc[8] + Environment.NewLine +
                            "- eq_Q8: " + parameters.Equalizer.Params.Q[8] + Environment.NewLine +
                            "- eq_gain8: " + parameters.Equalizer.Params.Gain[8] + Environment.NewLine;
            }

            // Amp1 and Amp2 share one layout: only Gain comes from parameters, and the fade time
            // is fixed at 100.
            if (parameters.Amp1.Enable)
            {
                ParaData += "- amp1:" + Environment.NewLine +
                            "- VER:Volume Level V1.00.003" + Environment.NewLine +
                            "- amp_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- gain: " + parameters.Amp1.Gain + Environment.NewLine +
                            "- fadetime:100" + Environment.NewLine;
            }

            if (parameters.Amp2.Enable)
            {
                ParaData += "- amp2:" + Environment.NewLine +
                            "- VER:Volume Level V1.00.003" + Environment.NewLine +
                            "- amp_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- gain: " + parameters.Amp2.Gain + Environment.NewLine +
                            "- fadetime:100" + Environment.NewLine;
            }
            // Only the four AlcPar values vary. Each is appended with no space after the colon, so
            // a Threshold of -15 gives alc_threshold:-15.
            if (parameters.Alc.Enable)
            {
                ParaData += "- alc:" + Environment.NewLine +
                            "- VER:ALC V1.00.000" + Environment.NewLine +
                            "- alc_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- use_alc:1" + Environment.NewLine +
                            "- alc_threshold:" + parameters.Alc.Threshold + Environment.NewLine +
                            "- alc_ratio:" + parameters.Alc.Ratio + Environment.NewLine +
                            "- alc_attack:" + parameters.Alc.AttackTime + Environment.NewLine +
                            "- alc_release:" + parameters.Alc.ReleaseTime + Environment.NewLine +
                            "- alc_knee:6" + Environment.NewLine +
                            "- alc_ms:25" + Environment.NewLine +
                            "- future_mode:0.89999998" + Environment.NewLine;
            }
            // The three band presets take their Release, Attack, Threshold and Ratio from the U, L
            // and S groups of DrcPar, in that order. Crossover frequencies, link flags and mode
            // settings are fixed text.
            if (parameters.Drc.Enable)
            {
                ParaData += "- drc:" + Environment.NewLine +
                            "- VER:DRC V1.10.x" + Environment.NewLine +
                            "- drc_type:1" + Environment.NewLine +
                            "- drc_on:1" + Environment.NewLine +
                            "- params:COMMON" + Environment.NewLine +
                            "- use_drc:1" + Environment.NewLine +
                            "- attn: 1" + Environment.NewLine +
                            "- normal:2" + Environment.NewLine +
                            "- limiter:2" + Environment.NewLine +
                            "- safely:2" + Environment.NewLine +
                            "- 2band_xover_fc:300" + Environment.NewLine +
                            "- 3band_xover_fc1:300" + Environment.NewLine +
                            "- 3band_xover_fc2:5000" + Environment.NewLine +
                            "- verPreset1_band1_Release:" + parameters.Drc.UreleaseTime + Environment.NewLine +
                            "- verPreset1_band1_Attack:" + parameters.Drc.UattackTime + Environment.NewLine +
                            "- verPreset1_band1_Threshold:" + parameters.Drc.Uthreshold + Environment.NewLine +
                            "- verPreset1_band1_Ratio:" + parameters.Drc.Uratio + Environment.NewLine +
                            "- verPreset1_band1_Link:1" + Environment.NewLine +
                            "- verPreset1_band2_Release:" + parameters.Drc.LreleaseTime + Environment.NewLine +
                            "- verPreset1_band2_Attack:" + parameters.Drc.LattackTime + Environment.NewLine +
                            "- verPreset1_band2_Threshold:" + parameters.Drc.Lthreshold + Environment.NewLine +
                            "- verPreset1_band2_Ratio:" + parameters.Drc.Lratio + Environment.NewLine +
                            "- verPreset1_band2_Link:1" + Environment.NewLine +
                            "- verPreset1_band3_Release:" + parameters.Drc.SreleaseTime + Environment.NewLine +
                            "- verPreset1_band3_Attack:" + parameters.Drc.SattackTime + Environment.NewLine +
                            "- verPreset1_band3_Threshold:" + parameters.Drc.Sthreshold + Environment.NewLine +
                            "- verPreset1_band3_Ratio:" + parameters.Drc.Sratio + Environment.NewLine +
                            "- verPreset1_band3_Link:1" + Environment.NewLine;
            }
            // Sections are written in the order MID, HIGH, LOW, which is why Fc and Q are read at
            // index 1, then 2, then 0. Both arrays need at least three entries.
            if (parameters.Preamp.Enable)
            {
                ParaData += "- preamp:" + Environment.NewLine +
                            "- VER:Pre Amp EQ V2.00.000" + Environment.NewLine +
                            "- preamp_on:1" + Environment.NewLine +
                            "- params:MID" + Environment.NewLine +
                            "- gain:" + parameters.Preamp.Gain + Environment.NewLine +
                            "- eq_fc:" + parameters.Preamp.Fc[1] + Environment.NewLine +
                            "- eq_Q:" + parameters.Preamp.Q[1] + Environment.NewLine +
                            "- eq_gain:" + parameters.Preamp.Mid + Environment.NewLine +
                            "- params:HIGH" + Environment.NewLine +
                            "- eq_fc:" + parameters.Preamp.Fc[2] + Environment.NewLine +
                            "- eq_Q:" + parameters.Preamp.Q[2] + Environment.NewLine +
                            "- eq_gain:" + parameters.Preamp.High + Environment.NewLine +
                            "- params:LOW" + Environment.NewLine +
                            "- eq_fc:" + parameters.Preamp.Fc[0] + Environment.NewLine +
                            "- eq_Q:" + parameters.Preamp.Q[0] + Environment.NewLine +
                            "- eq_gain:" + parameters.Preamp.Low + Environment.NewLine;
            }

            // WriteAllText creates the file or fully replaces an existing one, so earlier contents
            // at makePath are lost. IO errors propagate to the caller because nothing here catches
            // them.
            System.IO.File.WriteAllText(makePath, ParaData);
        }

        /// <summary>
        /// YAMLの設定値をパラメータに適応
        /// </summary>
        public void DecodeParameters()
        {
            // Each section receives whatever YamlSerializer.GetTargetData returns for its own
            // YamlType; nothing from ParamData is passed in. The section objects in parameters
            // must already exist, which LoadYamlFile ensures by creating them first.
            parameters.Virtualizer.DecodeParameters(YamlSerializer.GetTargetData(YamlType.VirtualSurround));
            parameters.DownMix.DecodeParameters(YamlSerializer.GetTargetData(YamlType.DownMix));
            parameters.Equalizer.DecodeParameters(YamlSerializer.GetTargetData(YamlType.Equalizer));
            // Amp1 and Amp2 share the AmpPar type but are filled from separate YamlType values, so
            // their settings are independent.
            parameters.Amp1.DecodeParameters(YamlSerializer.GetTargetData(YamlType.Amp1));
            parameters.Amp2.DecodeParameters(YamlSerializer.GetTargetData(YamlType.Amp2));
            parameters.Alc.DecodeParameters(YamlSerializer.GetTargetData(YamlType.Alc));
            parameters.Drc.DecodeParameters(YamlSerializer.GetTargetData(YamlType.Drc));
            // Preamp is filled from YamlType.PreAmp. Virtualizer, above, is filled from
            // YamlType.VirtualSurround, the same type that SetInitialData maps to the
            // VirtualSurround effect name.
            parameters.Preamp.DecodeParameters(YamlSerializer.GetTargetData(YamlType.PreAmp));
        }
    }
}
