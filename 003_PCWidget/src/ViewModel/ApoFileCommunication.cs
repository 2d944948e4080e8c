/*
 * Keeps three in-memory APO parameter sets, for game, chat and mic, and writes them as YAML files,
 * one per device GUID, under userYamlPath. The parameter sets are created from fixed file paths
 * under a shared folder in CommonApplicationData. The constructor first prepares the user
 * virtualizer folder: it grants the LocalService account read access to it and copies the standard
 * virtualizer files into it. SetDevice chooses the chat gain and EQ enables from the headset
 * model, then calls SetPath for each stream, and SetPath writes a stream's file only when that
 * stream's output path changes. The other setters (virtualizer, EQ bands and enables, DRC, AGC)
 * only change the in-memory sets, so a Make*YamlFile call must follow before the APO sees them.
 * EqParamTable supplies fixed rows of gain, Q and filter coefficients, selected by band and EQ
 * step.
 */
using System;
using System.IO;
using PCWidget.Communication;
using PCWidget.Model;
using System.Linq;
using System.Security.AccessControl;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// APO への通信担当クラス
    /// </summary>
    /// <remarks>
    /// APOとのパラメータ通信はYamlファイルの書き込み、読み取りによって実施する
    /// ここでは、Yamlファイルに書き込む情報を管理する
    /// </remarks>
    public class ApoFileCommunication
    {
        /// <summary>
        /// EqFc番号
        /// </summary>
        public enum EqFcNum
        {
            /// <summary>
            /// Each member's numeric value is also its slot index in the equalizer Gain, Q,
            /// coefficient and enable arrays, so fc31_5 is slot 0 and fc16000 is slot 9. Inserting
            /// or reordering members would move every band to a different slot in the written YAML.
            /// </summary>
            fc31_5,     // 31.5Hz
            fc63,       // 63Hz
            fc125,      // 125Hz
            fc250,      // 250Hz
            fc500,      // 500Hz
            fc1000,     // 1kHz
            fc2000,     // 2kHz
            fc4000,     // 4kHz
            fc8000,     // 8kHz
            /// <summary>
            /// fc16000 is the last band that has an adjustment table, and SetEqParameter maps only
            /// fc31_5 through fc16000 to tables.
            /// </summary>
            fc16000,    // 16kHz
            /// <summary>
            /// The reserved slots 10 and 11 have no table, so SetEqParameter returns without
            /// changing anything for them. SetEqEnable always forces their enable flags to false,
            /// even when it enables the bands.
            /// </summary>
            fcReserved1,// 予約
            fcReserved2,// 予約
            /// <summary>
            /// fcNum equals 12 and is used as the slot count. SetEqEnable loops to fcNum - 2, which
            /// is 10, for the tunable bands and then on up to fcNum for the reserved ones, so the
            /// equalizer enable arrays must hold at least 12 entries.
            /// </summary>
            fcNum       // EqFc数
        };

        /// <summary>
        /// Eqテーブル index
        /// </summary>
        private enum EqTablePrmIndex
        {
            /// <summary>
            /// Column indices into one row of an EqParamTable table, and each row holds exactly
            /// seven values in this order. SetEqParameter copies the idxGain and idxQ columns into
            /// the Params arrays and the other five columns into the Coeffs arrays.
            /// </summary>
            idxGain = 0,
            idxQ,
            /// <summary>
            /// Columns 2 to 6 (idxB0 through idxA2) are the filter coefficients. They go to the
            /// Coeffs.B0, B1, B2, A1 and A2 arrays at the band's slot, so this order must match the
            /// column order of every table.
            /// </summary>
            idxB0,
            idxB1,
            idxB2,
            idxA1,
            idxA2,
        }

        /// <summary>
        /// Yamlファイル拡張子
        /// </summary>
        private const string yamlFileExtension = ".yaml";

        /// <summary>
        /// Alc.cfgファイル名
        /// </summary>
        public static readonly string CfgFileName = "alc.cfg";

        /// <summary>
        /// alc_for_downmix.cfgファイル名
        /// </summary>
        public static readonly string DownMixCfgFileName = "alc_for_downmix.cfg";

        /// <summary>
        /// バーチャライズ機能無効時に適用するhkiファイル名
        /// </summary>
        protected static readonly string VirtualizeDisabledHkiFileName = "downmix.hki";

        /// <summary>
        /// バーチャライズ機能有効かつHRTFが標準設定の時に適用するhkiファイル名
        /// </summary>
        protected static readonly string HrtfDisabledHkiFileName = "standard_hrtf.hki";

        /// <summary>
        /// バーチャライズ機能有効かつHRTFが標準設定の時に適用するbaファイル名
        /// </summary>
        protected static readonly string StandardBaFileNameSuffix = "_standard.ba";

        /// <summary>
        /// 7.1chバーチャライザ標準のディレクトリ名
        /// </summary>
        protected static readonly string virtualizeStandardPath = Path.Combine(new string[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Sony", "INZONE Hub", "VirtualizeStandard" });

        /// <summary>
        /// カスタムHRTF8chファイル格納先パス
        /// </summary>
        /// <remarks> HrtfFileNames.PersonalizeHkiFilePath を参照するYamlファイルの格納先と合わせている</remarks>
        protected static readonly string virtualizeUserPath = System.IO.Path.GetDirectoryName(HrtfFileNames.PersonalizeHkiFilePath);

        /// <summary>
        /// Yamlファイル格納先抽象パス
        /// </summary>
        private static readonly string commonYamlPath = System.IO.Path.Combine(new string[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Sony", "INZONE Hub", "APO" });

        /// <summary>
        /// Yamlファイル格納先パス
        /// </summary>
        public static readonly string userYamlPath = System.IO.Path.Combine(new string[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Sony", "INZONE Hub", "APO" });

        /// <summary>
        /// ゲーム用Yamlファイルパス
        /// </summary>
        private static readonly string commonGamePath = System.IO.Path.Combine(commonYamlPath, "Control.yaml");

        /// <summary>
        /// チャット用Yamlファイルパス
        /// </summary>
        private static readonly string commonChatPath = System.IO.Path.Combine(commonYamlPath, "Chat.yaml");
        /// <summary>
        /// マイク用Yamlファイルパス
        /// </summary>
        private static readonly string commonMicPath = System.IO.Path.Combine(commonYamlPath, "Mic.yaml");

        /// <summary>
        /// コピーするファイルのファイル名の配列
        /// </summary>
        private static readonly string[] copyFiles =
        {
            CfgFileName, 
            DownMixCfgFileName,
            HrtfDisabledHkiFileName,
            HeadsetModels.GH_H+StandardBaFileNameSuffix,
            HeadsetModels.GH_M+StandardBaFileNameSuffix,
            HeadsetModels.GH_L+StandardBaFileNameSuffix,
            HeadsetModels.GH_M2_ForHRTF+StandardBaFileNameSuffix,
            HeadsetModels.GTW_ForHRTF+StandardBaFileNameSuffix,
            HeadsetModels.GH_H2_ForHRTF+StandardBaFileNameSuffix,
            HeadsetModels.GH_IE_ForHRTF+StandardBaFileNameSuffix,
            HeadsetModels.GH_OB_ForHRTF +StandardBaFileNameSuffix,
        };

        /// <summary>
        /// ゲーム用Yamlファイルの内容
        /// </summary>
        public ApoFileParam gameParam;

        /// <summary>
        /// チャット用Yamlファイルの内容
        /// </summary>
        public ApoFileParam chatParam;

        /// <summary>
        /// マイク用Yamlファイルの内容
        /// </summary>
        public ApoFileParam micParam;

        /// <summary>
        /// Yamlファイルの出力先ファイル名
        /// </summary>
        private string? userGamePath = null;
        /// <summary>
        /// Yamlファイルの出力先ファイル名
        /// </summary>
        private string? userChatPath = null;
        /// <summary>
        /// Yamlファイルの出力先ファイル名
        /// </summary>
        private string? userMicPath = null;

        /// <summary>
        /// フォルダのアクセス権を設定する
        /// </summary>
        /// <param name="path">対象フォルダのパス</param>
        /// <param name="sidType">セキュリティIDの種類</param>
        /// <param name="fileSystemRights">付与するアクセス権を表す列挙値</param>
		private void SetDirectoryAccessRule(string path, System.Security.Principal.WellKnownSidType sidType, FileSystemRights fileSystemRights)
		{
			// All steps share one try block, so any failure is logged and swallowed: creating the
			// folder, reading its access control, or writing it back. The caller continues and
			// cannot tell whether the rule was added.
			try
			{
				/*
				 * フォルダにコントロールを付与
				 * IdentityReference : アカウント
				 * accessRights : 指定されたアクセス権
				 * inheritanceFlags : サブオブジェクトも対象にする
				 * propagationFlags : 伝播指定なし
				 * accessControlType : アクセスを許可
				 */
				var info = new DirectoryInfo(path);
				// The folder is created when it is missing so that its access control can be read
				// and changed. This also means the folder exists for the file copies or YAML
				// writes that follow this call.
				if (!info.Exists)
				{
					// DirectoryInfo.Create also builds any missing parent folders of the path.
					info.Create();
				}
				// フォルダのセキュリティ設定をファイルシステムセキュリティクラスをインスタンス化しておく
				var directorySecurity = info.GetAccessControl();
				// セキュリティ設定に格納するアクセス権情報
				var fileSystemAccessRule = new FileSystemAccessRule(
					  new System.Security.Principal.SecurityIdentifier(sidType, null)
					, fileSystemRights
					, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit
					, PropagationFlags.None
					, AccessControlType.Allow
				);
				// AddAccessRule merges the new allow entry into the rules already on the folder
				// instead of replacing them. With ContainerInherit and ObjectInherit, the entry
				// also applies to the subfolders and files inside, including files created after
				// this call.
				directorySecurity.AddAccessRule(fileSystemAccessRule);
				// フォルダごとにセキュリティ設定を定義する
				info.SetAccessControl(directorySecurity);
			}
			catch (Exception ex)
			{
				// Errors are only logged, so no exception from access control or folder creation
				// reaches the constructor or the Make*YamlFile methods that call this.
				Model.Logger.Current.Exception(ex);
			}
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApoFileCommunication()
        {
			// Folder preparation and copying share one try block, so one failing copy skips every
			// later file in copyFiles. The three parameter sets below are still created either
			// way.
			try
			{
				// Granting LocalService read and execute on the user virtualizer folder also
				// creates that folder, which File.Copy below needs as its destination. If creation
				// fails, it is only logged, so the first copy then throws and the catch below logs
				// that too.
				SetDirectoryAccessRule(virtualizeUserPath, System.Security.Principal.WellKnownSidType.LocalServiceSid, FileSystemRights.ReadAndExecute);
                // Copies every name in copyFiles: the two cfg files, the standard hki file and one
                // standard ba file per model. The ba names match what ConvertModelString and
                // StandardBaFileNameSuffix produce in SetVirtualizer's standard HRTF branch for
                // GH_H, GH_M, GH_L, GH_M2, GTW, GH_H2, GH_IE and GH_OB. So the files that branch
                // names exist under the RootPath it sets.
                foreach (var copyFile in copyFiles)
                {
                    // Sources come from the shared virtualizeStandardPath. The copies go to
                    // virtualizeUserPath, which is the folder of
                    // HrtfFileNames.PersonalizeHkiFilePath.
                    var copyFilePath = Path.Combine(virtualizeStandardPath, copyFile);
                    // A missing source file is skipped without logging, and any older copy of it
                    // in the user folder stays as it was.
                    if (true == File.Exists(copyFilePath))
                    {
                        // The destination keeps the same file name; only the folder changes.
                        var pasteFilePath = Path.Combine(virtualizeUserPath, copyFile);
                        // Overwrite is true, so each construction refreshes the user copies from
                        // the standard folder, and any change made to those copies is replaced.
                        File.Copy(copyFilePath, pasteFilePath, true);
                    }
                }
            }
			catch (Exception ex)
			{
				// Construction never fails because of folder or copy problems, so the object gives
				// no sign of whether the copies happened.
				Model.Logger.Current.Exception(ex);
			}
			// Each parameter set is created from its fixed file path under commonYamlPath, while
			// every write goes to a per-device file under userYamlPath that SetPath chooses later.
			// These three objects are the state that every setter below reads and changes.
			gameParam = new ApoFileParam( commonGamePath, YamlType.Game);
            // The chat set is built like the game set, with its own file path and YamlType;
            // SetDevice later adjusts its Amp1 gain and EQ enables.
            chatParam = new ApoFileParam( commonChatPath, YamlType.Chat);
            // Apart from the AlcCfgName that SetPath assigns, the mic set is changed in this class
            // only by AutoGainControl.
            micParam = new ApoFileParam( commonMicPath,YamlType.Mic);
        }

        /// <summary>
        /// デバイス設定
        /// </summary>
        /// <param name="gameGuid">ゲーム用デバイスGUID</param>
        /// <param name="micGuid">マイク用デバイスGUID</param>
        /// <param name="chatGuid">チャット用デバイスGUID</param>
        /// <param name="id">ヘッドセットデバイスID</param>
        /// <param name="gameSurround">ゲーム用のサラウンド有無</param>
        public void SetDevice(string gameGuid, string micGuid, string chatGuid, string id, bool gameSurround)
        {
            // The model id is looked up from the headset device id. It decides the chat gain and
            // EQ branch here, and a second lookup inside SetPath uses it for each stream's alc cfg
            // name.
            var modelId = AudioDeviceEnumerator.GetHeadsetModelId(id);
            // Any model other than GH_H2 takes the else branch and gets the -2 chat gain with chat
            // EQ slots 0 to 6 enabled.
            if (MODEL_ID.GH_H2 == modelId)
            {
                // チャット送信のゲインとEqは調整しない
                chatParam.parameters.Amp1.Gain = 0;
                // Array.Fill clears every chat EQ parameter enable, reserved slots included, while
                // the else branch turns on only slots 0 to 6.
                Array.Fill(chatParam.parameters.Equalizer.Params.Enables, false);
            }
            else
            {
                // マイク送信ゲイン -2[dB]
                chatParam.parameters.Amp1.Gain = -2;
                // チャット送信EqEnableを有効にする
                chatParam.parameters.Equalizer.Params.Enables[0] = true;
                // Only slots 0 to 6 are switched on here, and slots 7 and up keep their current
                // values. After a GH_H2 headset has cleared them, they stay false.
                chatParam.parameters.Equalizer.Params.Enables[1] = true;
                chatParam.parameters.Equalizer.Params.Enables[2] = true;
                chatParam.parameters.Equalizer.Params.Enables[3] = true;
                chatParam.parameters.Equalizer.Params.Enables[4] = true;
                chatParam.parameters.Equalizer.Params.Enables[5] = true;
                chatParam.parameters.Equalizer.Params.Enables[6] = true;
            }

            // Only the game stream uses the caller's surround flag, and mic and chat always pass
            // false. So for a null model id, or for HDX_2961 and any later id, the mic and chat
            // sets always get the downmix cfg name.
            SetPath(ref userGamePath, gameGuid, gameParam,id, gameSurround, new Action(MakeGameYamlFile));
            // Each SetPath call writes its stream's file at most once, and only when that stream's
            // device GUID leads to a new path.
            SetPath(ref userMicPath ,micGuid, micParam,id,false, new Action(MakeMicYamlFile));
            // The chat gain and enables above are set before this call. If the chat path changes,
            // the file written now includes them; if it does not, they stay in memory until
            // MakeChatYamlFile is called.
            SetPath(ref userChatPath ,chatGuid, chatParam, id, false, new Action(MakeChatYamlFile));
        }

        /// <summary>
        /// Points one stream at the per-device YAML file named after its device GUID, and writes
        /// the file when the target changes. targetPath is passed by ref to the same field that the
        /// matching Make*YamlFile method reads, so the field already holds the new path when
        /// makeFileAction runs. A null or empty guid clears the field, and later Make*YamlFile
        /// calls for that stream then do nothing.
        /// </summary>
        private static void SetPath(ref string? targetPath, string guid, ApoFileParam param, string id, bool surround, Action makeFileAction)
        {
            // IsNullOrEmpty treats both null and an empty string as "no device for this stream".
            if(string.IsNullOrEmpty(guid))
            {
                // Because the field is cleared, giving a GUID again later counts as a change, and
                // that stream's file is written again.
                targetPath = null;
                // Returns before AlcCfgName is touched, so a stream without a device keeps its
                // previous cfg name in memory.
                return;
            }
            // AlcCfgName is updated on every call with a GUID, even when the path stays the same
            // and no file is written; it reaches disk on the next Make*YamlFile call for that
            // stream. For the game stream, this replaces any AlcCfgName that SetVirtualizer chose
            // earlier.
            param.parameters.Virtualizer.AlcCfgName = GetCfgFileName(AudioDeviceEnumerator.GetHeadsetModelId(id), surround);

            // For example, guid "abc" gives userYamlPath combined with "abc.yaml". The guid is
            // used exactly as given, so its case and any braces become part of the file name and
            // of the comparison below.
            string path = Path.Combine(new string[] { userYamlPath, guid + yamlFileExtension });
            // This is a plain string comparison with the current field. Calling SetDevice again
            // with the same GUID leaves the file as it is, even if parameters have changed in
            // memory since it was last written.
            if (targetPath != path)
            {
                // Must be assigned before makeFileAction runs, because that action reads this same
                // field to decide where to write.
                targetPath = path;   // Yamlファイルの出力先を設定
                // The action passed in is MakeGameYamlFile, MakeMicYamlFile or MakeChatYamlFile,
                // matching the field passed as targetPath, so the write lands on the path just
                // set.
                makeFileAction();    // APO用Yamlファイルを生成
            }
        }

        /// <summary>
        /// Maps a headset model string to the model name used in virtualizer ba file names. GH_M2,
        /// GTW and GH_OB always map to their _ForHRTF names, and GH_H2 and GH_IE map to a
        /// personalized or standard HRTF name depending on personalized. Any other string, such as
        /// GH_H, GH_M or GH_L, is returned unchanged.
        /// </summary>
        public static string ConvertModelString(string model, bool personalized)
        {
            // Each comparison is an exact, case-sensitive string match against a HeadsetModels
            // constant. A null or unknown model matches no branch and is returned as given.
            if (HeadsetModels.GH_M2 == model)
            {
                model = HeadsetModels.GH_M2_ForHRTF;
            }
            else if (HeadsetModels.GTW == model)
            {
                model = HeadsetModels.GTW_ForHRTF;
            }
            else if (HeadsetModels.GH_H2 == model)
            {
                // GH_H2 gives GH_H2_ForPersonalizedHRTF when personalized is true and
                // GH_H2_ForHRTF when it is false. copyFiles provides the standard ba file for
                // GH_H2_ForHRTF.
                model = personalized ? HeadsetModels.GH_H2_ForPersonalizedHRTF : HeadsetModels.GH_H2_ForHRTF;
            }
            else if (HeadsetModels.GH_IE == model)
            {
                // GH_IE makes the same two-way choice as GH_H2.
                model = personalized ? HeadsetModels.GH_IE_ForPersonalizedHRTF : HeadsetModels.GH_IE_ForHRTF;
            }
            else if (HeadsetModels.GH_OB == model)
            {
                // GH_OB has a single HRTF name whatever personalized says, so both virtualizer
                // branches build its ba name from GH_OB_ForHRTF.
                model = HeadsetModels.GH_OB_ForHRTF;
            }
            // Returns the mapped name, or the input unchanged when no branch matched.
            return model;
        }

        /// <summary>
        /// Alcのファイル名を取得する
        /// </summary>
        /// <param name="model">ヘッドセット型番</param>
        /// <param name="surround">ゲーム時サラウンド有無</param>
        protected static string GetCfgFileName(string model, bool surround)
        {
            // GHシリーズはゲーム時サラウンドの有無にかかわらず、パラメータは変わらない
            if (model == HeadsetModels.GH_H
                || model == HeadsetModels.GH_M
                || model == HeadsetModels.GH_L
                || model == HeadsetModels.GH_M2
                || model == HeadsetModels.GTW
                || model == HeadsetModels.GH_H2
                || model == HeadsetModels.GH_IE
                || model == HeadsetModels.GTW_ForHRTF
                || model == HeadsetModels.GH_M2_ForHRTF
                || model == HeadsetModels.GH_H2_ForHRTF
                || model == HeadsetModels.GH_IE_ForHRTF
                || model == HeadsetModels.GH_H2_ForPersonalizedHRTF
                || model == HeadsetModels.GH_IE_ForPersonalizedHRTF
                )
            {
                // Every listed model, in its raw form or as converted by ConvertModelString, gets
                // alc.cfg whatever surround says. GH_OB and GH_OB_ForHRTF are not in the list, so
                // they follow the surround rule below.
                return CfgFileName;
            }
            // ゲーム時サラウンドOFFはパラメータが異なる
            else
            {
                // Reached for every model outside the list, including an empty or unknown string.
                if (surround == false)
                {
                    // With surround off, an unlisted model gets the downmix cfg; this is the only
                    // way this overload returns it.
                    return DownMixCfgFileName;
                }
                else
                {
                    // With surround on, every model gets alc.cfg, listed or not.
                    return CfgFileName;
                }
            }
        }

        /// <summary>
        /// Alcのファイル名を取得する
        /// </summary>
        /// <param name="model">ヘッドセット型番</param>
        /// <param name="surround">ゲーム時サラウンド有無</param>
        protected static string GetCfgFileName(MODEL_ID? model, bool surround)
        {
            // GHシリーズはゲーム時サラウンドの有無にかかわらず、パラメータは変わらない
            if (model.HasValue && model.Value < MODEL_ID.HDX_2961)
            {
                // This test depends on the numeric order of MODEL_ID: any id whose value is below
                // HDX_2961 gets alc.cfg whatever surround says. Adding a new id before HDX_2961 in
                // that enum therefore puts it in this group.
                return CfgFileName;
            }
            // ゲーム時サラウンドOFFはパラメータが異なる
            else
            {
                // Reached for a null id, and for HDX_2961 and every id after it.
                if (surround == false)
                {
                    // With surround off, these ids get the downmix cfg. This is always the case
                    // for the mic and chat streams, because SetDevice passes false for them.
                    return DownMixCfgFileName;
                }
                else
                {
                    // With surround on, every id ends up with alc.cfg, the same as the first
                    // branch.
                    return CfgFileName;
                }
            }
        }

        /// <summary>
        /// Virtualizer設定
        /// </summary>
        /// <param name="enabled">ゲーム用サラウンド有無</param>
        /// <param name="personalized">パーソナライズHRTF使用フラグ</param>
        /// <param name="model">ヘッドセットモデル</param>
        protected void SetVirtualizer(bool enabled, bool personalized, string model)
        {
            // サラウンドの有無に依らず、Yamlには設定する（Yamlパラメータ有効フラグは常に1）
            // (ゲーム時)サラウンド無効
            if (enabled == false)
            {
                // With surround off, RootPath points at the shared standard folder rather than the
                // user copy. copyFiles does not include downmix.hki, so that file is only expected
                // in the standard folder.
                gameParam.parameters.Virtualizer.RootPath = virtualizeStandardPath;
                gameParam.parameters.Virtualizer.CefNameHki = VirtualizeDisabledHkiFileName;
                // No ba file is named in this case, so CoefNameBa is written as an empty string.
                gameParam.parameters.Virtualizer.CoefNameBa = string.Empty;
            }
            // カスタムHRTF無効
            else if (personalized == false)
            {
                // model is converted only in the two enabled branches. In the disabled branch, the
                // raw model goes to GetCfgFileName below.
                model = ConvertModelString(model, personalized);
                // RootPath is the user folder that the constructor filled from copyFiles, so
                // standard_hrtf.hki and the standard ba files are read from the copies there.
                gameParam.parameters.Virtualizer.RootPath = virtualizeUserPath;
                gameParam.parameters.Virtualizer.CefNameHki = HrtfDisabledHkiFileName;
                // For example, model GH_M2 becomes HeadsetModels.GH_M2_ForHRTF, and the name is
                // that value followed by _standard.ba, which is one of the entries in copyFiles.
                gameParam.parameters.Virtualizer.CoefNameBa = model + StandardBaFileNameSuffix;
            }
            // カスタムHRTF有効
            else
            {
                // With personalized true, GH_H2 and GH_IE become their personalized names, and
                // every other model converts just as in the standard branch.
                model = ConvertModelString(model,personalized);
                gameParam.parameters.Virtualizer.RootPath = virtualizeUserPath;
                // The hki name comes from HrtfFileNames, and RootPath is the folder that holds
                // HrtfFileNames.PersonalizeHkiFilePath, so the personalized files are looked up in
                // the same user folder.
                gameParam.parameters.Virtualizer.CefNameHki = HrtfFileNames.PersonalizeHki;
                // The ba name is the converted model plus the extension from HrtfFileExtensions,
                // without the _standard suffix that the standard branch uses.
                gameParam.parameters.Virtualizer.CoefNameBa = model + HrtfFileExtensions.Ba;
            }

            // Uses the converted model in the enabled branches and the raw model when disabled.
            // With the string overload, enabled true always gives alc.cfg, and enabled false gives
            // alc.cfg only for listed models. A later SetDevice with a game GUID replaces this
            // value through SetPath.
            gameParam.parameters.Virtualizer.AlcCfgName = GetCfgFileName(model, enabled);
            // This method only changes gameParam in memory, so MakeGameYamlFile has to be called
            // before the APO sees the new virtualizer settings.
            gameParam.parameters.Virtualizer.Enable = true;
        }

        /// <summary>
        /// Eqパラメータ設定
        /// </summary>
        /// <param name="fc">調整帯域</param>
        /// <param name="step">調整ステップ値</param>
        public void SetEqParameter(EqFcNum fc, int step)
        {
            // table receives the 25-row table for the band; the switch returns early for bands
            // that have no table.
            decimal[,] table;
            switch (fc)
            {
                // Each case pairs a band with its table, and the band's enum value is also the
                // slot written below.
                case EqFcNum.fc31_5:    table = EqParamTable.Table31_5;  break;
                case EqFcNum.fc63:      table = EqParamTable.Table63;    break;
                case EqFcNum.fc125:     table = EqParamTable.Table125;   break;
                case EqFcNum.fc250:     table = EqParamTable.Table250;   break;
                case EqFcNum.fc500:     table = EqParamTable.Table500;   break;
                case EqFcNum.fc1000:    table = EqParamTable.Table1000;  break;
                case EqFcNum.fc2000:    table = EqParamTable.Table2000;  break;
                case EqFcNum.fc4000:    table = EqParamTable.Table4000;  break;
                case EqFcNum.fc8000:    table = EqParamTable.Table8000;  break;
                case EqFcNum.fc16000:   table = EqParamTable.Table16000; break;
                // fcReserved1, fcReserved2, fcNum, and any value cast from an out-of-range int
                // return here with nothing changed.
                default: return;
            }
            // For example, step +12 gives row 0, step 0 gives row 12 and step -12 gives row 24; a
            // step outside -12 to +12 gives -1.
            var addr = EqParamTable.StepToIndex(step);
            // An out-of-range step is ignored without notice, and the band keeps its previous
            // values.
            if (0 <= addr)
            {
                // Gain and Q go to the Params arrays at slot (int)fc. Each row's gain equals the
                // step that selects it (row 12 - step holds gain step), so GetEqParameter later
                // returns that same step.
                gameParam.parameters.Equalizer.Params.Gain[(int)fc] = table[addr, (int)EqTablePrmIndex.idxGain];
                gameParam.parameters.Equalizer.Params.Q[(int)fc] = table[addr, (int)EqTablePrmIndex.idxQ];
                // The five coefficients come from the same row as the gain and Q, so the slot
                // always holds one matching set. Enables and the file write are left to EqEnable
                // and MakeGameYamlFile.
                gameParam.parameters.Equalizer.Coeffs.B0[(int)fc] = table[addr, (int)EqTablePrmIndex.idxB0];
                gameParam.parameters.Equalizer.Coeffs.B1[(int)fc] = table[addr, (int)EqTablePrmIndex.idxB1];
                gameParam.parameters.Equalizer.Coeffs.B2[(int)fc] = table[addr, (int)EqTablePrmIndex.idxB2];
                gameParam.parameters.Equalizer.Coeffs.A1[(int)fc] = table[addr, (int)EqTablePrmIndex.idxA1];
                gameParam.parameters.Equalizer.Coeffs.A2[(int)fc] = table[addr, (int)EqTablePrmIndex.idxA2];
            }
        }

        /// <summary>
        /// Eqパラメータ取得
        /// </summary>
        /// <param name="fc">調整帯域</param>
        /// <returns>0番地用の調整ゲイン</returns>
        /// <remarks>
        /// 現在は、EqModeのパラメータは取得しない
        /// </remarks>
        public int GetEqParameter(EqFcNum fc)
        {
            // Returns the band slot's stored gain converted to int. After SetEqParameter with a
            // valid step, this is that step; for example, step -3 reads back -3. Reserved slots
            // return whatever gain they hold, because SetEqParameter never writes them.
            return (int)gameParam.parameters.Equalizer.Params.Gain[(int)fc];
        }

        /// <summary>
        /// MODE-EQ 有効設定
        /// </summary>
        public bool ModeEqEnable
        {
            // Reads the Mode EQ block of gameParam. It is true only when the block's Enable flag
            // is set and at least one slot enable is set.
            get { return GetEqEnable(gameParam.parameters.ModeEqualizer); }
            // Setting this rewrites every slot enable of the Mode EQ block, and also the Amp1,
            // Amp2 and ALC settings, because SetEqEnable checks both EQ properties afterwards.
            set { SetEqEnable(gameParam.parameters.ModeEqualizer, value); }
        }

        /// <summary>
        /// Allpass-EQ 有効設定
        /// </summary>
        public bool EqEnable
        {
            // Reads the Allpass-EQ block of gameParam by the same rule as ModeEqEnable.
            get { return GetEqEnable(gameParam.parameters.Equalizer); }
            // Changing this can switch Amp1, Amp2 and ALC on or off as well, depending on whether
            // Mode EQ is also on.
            set { SetEqEnable(gameParam.parameters.Equalizer, value); }
        }

        /// <summary>
        /// EQパラメータ有効状態取得
        /// </summary>
        /// <param name="eq">EQパラメータ</param>
        private bool GetEqEnable(ApoFileParam.ApoParameter.EqPar eq)
        {
            // The block's own Enable flag is checked first; when it is false, the slot enables do
            // not matter.
            if (eq.Enable)
            {
                // A single true entry in either the coefficient enables or the parameter enables
                // is enough.
                if (eq.Coeffs.Enables.Any(x => x) || eq.Params.Enables.Any(x => x))
                {
                    return true;
                }
            }
            // Also false when the block flag is true but every slot is disabled.
            return false;
        }

        /// <summary>
        /// EQパラメータ有効状態設定
        /// </summary>
        /// <param name="eq">EQパラメータ</param>
        /// <param name="value">有効状態</param>
        private void SetEqEnable(ApoFileParam.ApoParameter.EqPar eq, bool value)
        {
            // Eq → 調整帯域数を指定 (0〜9)
            int addr;
            // Eq調整帯域数分のEnable状態を更新
            for (addr = 0; addr < (int)EqFcNum.fcNum - 2; addr++)
            {
                // Slots 0 to 9, the ten tunable bands, get the requested value in both the
                // coefficient and the parameter enable arrays.
                eq.Coeffs.Enables[addr] = value;
                eq.Params.Enables[addr] = value;
            }
            // 予約分のEnableを無効
            int fcResvd2 = (int)EqFcNum.fcNum;
            for (; addr < fcResvd2; addr++)
            {
                // addr continues from 10, so slots 10 and 11 are always disabled, even when
                // enabling.
                eq.Coeffs.Enables[addr] = false;
                eq.Params.Enables[addr] = false;
            }
            // The block flag is written after the slots, so the EqEnable and ModeEqEnable checks
            // below see this block's new state.
            eq.Enable = value;

            // Mode-EqまたはAllpass-EQが有効な場合のみAmp1を制御する
            if (EqEnable || ModeEqEnable)
            {
                // Eq有効時
                // ゲイン調整
                // リミッタ設定
                gameParam.parameters.Amp1.Gain = -18;
                // Amp2 adds back the same 18 that Amp1 removes, so the two gain stages add up to 0
                // around the EQ and limiter.
                gameParam.parameters.Amp2.Gain = 18;
                // The ALC threshold is the same -18 as the Amp1 gain. These limiter values are
                // fixed and do not depend on which EQ is on or on any band setting.
                gameParam.parameters.Alc.Threshold = -18;
                gameParam.parameters.Alc.Ratio = 1000;
                // The attack and release times are written as decimal literals, like the DRC
                // times, so they reach the YAML with these exact digits.
                gameParam.parameters.Alc.AttackTime = 0.001M;
                gameParam.parameters.Alc.ReleaseTime = 1.000M;

                // The enable flags are set after the values, and both amps and the ALC are on
                // whenever either EQ block is on. Disabling one EQ while the other stays on leaves
                // all three enabled.
                gameParam.parameters.Amp1.Enable = true;
                gameParam.parameters.Amp2.Enable = true;
                gameParam.parameters.Alc.Enable = true;
            }
            else
            {
                // Allpass-EQ/Mode-Eq 無効化

                gameParam.parameters.Amp1.Enable = false;   // Allpass-EQ用入力ゲイン をOFF
                // When neither EQ is on, only the enable flags are cleared. The gain, threshold
                // and time values stay in the set and are written again with the same numbers when
                // an EQ is enabled.
                gameParam.parameters.Amp2.Enable = false;   // Allpass-EQ用出力ゲイン をOFF
                // The ALC is turned off together with both amps, so these three are never left
                // partly on after this method.
                gameParam.parameters.Alc.Enable = false;    // リミッター をOFF
            }
        }

        /// <summary>
        /// ダイナミックレンジコンプレッサー設定
        /// </summary>
        public DRC DynamicRangeCompression
        {
            // Derives the level from gameParam's DRC block: a disabled block reads as OFF, and
            // otherwise Uratio decides between LOW and HIGH.
            get 
            {
                // Enable is checked first, so the ratios left behind after OFF do not change the
                // result.
                if (gameParam.parameters.Drc.Enable == false)
                {
                    return DRC.OFF;
                }
                else
                {
                    // 3.75 lies halfway between the LOW ratio 2.5 and the HIGH ratio 5.0, so each
                    // preset reads back as itself. A ratio changed elsewhere maps to the nearer
                    // preset, and exactly 3.75 reads as HIGH.
                    if (gameParam.parameters.Drc.Uratio < 3.75M)
                    {
                        return DRC.LOW;
                    }
                    else
                    {
                        return DRC.HIGH;
                    }
                }
            }

            // Setting a level writes the three ratios first and then the shared thresholds and
            // times, while OFF only clears Enable.
            set
            {
                switch (value)
                {
                    case DRC.HIGH:
                        gameParam.parameters.Drc.Enable = true;
                        gameParam.parameters.Drc.Uratio = 5.0M;
                        gameParam.parameters.Drc.Lratio = 5.0M;
                        gameParam.parameters.Drc.Sratio = 2.2M;
                        break;
                    // LOW differs from HIGH only in the three ratios; every threshold and time
                    // written below is shared by both.
                    case DRC.LOW:
                        gameParam.parameters.Drc.Enable = true;
                        gameParam.parameters.Drc.Uratio = 2.5M;
                        gameParam.parameters.Drc.Lratio = 2.5M;
                        gameParam.parameters.Drc.Sratio = 1.9M;
                        break;
                    // OFF and any unknown value return before the shared values are written.
                    // Thresholds and times from an earlier level stay in the set while the block
                    // is disabled.
                    case DRC.OFF:
                    default:
                        gameParam.parameters.Drc.Enable = false;
                        return;
                }

                // 高出力時と低出力時のパラメータは変えない
                gameParam.parameters.Drc.Uthreshold = -15;
                // Uthreshold -15 is above Lthreshold -35, which is above Sthreshold -50, and the
                // three keep that order for both levels.
                gameParam.parameters.Drc.Lthreshold = -35;
                gameParam.parameters.Drc.Sthreshold = -50;

                // The attack times are rewritten on every HIGH or LOW assignment, so any value
                // changed elsewhere is reset here.
                gameParam.parameters.Drc.UattackTime = 0.015M;
                gameParam.parameters.Drc.LattackTime = 0.005M;
                gameParam.parameters.Drc.SattackTime = 0.030M;

                // The release times complete the shared set; changing one of these values changes
                // it for both levels.
                gameParam.parameters.Drc.UreleaseTime = 0.050M;
                gameParam.parameters.Drc.LreleaseTime = 0.100M;
                gameParam.parameters.Drc.SreleaseTime = 0.050M;

            }
        }

        /// <summary>
        /// オートゲインコントロール有無設定
        /// </summary>
        public bool AutoGainControl
        {
            // Reads only the mic DRC Enable flag; the values the setter writes are not checked.
            get { return micParam.parameters.Drc.Enable; }
            // The setter writes the same fixed thresholds, ratios and times whether value is true
            // or false, so turning AGC off also resets them.
            set
            {
                // Enable is the only value that differs between on and off. Only micParam changes,
                // and nothing is written to disk until MakeMicYamlFile.
                micParam.parameters.Drc.Enable = value;

                // These mic values are separate from the game DRC presets and are the only mic DRC
                // values this class writes.
                micParam.parameters.Drc.Uthreshold = -12;
                micParam.parameters.Drc.Lthreshold = -44;
                micParam.parameters.Drc.Sthreshold = -64;

                // The mic ratios are set independently of DynamicRangeCompression, which changes
                // only the game set.
                micParam.parameters.Drc.Uratio = 2.0M;
                micParam.parameters.Drc.Lratio = 2.0M;
                micParam.parameters.Drc.Sratio = 3.0M;

                // The three attack times are equal, and so are the three release times below, so
                // all three stages react alike.
                micParam.parameters.Drc.UattackTime = 0.010M;
                micParam.parameters.Drc.LattackTime = 0.010M;
                micParam.parameters.Drc.SattackTime = 0.010M;

                micParam.parameters.Drc.UreleaseTime = 0.200M;
                micParam.parameters.Drc.LreleaseTime = 0.200M;
                micParam.parameters.Drc.SreleaseTime = 0.200M;
            }
        }

        /// <summary>
        /// ゲーム用Yamlファイル作成
        /// </summary>
        public void MakeGameYamlFile()
        {
            // Writes nothing while no game device GUID is set. That covers the time before the
            // first SetDevice and the time after one with an empty game GUID.
            if (userGamePath != null)
            {
                // The access rule is applied on every write, which also creates userYamlPath if it
                // is missing so the file can be written. A failure there is only logged, and the
                // write below still runs.
                SetDirectoryAccessRule(userYamlPath, System.Security.Principal.WellKnownSidType.LocalServiceSid, FileSystemRights.ReadAndExecute);
                // Writes every current game setting, including any EQ, DRC and virtualizer changes
                // made since the last write.
                gameParam.MakeYamlFile(userGamePath);
            }
        }

        /// <summary>
        /// チャット用Yamlファイル作成
        /// </summary>
        public void MakeChatYamlFile()
        {
            // Skipped while the chat stream has no device; SetPath clears userChatPath for a null
            // or empty chat GUID.
            if (userChatPath != null)
            {
                // Applies the same LocalService read rule to the shared output folder before each
                // chat write, and creates the folder if needed.
                SetDirectoryAccessRule(userYamlPath, System.Security.Principal.WellKnownSidType.LocalServiceSid, FileSystemRights.ReadAndExecute);
                // The written file includes the model-dependent chat gain and EQ enables that
                // SetDevice set.
                chatParam.MakeYamlFile(userChatPath);
            }
        }

        /// <summary>
        /// マイク用Yamlファイル作成
        /// </summary>
        public void MakeMicYamlFile()
        {
            // Skipped while the mic stream has no device, just as for game and chat.
            if (userMicPath != null)
            {
                // Applies the same folder rule and folder creation before each mic write.
                SetDirectoryAccessRule(userYamlPath, System.Security.Principal.WellKnownSidType.LocalServiceSid, FileSystemRights.ReadAndExecute);
                // Writes the mic set, including the AutoGainControl DRC values and the cfg name
                // chosen by SetPath.
                micParam.MakeYamlFile(userMicPath);
            }
        }

        /// <summary>
        /// Eqテーブル
        /// </summary>
        public static class EqParamTable
        {
            /// <summary>
            /// 各Eqパラメータテーブル共通のステップ数
            /// </summary>
            private const int stepMax = 12;
            /// <summary>
            /// Steps run from stepMin -12 to stepMax +12, both included, and each table below has
            /// one row per step in descending gain order.
            /// </summary>
            private const int stepMin = -12;
            /// <summary>
            /// 12 - (-12) + 1 = 25, which matches the row count of every table here.
            /// </summary>
            private const int eqStepTables = stepMax - stepMin + 1;
            /// <summary>
            /// Seven columns per row, the same as the number of EqTablePrmIndex members.
            /// </summary>
            private const int eqParamTables = 7;

            /// <summary>
            /// Converts an EQ step to a table row. Rows are ordered from +12 down to -12, so the
            /// row is stepMax - step: step 12 gives 0, step 1 gives 11, step 0 gives 12, and step
            /// -12 gives 24.
            /// </summary>
            public static int StepToIndex(int step)
            {
                // -1 marks an out-of-range step; SetEqParameter checks for it and writes nothing.
                int index = -1;
                // Both bounds are inclusive, so -12 and +12 are valid, while -13 or 13 return -1.
                if (stepMin <= step && step <= stepMax)
                {
                    // Subtracting from stepMax turns the highest step into row 0 and the lowest
                    // into row 24.
                    index = stepMax - step;
                }
                // The result is either -1 or a row from 0 to 24, so any non-negative result fits
                // the 25-row tables.
                return index;
            }

            /// <summary>
            /// 31.5 Hz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table31_5 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.00096228M,               // B0
                    -1.99933741M,               // B1
                    +0.99839213M,               // B2
                    -1.99933741M,               // A1
                    +0.99935441M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.00089934M,               // B0
                    -1.99927712M,               // B1
                    +0.99839477M,               // B2
                    -1.99927712M,               // A1
                    +0.99929412M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.00083530M,               // B0
                    -1.99921040M,               // B1
                    +0.99839210M,               // B2
                    -1.99921040M,               // A1
                    +0.99922739M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.00078320M,               // B0
                    -1.99912158M,               // B1
                    +0.99835538M,               // B2
                    -1.99912158M,               // A1
                    +0.99913858M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.00072805M,               // B0
                    -1.99901990M,               // B1
                    +0.99830884M,               // B2
                    -1.99901990M,               // A1
                    +0.99903689M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.00066899M,               // B0
                    -1.99890288M,               // B1
                    +0.99825089M,               // B2
                    -1.99890288M,               // A1
                    +0.99891988M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.00060490M,               // B0
                    -1.99876746M,               // B1
                    +0.99817956M,               // B2
                    -1.99876746M,               // A1
                    +0.99878445M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.00054904M,               // B0
                    -1.99857211M,               // B1
                    +0.99804006M,               // B2
                    -1.99857211M,               // A1
                    +0.99858910M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.00048336M,               // B0
                    -1.99833020M,               // B1
                    +0.99786383M,               // B2
                    -1.99833020M,               // A1
                    +0.99834719M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.00039718M,               // B0
                    -1.99805745M,               // B1
                    +0.99767726M,               // B2
                    -1.99805745M,               // A1
                    +0.99807444M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00030462M,               // B0
                    -1.99763007M,               // B1
                    +0.99734243M,               // B2
                    -1.99763007M,               // A1
                    +0.99764705M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00017566M,               // B0
                    -1.99710371M,               // B1
                    +0.99694502M,               // B2
                    -1.99710371M,               // A1
                    +0.99712069M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.99586819M,               // B1
                    +0.99588515M,               // B2
                    -1.99586819M,               // A1
                    +0.99588515M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99982437M,               // B0
                    -1.99675295M,               // B1
                    +0.99694556M,               // B2
                    -1.99675295M,               // A1
                    +0.99676993M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99969547M,               // B0
                    -1.99702174M,               // B1
                    +0.99734324M,               // B2
                    -1.99702174M,               // A1
                    +0.99703872M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.99960297M,               // B0
                    -1.99726417M,               // B1
                    +0.99767818M,               // B2
                    -1.99726417M,               // A1
                    +0.99728115M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.99951687M,               // B0
                    -1.99736475M,               // B1
                    +0.99786486M,               // B2
                    -1.99736475M,               // A1
                    +0.99738173M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.99945126M,               // B0
                    -1.99747542M,               // B1
                    +0.99804113M,               // B2
                    -1.99747542M,               // A1
                    +0.99749240M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.99939547M,               // B0
                    -1.99755914M,               // B1
                    +0.99818066M,               // B2
                    -1.99755914M,               // A1
                    +0.99757613M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.99933146M,               // B0
                    -1.99756654M,               // B1
                    +0.99825206M,               // B2
                    -1.99756654M,               // A1
                    +0.99758352M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.99927247M,               // B0
                    -1.99756556M,               // B1
                    +0.99831007M,               // B2
                    -1.99756556M,               // A1
                    +0.99758254M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.99921742M,               // B0
                    -1.99755710M,               // B1
                    +0.99835667M,               // B2
                    -1.99755710M,               // A1
                    +0.99757408M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.99916540M,               // B0
                    -1.99754186M,               // B1
                    +0.99839344M,               // B2
                    -1.99754186M,               // A1
                    +0.99755884M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.99910147M,               // B0
                    -1.99748070M,               // B1
                    +0.99839622M,               // B2
                    -1.99748070M,               // A1
                    +0.99749768M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.99903865M,               // B0
                    -1.99741534M,               // B1
                    +0.99839368M,               // B2
                    -1.99741534M,               // A1
                    +0.99743232M,               // A2
                },
            };
            /// <summary>
            /// 63 Hz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table63 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.00192392M,               // B0
                    -1.99864128M,               // B1
                    +0.99678533M,               // B2
                    -1.99864128M,               // A1
                    +0.99870924M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.00179804M,               // B0
                    -1.99852078M,               // B1
                    +0.99679071M,               // B2
                    -1.99852078M,               // A1
                    +0.99858874M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.00166993M,               // B0
                    -1.99838744M,               // B1
                    +0.99678546M,               // B2
                    -1.99838744M,               // A1
                    +0.99845539M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.00156571M,               // B0
                    -1.99820996M,               // B1
                    +0.99671220M,               // B2
                    -1.99820996M,               // A1
                    +0.99827791M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.00145540M,               // B0
                    -1.99800679M,               // B1
                    +0.99661933M,               // B2
                    -1.99800679M,               // A1
                    +0.99807473M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.00133724M,               // B0
                    -1.99777300M,               // B1
                    +0.99650370M,               // B2
                    -1.99777300M,               // A1
                    +0.99784094M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.00120905M,               // B0
                    -1.99750247M,               // B1
                    +0.99636135M,               // B2
                    -1.99750247M,               // A1
                    +0.99757040M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.00109729M,               // B0
                    -1.99711229M,               // B1
                    +0.99608291M,               // B2
                    -1.99711229M,               // A1
                    +0.99718021M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.00096591M,               // B0
                    -1.99662924M,               // B1
                    +0.99573122M,               // B2
                    -1.99662924M,               // A1
                    +0.99669713M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.00079360M,               // B0
                    -1.99608474M,               // B1
                    +0.99535902M,               // B2
                    -1.99608474M,               // A1
                    +0.99615262M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00060852M,               // B0
                    -1.99523183M,               // B1
                    +0.99469116M,               // B2
                    -1.99523183M,               // A1
                    +0.99529968M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00035082M,               // B0
                    -1.99418189M,               // B1
                    +0.99389889M,               // B2
                    -1.99418189M,               // A1
                    +0.99424971M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.99171955M,               // B1
                    +0.99178728M,               // B2
                    -1.99171955M,               // A1
                    +0.99178728M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99964930M,               // B0
                    -1.99348254M,               // B1
                    +0.99390102M,               // B2
                    -1.99348254M,               // A1
                    +0.99355033M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99939185M,               // B0
                    -1.99401844M,               // B1
                    +0.99469439M,               // B2
                    -1.99401844M,               // A1
                    +0.99408624M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.99920703M,               // B0
                    -1.99450191M,               // B1
                    +0.99536270M,               // B2
                    -1.99450191M,               // A1
                    +0.99456974M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.99903502M,               // B0
                    -1.99470253M,               // B1
                    +0.99573534M,               // B2
                    -1.99470253M,               // A1
                    +0.99477036M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.99890391M,               // B0
                    -1.99492328M,               // B1
                    +0.99608721M,               // B2
                    -1.99492328M,               // A1
                    +0.99499111M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.99879241M,               // B0
                    -1.99509032M,               // B1
                    +0.99636575M,               // B2
                    -1.99509032M,               // A1
                    +0.99515816M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.99866455M,               // B0
                    -1.99510508M,               // B1
                    +0.99650837M,               // B2
                    -1.99510508M,               // A1
                    +0.99517292M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.99854672M,               // B0
                    -1.99510312M,               // B1
                    +0.99662424M,               // B2
                    -1.99510312M,               // A1
                    +0.99517096M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.99843674M,               // B0
                    -1.99508624M,               // B1
                    +0.99671734M,               // B2
                    -1.99508624M,               // A1
                    +0.99515408M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.99833285M,               // B0
                    -1.99505583M,               // B1
                    +0.99679082M,               // B2
                    -1.99505583M,               // A1
                    +0.99512367M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.99820519M,               // B0
                    -1.99493382M,               // B1
                    +0.99679647M,               // B2
                    -1.99493382M,               // A1
                    +0.99500166M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.99807978M,               // B0
                    -1.99480345M,               // B1
                    +0.99679150M,               // B2
                    -1.99480345M,               // A1
                    +0.99487128M,               // A2
                },
            };
            /// <summary>
            /// 125 Hz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table125 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.00381475M,               // B0
                    -1.99717331M,               // B1
                    +0.99362594M,               // B2
                    -1.99717331M,               // A1
                    +0.99744069M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.00356494M,               // B0
                    -1.99693457M,               // B1
                    +0.99363699M,               // B2
                    -1.99693457M,               // A1
                    +0.99720192M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.00331073M,               // B0
                    -1.99667042M,               // B1
                    +0.99362700M,               // B2
                    -1.99667042M,               // A1
                    +0.99693774M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.00310383M,               // B0
                    -1.99631890M,               // B1
                    +0.99348234M,               // B2
                    -1.99631890M,               // A1
                    +0.99658617M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.00288486M,               // B0
                    -1.99591654M,               // B1
                    +0.99329889M,               // B2
                    -1.99591654M,               // A1
                    +0.99618376M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.00265035M,               // B0
                    -1.99545369M,               // B1
                    +0.99307049M,               // B2
                    -1.99545369M,               // A1
                    +0.99572084M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.00239596M,               // B0
                    -1.99491820M,               // B1
                    +0.99278932M,               // B2
                    -1.99491820M,               // A1
                    +0.99518528M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.00217408M,               // B0
                    -1.99414613M,               // B1
                    +0.99223903M,               // B2
                    -1.99414613M,               // A1
                    +0.99441311M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.00191332M,               // B0
                    -1.99319069M,               // B1
                    +0.99154422M,               // B2
                    -1.99319069M,               // A1
                    +0.99345754M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.00157157M,               // B0
                    -1.99211428M,               // B1
                    +0.99080941M,               // B2
                    -1.99211428M,               // A1
                    +0.99238098M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00120455M,               // B0
                    -1.99042931M,               // B1
                    +0.98949124M,               // B2
                    -1.99042931M,               // A1
                    +0.99069579M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00069409M,               // B0
                    -1.98835705M,               // B1
                    +0.98792917M,               // B2
                    -1.98835705M,               // A1
                    +0.98862326M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.98350548M,               // B1
                    +0.98377104M,               // B2
                    -1.98350548M,               // A1
                    +0.98377104M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99930640M,               // B0
                    -1.98697792M,               // B1
                    +0.98793754M,               // B2
                    -1.98697792M,               // A1
                    +0.98724394M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99879690M,               // B0
                    -1.98803463M,               // B1
                    +0.98950388M,               // B2
                    -1.98803463M,               // A1
                    +0.98830078M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.99843090M,               // B0
                    -1.98898845M,               // B1
                    +0.99082383M,               // B2
                    -1.98898845M,               // A1
                    +0.98925473M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.99809033M,               // B0
                    -1.98938436M,               // B1
                    +0.99156037M,               // B2
                    -1.98938436M,               // A1
                    +0.98965070M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.99783063M,               // B0
                    -1.98982010M,               // B1
                    +0.99225586M,               // B2
                    -1.98982010M,               // A1
                    +0.99008650M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.99760977M,               // B0
                    -1.99014989M,               // B1
                    +0.99280656M,               // B2
                    -1.99014989M,               // A1
                    +0.99041633M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.99735666M,               // B0
                    -1.99017902M,               // B1
                    +0.99308881M,               // B2
                    -1.99017902M,               // A1
                    +0.99044547M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.99712344M,               // B0
                    -1.99017516M,               // B1
                    +0.99331817M,               // B2
                    -1.99017516M,               // A1
                    +0.99044161M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.99690577M,               // B0
                    -1.99014184M,               // B1
                    +0.99350250M,               // B2
                    -1.99014184M,               // A1
                    +0.99040828M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.99670019M,               // B0
                    -1.99008180M,               // B1
                    +0.99364803M,               // B2
                    -1.99008180M,               // A1
                    +0.99034823M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.99644773M,               // B0
                    -1.98984092M,               // B1
                    +0.99365959M,               // B2
                    -1.98984092M,               // A1
                    +0.99010732M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.99619975M,               // B0
                    -1.98958355M,               // B1
                    +0.99365017M,               // B2
                    -1.98958355M,               // A1
                    +0.98984992M,               // A2
                },
            };
            /// <summary>
            /// 250 Hz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table250 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.00761872M,               // B0
                    -1.99382051M,               // B1
                    +0.98726988M,               // B2
                    -1.99382051M,               // A1
                    +0.99488860M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.00711896M,               // B0
                    -1.99334458M,               // B1
                    +0.98729345M,               // B2
                    -1.99334458M,               // A1
                    +0.99441241M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.00661046M,               // B0
                    -1.99281810M,               // B1
                    +0.98727519M,               // B2
                    -1.99281810M,               // A1
                    +0.99388565M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.00619625M,               // B0
                    -1.99211770M,               // B1
                    +0.98698862M,               // B2
                    -1.99211770M,               // A1
                    +0.99318487M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.00575797M,               // B0
                    -1.99131632M,               // B1
                    +0.98662510M,               // B2
                    -1.99131632M,               // A1
                    +0.99238307M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.00528867M,               // B0
                    -1.99039483M,               // B1
                    +0.98617242M,               // B2
                    -1.99039483M,               // A1
                    +0.99146108M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.00477977M,               // B0
                    -1.98932928M,               // B1
                    +0.98561519M,               // B2
                    -1.98932928M,               // A1
                    +0.99039496M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.00433547M,               // B0
                    -1.98779397M,               // B1
                    +0.98452335M,               // B2
                    -1.98779397M,               // A1
                    +0.98885883M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.00381366M,               // B0
                    -1.98589564M,               // B1
                    +0.98314582M,               // B2
                    -1.98589564M,               // A1
                    +0.98695948M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.00313079M,               // B0
                    -1.98375911M,               // B1
                    +0.98169102M,               // B2
                    -1.98375911M,               // A1
                    +0.98482180M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00239762M,               // B0
                    -1.98041929M,               // B1
                    +0.97908258M,               // B2
                    -1.98041929M,               // A1
                    +0.98148020M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00138014M,               // B0
                    -1.97631949M,               // B1
                    +0.97599806M,               // B2
                    -1.97631949M,               // A1
                    +0.97737820M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.96675398M,               // B1
                    +0.96780757M,               // B2
                    -1.96675398M,               // A1
                    +0.96780757M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99862176M,               // B0
                    -1.97359565M,               // B1
                    +0.97603115M,               // B2
                    -1.97359565M,               // A1
                    +0.97465291M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99760811M,               // B0
                    -1.97568235M,               // B1
                    +0.97913261M,               // B2
                    -1.97568235M,               // A1
                    +0.97674072M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.99687898M,               // B0
                    -1.97756776M,               // B1
                    +0.98174816M,               // B2
                    -1.97756776M,               // A1
                    +0.97862714M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.99620083M,               // B0
                    -1.97835089M,               // B1
                    +0.98320985M,               // B2
                    -1.97835089M,               // A1
                    +0.97941069M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.99568324M,               // B0
                    -1.97921314M,               // B1
                    +0.98459016M,               // B2
                    -1.97921314M,               // A1
                    +0.98027340M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.99524297M,               // B0
                    -1.97986598M,               // B1
                    +0.98568362M,               // B2
                    -1.97986598M,               // A1
                    +0.98092659M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.99473915M,               // B0
                    -1.97992367M,               // B1
                    +0.98624516M,               // B2
                    -1.97992367M,               // A1
                    +0.98098431M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.99427499M,               // B0
                    -1.97991602M,               // B1
                    +0.98670167M,               // B2
                    -1.97991602M,               // A1
                    +0.98097666M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.99384190M,               // B0
                    -1.97985005M,               // B1
                    +0.98706875M,               // B2
                    -1.97985005M,               // A1
                    +0.98091065M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.99343295M,               // B0
                    -1.97973117M,               // B1
                    +0.98735876M,               // B2
                    -1.97973117M,               // A1
                    +0.98079171M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.99293136M,               // B0
                    -1.97925434M,               // B1
                    +0.98738327M,               // B2
                    -1.97925434M,               // A1
                    +0.98031463M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.99243888M,               // B0
                    -1.97874500M,               // B1
                    +0.98736613M,               // B2
                    -1.97874500M,               // A1
                    +0.97980501M,               // A2
                },
            };
            /// <summary>
            /// 500 Hz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table500 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.01519051M,               // B0
                    -1.98554836M,               // B1
                    +0.97461818M,               // B2
                    -1.98554836M,               // A1
                    +0.98980869M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.01419070M,               // B0
                    -1.98460359M,               // B1
                    +0.97467119M,               // B2
                    -1.98460359M,               // A1
                    +0.98886189M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.01317361M,               // B0
                    -1.98355900M,               // B1
                    +0.97464146M,               // B2
                    -1.98355900M,               // A1
                    +0.98781506M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.01234386M,               // B0
                    -1.98217018M,               // B1
                    +0.97407941M,               // B2
                    -1.98217018M,               // A1
                    +0.98642326M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.01146615M,               // B0
                    -1.98058232M,               // B1
                    +0.97336584M,               // B2
                    -1.98058232M,               // A1
                    +0.98483199M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.01052678M,               // B0
                    -1.97875803M,               // B1
                    +0.97247702M,               // B2
                    -1.97875803M,               // A1
                    +0.98300380M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.00950880M,               // B0
                    -1.97665063M,               // B1
                    +0.97138308M,               // B2
                    -1.97665063M,               // A1
                    +0.98089188M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.00861835M,               // B0
                    -1.97361809M,               // B1
                    +0.96923448M,               // B2
                    -1.97361809M,               // A1
                    +0.97785282M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.00757390M,               // B0
                    -1.96987490M,               // B1
                    +0.96652771M,               // B2
                    -1.96987490M,               // A1
                    +0.97410161M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.00621114M,               // B0
                    -1.96567046M,               // B1
                    +0.96367700M,               // B2
                    -1.96567046M,               // A1
                    +0.96988814M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00474875M,               // B0
                    -1.95911591M,               // B1
                    +0.95857077M,               // B2
                    -1.95911591M,               // A1
                    +0.96331953M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00272798M,               // B0
                    -1.95109943M,               // B1
                    +0.95255787M,               // B2
                    -1.95109943M,               // A1
                    +0.95528585M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.93252137M,               // B1
                    +0.93666793M,               // B2
                    -1.93252137M,               // A1
                    +0.93666793M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99727945M,               // B0
                    -1.94579136M,               // B1
                    +0.95268694M,               // B2
                    -1.94579136M,               // A1
                    +0.94996638M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99527369M,               // B0
                    -1.94985652M,               // B1
                    +0.95876658M,               // B2
                    -1.94985652M,               // A1
                    +0.95404027M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.99382720M,               // B0
                    -1.95353677M,               // B1
                    +0.96390122M,               // B2
                    -1.95353677M,               // A1
                    +0.95772842M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.99248304M,               // B0
                    -1.95506742M,               // B1
                    +0.96677932M,               // B2
                    -1.95506742M,               // A1
                    +0.95926235M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.99145530M,               // B0
                    -1.95675410M,               // B1
                    +0.96949736M,               // B2
                    -1.95675410M,               // A1
                    +0.96095265M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.99058077M,               // B0
                    -1.95803210M,               // B1
                    +0.97165263M,               // B2
                    -1.95803210M,               // A1
                    +0.96223339M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.98958288M,               // B0
                    -1.95814508M,               // B1
                    +0.97276373M,               // B2
                    -1.95814508M,               // A1
                    +0.96234661M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.98866383M,               // B0
                    -1.95813010M,               // B1
                    +0.97366777M,               // B2
                    -1.95813010M,               // A1
                    +0.96233160M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.98780666M,               // B0
                    -1.95800090M,               // B1
                    +0.97439546M,               // B2
                    -1.95800090M,               // A1
                    +0.96220212M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.98699768M,               // B0
                    -1.95776813M,               // B1
                    +0.97497118M,               // B2
                    -1.95776813M,               // A1
                    +0.96196886M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.98600786M,               // B0
                    -1.95683474M,               // B1
                    +0.97502560M,               // B2
                    -1.95683474M,               // A1
                    +0.96103346M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.98503679M,               // B0
                    -1.95583818M,               // B1
                    +0.97499798M,               // B2
                    -1.95583818M,               // A1
                    +0.96003477M,               // A2
                },
            };
            /// <summary>
            /// 1 kHz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table1000 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.03016293M,               // B0
                    -1.96282655M,               // B1
                    +0.94960078M,               // B2
                    -1.96282655M,               // A1
                    +0.97976370M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.02816445M,               // B0
                    -1.96097290M,               // B1
                    +0.94972961M,               // B2
                    -1.96097290M,               // A1
                    +0.97789406M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.02613228M,               // B0
                    -1.95892545M,               // B1
                    +0.94969666M,               // B2
                    -1.95892545M,               // A1
                    +0.97582894M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.02446946M,               // B0
                    -1.95620655M,               // B1
                    +0.94861712M,               // B2
                    -1.95620655M,               // A1
                    +0.97308658M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.02271170M,               // B0
                    -1.95310257M,               // B1
                    +0.94724412M,               // B2
                    -1.95310257M,               // A1
                    +0.96995582M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.02083220M,               // B0
                    -1.94954246M,               // B1
                    +0.94553278M,               // B2
                    -1.94954246M,               // A1
                    +0.96636499M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.01879805M,               // B0
                    -1.94543783M,               // B1
                    +0.94342689M,               // B2
                    -1.94543783M,               // A1
                    +0.96222493M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.01701221M,               // B0
                    -1.93954625M,               // B1
                    +0.93927031M,               // B2
                    -1.93954625M,               // A1
                    +0.95628252M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.01492295M,               // B0
                    -1.93229833M,               // B1
                    +0.93404910M,               // B2
                    -1.93229833M,               // A1
                    +0.94897205M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.01221259M,               // B0
                    -1.92418907M,               // B1
                    +0.92858023M,               // B2
                    -1.92418907M,               // A1
                    +0.94079282M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.00930721M,               // B0
                    -1.91161374M,               // B1
                    +0.91880177M,               // B2
                    -1.91161374M,               // A1
                    +0.92810898M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.00532571M,               // B0
                    -1.89634297M,               // B1
                    +0.90738072M,               // B2
                    -1.89634297M,               // A1
                    +0.91270644M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.86140844M,               // B1
                    +0.87747046M,               // B2
                    -1.86140844M,               // A1
                    +0.87747046M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.99470250M,               // B0
                    -1.88629709M,               // B1
                    +0.90787137M,               // B2
                    -1.88629709M,               // A1
                    +0.90257387M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.99077862M,               // B0
                    -1.89398602M,               // B1
                    +0.91955053M,               // B2
                    -1.89398602M,               // A1
                    +0.91032915M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.98793476M,               // B0
                    -1.90097326M,               // B1
                    +0.92944193M,               // B2
                    -1.90097326M,               // A1
                    +0.91737669M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.98529647M,               // B0
                    -1.90388672M,               // B1
                    +0.93501881M,               // B2
                    -1.90388672M,               // A1
                    +0.92031529M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.98327237M,               // B0
                    -1.90710223M,               // B1
                    +0.94028618M,               // B2
                    -1.90710223M,               // A1
                    +0.92355854M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.98154880M,               // B0
                    -1.90954216M,               // B1
                    +0.94447073M,               // B2
                    -1.90954216M,               // A1
                    +0.92601952M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.97959292M,               // B0
                    -1.90975800M,               // B1
                    +0.94664430M,               // B2
                    -1.90975800M,               // A1
                    +0.92623722M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.97779267M,               // B0
                    -1.90972938M,               // B1
                    +0.94841569M,               // B2
                    -1.90972938M,               // A1
                    +0.92620836M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.97611500M,               // B0
                    -1.90948255M,               // B1
                    +0.94984440M,               // B2
                    -1.90948255M,               // A1
                    +0.92595940M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.97453323M,               // B0
                    -1.90903794M,               // B1
                    +0.95097772M,               // B2
                    -1.90903794M,               // A1
                    +0.92551095M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.97260706M,               // B0
                    -1.90725609M,               // B1
                    +0.95110666M,               // B2
                    -1.90725609M,               // A1
                    +0.92371372M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.97072024M,               // B0
                    -1.90535545M,               // B1
                    +0.95107645M,               // B2
                    -1.90535545M,               // A1
                    +0.92179669M,               // A2
                },
            };
            /// <summary>
            /// 2 kHz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table2000 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.05922081M,               // B0
                    -1.89347424M,               // B1
                    +0.90104798M,               // B2
                    -1.89347424M,               // A1
                    +0.96026878M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.05524680M,               // B0
                    -1.88996664M,               // B1
                    +0.90139064M,               // B2
                    -1.88996664M,               // A1
                    +0.95663744M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.05120912M,               // B0
                    -1.88609970M,               // B1
                    +0.90142497M,               // B2
                    -1.88609970M,               // A1
                    +0.95263409M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.04788686M,               // B0
                    -1.88097661M,               // B1
                    +0.89944342M,               // B2
                    -1.88097661M,               // A1
                    +0.94733028M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.04437952M,               // B0
                    -1.87514458M,               // B1
                    +0.89691300M,               // B2
                    -1.87514458M,               // A1
                    +0.94129252M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.04063625M,               // B0
                    -1.86847725M,               // B1
                    +0.89375374M,               // B2
                    -1.86847725M,               // A1
                    +0.93438999M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.03659509M,               // B0
                    -1.86081883M,               // B1
                    +0.88986631M,               // B2
                    -1.86081883M,               // A1
                    +0.92646141M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.03302382M,               // B0
                    -1.84987964M,               // B1
                    +0.88211251M,               // B2
                    -1.84987964M,               // A1
                    +0.91513633M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.02886666M,               // B0
                    -1.83650757M,               // B1
                    +0.87242588M,               // B2
                    -1.83650757M,               // A1
                    +0.90129254M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.02353152M,               // B0
                    -1.82165704M,               // B1
                    +0.86238662M,               // B2
                    -1.82165704M,               // A1
                    +0.88591815M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.01782538M,               // B0
                    -1.79885583M,               // B1
                    +0.84448721M,               // B2
                    -1.79885583M,               // A1
                    +0.86231259M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.01012590M,               // B0
                    -1.77153379M,               // B1
                    +0.82390084M,               // B2
                    -1.77153379M,               // A1
                    +0.83402674M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.71049705M,               // B1
                    +0.77083685M,               // B2
                    -1.71049705M,               // A1
                    +0.77083685M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.98997561M,               // B0
                    -1.75377524M,               // B1
                    +0.82566613M,               // B2
                    -1.75377524M,               // A1
                    +0.81564173M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.98248680M,               // B0
                    -1.76735210M,               // B1
                    +0.84721074M,               // B2
                    -1.76735210M,               // A1
                    +0.82969753M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.97700948M,               // B0
                    -1.77977620M,               // B1
                    +0.86555043M,               // B2
                    -1.77977620M,               // A1
                    +0.84255990M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.97194324M,               // B0
                    -1.78498112M,               // B1
                    +0.87600519M,               // B2
                    -1.78498112M,               // A1
                    +0.84794844M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.96803189M,               // B0
                    -1.79074248M,               // B1
                    +0.88588115M,               // B2
                    -1.79074248M,               // A1
                    +0.85391303M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.96469683M,               // B0
                    -1.79512602M,               // B1
                    +0.89375438M,               // B2
                    -1.79512602M,               // A1
                    +0.85845121M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.96095057M,               // B0
                    -1.79551428M,               // B1
                    +0.89790260M,               // B2
                    -1.79551428M,               // A1
                    +0.85885317M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.95750633M,               // B0
                    -1.79546280M,               // B1
                    +0.90129354M,               // B2
                    -1.79546280M,               // A1
                    +0.85879987M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.95430150M,               // B0
                    -1.79501880M,               // B1
                    +0.90403871M,               // B2
                    -1.79501880M,               // A1
                    +0.85834021M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.95128551M,               // B0
                    -1.79421931M,               // B1
                    +0.90622701M,               // B2
                    -1.79421931M,               // A1
                    +0.85751251M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.94764561M,               // B0
                    -1.79101859M,               // B1
                    +0.90655327M,               // B2
                    -1.79101859M,               // A1
                    +0.85419888M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.94409022M,               // B0
                    -1.78761051M,               // B1
                    +0.90658036M,               // B2
                    -1.78761051M,               // A1
                    +0.85067058M,               // A2
                },
            };
            /// <summary>
            /// 4 kHz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table4000 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.11232645M,               // B0
                    -1.66678733M,               // B1
                    +0.81231378M,               // B2
                    -1.66678733M,               // A1
                    +0.92464023M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.10461501M,               // B0
                    -1.66094053M,               // B1
                    +0.81327391M,               // B2
                    -1.66094053M,               // A1
                    +0.91788892M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.09679231M,               // B0
                    -1.65451719M,               // B1
                    +0.81367958M,               // B2
                    -1.65451719M,               // A1
                    +0.91047189M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.09029446M,               // B0
                    -1.64604329M,               // B1
                    +0.81039261M,               // B2
                    -1.64604329M,               // A1
                    +0.90068708M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.08345196M,               // B0
                    -1.63644638M,               // B1
                    +0.80615355M,               // B2
                    -1.63644638M,               // A1
                    +0.88960551M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.07617460M,               // B0
                    -1.62553912M,               // B1
                    +0.80083630M,               // B2
                    -1.62553912M,               // A1
                    +0.87701090M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.06835424M,               // B0
                    -1.61309422M,               // B1
                    +0.79428653M,               // B2
                    -1.61309422M,               // A1
                    +0.86264076M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.06137053M,               // B0
                    -1.59547149M,               // B1
                    +0.78092126M,               // B2
                    -1.59547149M,               // A1
                    +0.84229179M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.05331417M,               // B0
                    -1.57417095M,               // B1
                    +0.76438188M,               // B2
                    -1.57417095M,               // A1
                    +0.81769605M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.04316503M,               // B0
                    -1.55082117M,               // B1
                    +0.74756901M,               // B2
                    -1.55082117M,               // A1
                    +0.79073404M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.03236003M,               // B0
                    -1.51558221M,               // B1
                    +0.71768356M,               // B2
                    -1.51558221M,               // A1
                    +0.75004359M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.01815759M,               // B0
                    -1.47430401M,               // B1
                    +0.68422204M,               // B2
                    -1.47430401M,               // A1
                    +0.70237963M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -1.38564065M,               // B1
                    +0.60000000M,               // B2
                    -1.38564065M,               // A1
                    +0.60000000M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.98216623M,               // B0
                    -1.44801161M,               // B1
                    +0.68985355M,               // B2
                    -1.44801161M,               // A1
                    +0.67201978M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.96865431M,               // B0
                    -1.46807524M,               // B1
                    +0.72653296M,               // B2
                    -1.46807524M,               // A1
                    +0.69518727M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.95862109M,               // B0
                    -1.48664988M,               // B1
                    +0.75801433M,               // B2
                    -1.48664988M,               // A1
                    +0.71663541M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.94938436M,               // B0
                    -1.49449329M,               // B1
                    +0.77630784M,               // B2
                    -1.49449329M,               // A1
                    +0.72569220M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.94217804M,               // B0
                    -1.50321820M,               // B1
                    +0.79358882M,               // B2
                    -1.50321820M,               // A1
                    +0.73576686M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.93601913M,               // B0
                    -1.50988704M,               // B1
                    +0.80744825M,               // B2
                    -1.50988704M,               // A1
                    +0.74346738M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.92921725M,               // B0
                    -1.51047899M,               // B1
                    +0.81493366M,               // B2
                    -1.51047899M,               // A1
                    +0.74415090M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.92297585M,               // B0
                    -1.51040049M,               // B1
                    +0.82108440M,               // B2
                    -1.51040049M,               // A1
                    +0.74406026M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.91718342M,               // B0
                    -1.50972361M,               // B1
                    +0.82609525M,               // B2
                    -1.50972361M,               // A1
                    +0.74327866M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.91174964M,               // B0
                    -1.50850546M,               // B1
                    +0.83012242M,               // B2
                    -1.50850546M,               // A1
                    +0.74187206M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.90529278M,               // B0
                    -1.50363747M,               // B1
                    +0.83095822M,               // B2
                    -1.50363747M,               // A1
                    +0.73625100M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.89901665M,               // B0
                    -1.49846957M,               // B1
                    +0.83126696M,               // B2
                    -1.49846957M,               // A1
                    +0.73028362M,               // A2
                },
            };
            /// <summary>
            /// 8 kHz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table8000 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.18933264M,               // B0
                    -0.93648840M,               // B1
                    +0.68364416M,               // B2
                    -0.93648840M,               // A1
                    +0.87297680M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.17591154M,               // B0
                    -0.93096456M,               // B1
                    +0.68601758M,               // B2
                    -0.93096456M,               // A1
                    +0.86192912M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.16232973M,               // B0
                    -0.92492651M,               // B1
                    +0.68752329M,               // B2
                    -0.92492651M,               // A1
                    +0.84985302M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.15090890M,               // B0
                    -0.91700928M,               // B1
                    +0.68310967M,               // B2
                    -0.91700928M,               // A1
                    +0.83401857M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.13892930M,               // B0
                    -0.90810864M,               // B1
                    +0.67728798M,               // B2
                    -0.90810864M,               // A1
                    +0.81621728M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.12625465M,               // B0
                    -0.89807661M,               // B1
                    +0.66989858M,               // B2
                    -0.89807661M,               // A1
                    +0.79615323M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.11272551M,               // B0
                    -0.88673789M,               // B1
                    +0.66075026M,               // B2
                    -0.88673789M,               // A1
                    +0.77347577M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.10049573M,               // B0
                    -0.87087448M,               // B1
                    +0.64125323M,               // B2
                    -0.87087448M,               // A1
                    +0.74174896M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.08656646M,               // B0
                    -0.85199613M,               // B1
                    +0.61742581M,               // B2
                    -0.85199613M,               // A1
                    +0.70399226M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.06944479M,               // B0
                    -0.83166431M,               // B1
                    +0.59388383M,               // B2
                    -0.83166431M,               // A1
                    +0.66332863M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.05135109M,               // B0
                    -0.80167613M,               // B1
                    +0.55200117M,               // B2
                    -0.80167613M,               // A1
                    +0.60335226M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.02836038M,               // B0
                    -0.76757301M,               // B1
                    +0.50678563M,               // B2
                    -0.76757301M,               // A1
                    +0.53514602M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    -0.69783052M,               // B1
                    +0.39566104M,               // B2
                    -0.69783052M,               // A1
                    +0.39566104M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.97242175M,               // B0
                    -0.74640469M,               // B1
                    +0.52038762M,               // B2
                    -0.74640469M,               // A1
                    +0.49280937M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.95115705M,               // B0
                    -0.76251990M,               // B1
                    +0.57388275M,               // B2
                    -0.76251990M,               // A1
                    +0.52503980M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.93506463M,               // B0
                    -0.77765988M,               // B1
                    +0.62025514M,               // B2
                    -0.77765988M,               // A1
                    +0.55531977M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.92033027M,               // B0
                    -0.78411783M,               // B1
                    +0.64790539M,               // B2
                    -0.78411783M,               // A1
                    +0.56823566M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.90868140M,               // B0
                    -0.79134744M,               // B1
                    +0.67401348M,               // B2
                    -0.79134744M,               // A1
                    +0.58269488M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.89869423M,               // B0
                    -0.79690622M,               // B1
                    +0.69511822M,               // B2
                    -0.79690622M,               // A1
                    +0.59381245M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.88789866M,               // B0
                    -0.79740102M,               // B1
                    +0.70690339M,               // B2
                    -0.79740102M,               // A1
                    +0.59480205M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.87801763M,               // B0
                    -0.79733539M,               // B1
                    +0.71665316M,               // B2
                    -0.79733539M,               // A1
                    +0.59467078M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.86887850M,               // B0
                    -0.79676965M,               // B1
                    +0.72466080M,               // B2
                    -0.79676965M,               // A1
                    +0.59353930M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.86034107M,               // B0
                    -0.79575226M,               // B1
                    +0.73116345M,               // B2
                    -0.79575226M,               // A1
                    +0.59150452M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.85040410M,               // B0
                    -0.79169608M,               // B1
                    +0.73298806M,               // B2
                    -0.79169608M,               // A1
                    +0.58339216M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.84080767M,               // B0
                    -0.78740663M,               // B1
                    +0.73400559M,               // B2
                    -0.78740663M,               // A1
                    +0.57481325M,               // A2
                },
            };
            /// <summary>
            /// 16 kHz 調整テーブル
            /// </summary>
            public static readonly decimal[,] Table16000 = new decimal[,]
            {
                {
                    +12,                        // Gain
                    3.20M,                      // Q
                    +1.18933264M,               // B0
                    +0.93648840M,               // B1
                    +0.68364416M,               // B2
                    +0.93648840M,               // A1
                    +0.87297680M,               // A2
                },
                {
                    +11,                        // Gain
                    3.10M,                      // Q
                    +1.17591154M,               // B0
                    +0.93096456M,               // B1
                    +0.68601758M,               // B2
                    +0.93096456M,               // A1
                    +0.86192912M,               // A2
                },
                {
                    +10,                        // Gain
                    3.00M,                      // Q
                    +1.16232973M,               // B0
                    +0.92492651M,               // B1
                    +0.68752329M,               // B2
                    +0.92492651M,               // A1
                    +0.84985302M,               // A2
                },
                {
                    +9,                         // Gain
                    2.85M,                      // Q
                    +1.15090890M,               // B0
                    +0.91700928M,               // B1
                    +0.68310967M,               // B2
                    +0.91700928M,               // A1
                    +0.83401857M,               // A2
                },
                {
                    +8,                         // Gain
                    2.70M,                      // Q
                    +1.13892930M,               // B0
                    +0.90810864M,               // B1
                    +0.67728798M,               // B2
                    +0.90810864M,               // A1
                    +0.81621728M,               // A2
                },
                {
                    +7,                         // Gain
                    2.55M,                      // Q
                    +1.12625465M,               // B0
                    +0.89807661M,               // B1
                    +0.66989858M,               // B2
                    +0.89807661M,               // A1
                    +0.79615323M,               // A2
                },
                {
                    +6,                         // Gain
                    2.40M,                      // Q
                    +1.11272551M,               // B0
                    +0.88673789M,               // B1
                    +0.66075026M,               // B2
                    +0.88673789M,               // A1
                    +0.77347577M,               // A2
                },
                {
                    +5,                         // Gain
                    2.19M,                      // Q
                    +1.10049573M,               // B0
                    +0.87087448M,               // B1
                    +0.64125323M,               // B2
                    +0.87087448M,               // A1
                    +0.74174896M,               // A2
                },
                {
                    +4,                         // Gain
                    1.98M,                      // Q
                    +1.08656646M,               // B0
                    +0.85199613M,               // B1
                    +0.61742581M,               // B2
                    +0.85199613M,               // A1
                    +0.70399226M,               // A2
                },
                {
                    +3,                         // Gain
                    1.80M,                      // Q
                    +1.06944479M,               // B0
                    +0.83166431M,               // B1
                    +0.59388383M,               // B2
                    +0.83166431M,               // A1
                    +0.66332863M,               // A2
                },
                {
                    +2,                         // Gain
                    1.56M,                      // Q
                    +1.05135109M,               // B0
                    +0.80167613M,               // B1
                    +0.55200117M,               // B2
                    +0.80167613M,               // A1
                    +0.60335226M,               // A2
                },
                {
                    +1,                         // Gain
                    1.35M,                      // Q
                    +1.02836038M,               // B0
                    +0.76757301M,               // B1
                    +0.50678563M,               // B2
                    +0.76757301M,               // A1
                    +0.53514602M,               // A2
                },
                {
                     0,                         // Gain
                     1.00M,                     // Q
                    +1.00000000M,               // B0
                    +0.69783052M,               // B1
                    +0.39566104M,               // B2
                    +0.69783052M,               // A1
                    +0.39566104M,               // A2
                },
                {
                    -1,                         // Gain
                     1.35M,                     // Q
                    +0.97242175M,               // B0
                    +0.74640469M,               // B1
                    +0.52038762M,               // B2
                    +0.74640469M,               // A1
                    +0.49280937M,               // A2
                },
                {
                    -2,                         // Gain
                    1.56M,                      // Q
                    +0.95115705M,               // B0
                    +0.76251990M,               // B1
                    +0.57388275M,               // B2
                    +0.76251990M,               // A1
                    +0.52503980M,               // A2
                },
                {
                    -3,                         // Gain
                    1.80M,                      // Q
                    +0.93506463M,               // B0
                    +0.77765988M,               // B1
                    +0.62025514M,               // B2
                    +0.77765988M,               // A1
                    +0.55531977M,               // A2
                },
                {
                    -4,                         // Gain
                    1.98M,                      // Q
                    +0.92033027M,               // B0
                    +0.78411783M,               // B1
                    +0.64790539M,               // B2
                    +0.78411783M,               // A1
                    +0.56823566M,               // A2
                },
                {
                    -5,                         // Gain
                    2.19M,                      // Q
                    +0.90868140M,               // B0
                    +0.79134744M,               // B1
                    +0.67401348M,               // B2
                    +0.79134744M,               // A1
                    +0.58269488M,               // A2
                },
                {
                    -6,                         // Gain
                    2.40M,                      // Q
                    +0.89869423M,               // B0
                    +0.79690622M,               // B1
                    +0.69511822M,               // B2
                    +0.79690622M,               // A1
                    +0.59381245M,               // A2
                },
                {
                    -7,                         // Gain
                    2.55M,                      // Q
                    +0.88789866M,               // B0
                    +0.79740102M,               // B1
                    +0.70690339M,               // B2
                    +0.79740102M,               // A1
                    +0.59480205M,               // A2
                },
                {
                    -8,                         // Gain
                    2.70M,                      // Q
                    +0.87801763M,               // B0
                    +0.79733539M,               // B1
                    +0.71665316M,               // B2
                    +0.79733539M,               // A1
                    +0.59467078M,               // A2
                },
                {
                    -9,                         // Gain
                    2.85M,                      // Q
                    +0.86887850M,               // B0
                    +0.79676965M,               // B1
                    +0.72466080M,               // B2
                    +0.79676965M,               // A1
                    +0.59353930M,               // A2
                },
                {
                    -10,                        // Gain
                    3.00M,                      // Q
                    +0.86034107M,               // B0
                    +0.79575226M,               // B1
                    +0.73116345M,               // B2
                    +0.79575226M,               // A1
                    +0.59150452M,               // A2
                },
                {
                    -11,                        // Gain
                    3.10M,                      // Q
                    +0.85040410M,               // B0
                    +0.79169608M,               // B1
                    +0.73298806M,               // B2
                    +0.79169608M,               // A1
                    +0.58339216M,               // A2
                },
                {
                    -12,                        // Gain
                    3.20M,                      // Q
                    +0.84080767M,               // B0
                    +0.78740663M,               // B1
                    +0.73400559M,               // B2
                    +0.78740663M,               // A1
                    +0.57481325M,               // A2
                }
            };
        };

    }
}
