using System;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace FwUpdate_Monitor
{
    /// <summary>
    /// モニタFW更新の入口
    /// </summary>
    public class DllMain
    {
        /// <summary>
        /// 更新ファイル名の検索文字列 (大文字小文字区別なし)
        /// </summary>
        public const string HUB_FILE_SEARCH_STRING = "Hub";
        public const string MT9052_FILE_SEARCH_STRING = "MT9052";
        /// <summary>
        /// Either this string or MT9052_FILE_SEARCH_STRING marks a file as MT9052.
        /// </summary>
        public const string MT9052_FILE_SEARCH_STRING_OLD = "9052_";
        /// <summary>
        /// M9 and M3 both mark a scaler file. They are tested after Hub and MT9052, so a name that
        /// also holds one of those is not taken as a scaler.
        /// </summary>
        public const string M9SCALER_FILE_SEARCH_STRING = "M9";
        public const string M3SCALER_FILE_SEARCH_STRING = "M3";

        /// <summary>
        /// 更新ツールフォルダ名 (アプリケーションがProgramData側へコピーする)
        /// </summary>
        private const string GLHUB_FOLDER_NAME = "GLHubUpdateToolCli";
        private const string HUBFW_FOLDER_NAME = "HubFW";
        private const string VERINFO_FILE_NAME = "VerInfo.txt";

        /// <summary>
        /// 更新時間(秒) [0]HUB [1]スケーラー [2]MT9052
        /// </summary>
        private static readonly int[] UPDATE_SEC = new int[] { 60, 300, 120 };

        // The package sits under AppData and the tool set under ProgramData, both in the same sub folder.
        internal static string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        /// <summary>
        /// The update file's folder is taken relative to AppDataPath and re-rooted here. For
        /// example, AppDataPath\Sub\Pkg\fw.zip gives ProgramDataPath\Sub\Pkg\GLHubUpdateToolCli.
        /// </summary>
        internal static string ProgramDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public enum MonitorModel
        {
            _27Q10S,
            _27U25M,
            _4K_HDR,
        }

        public enum cbStatus
        {
            Progressing,
            Completion,
            UserCancellation,
            Error,
        }

        public struct cbParam
        {
            public cbStatus status;
            public int progress;
            public int errCode;
        }

        public delegate void cbFunc(cbParam param);
        public delegate void cbMessage(string message);

        public struct DllMainArgs
        {
            public string UpDateFileName;
            public string Version;
            public cbFunc CallBackFunc;
            public bool ShowCmdWind;
            public int TargetNum;
            public MonitorModel Model;
        }

        /// <summary>
        /// 更新開始
        /// </summary>
        /// <returns>0:更新スレッド開始 それ以外:ErrorCodes</returns>
        public int FwUpdate(DllMainArgs args)
        {
            // Only the file's existence is checked here. A file that is not a valid ZIP fails
            // later as ERR_UNZIP_FAIL.
            if (string.IsNullOrEmpty(args.UpDateFileName) || File.Exists(args.UpDateFileName) == false)
            {
                return (int)ErrorCodes.ERR_ARG_UD_FILE;
            }
            // Version must be exactly 32 hex digits, upper or lower case. It is written unchanged
            // to VerInfo.txt.
            if (args.Version == null || args.Version.Length != 32 ||
                Array.TrueForAll(args.Version.ToCharArray(), Uri.IsHexDigit) == false)
            {
                return (int)ErrorCodes.ERR_ARG_FILE_VER;
            }
            if (args.CallBackFunc == null)
            {
                return (int)ErrorCodes.ERR_ARG_CALLBACK;
            }
            // 0 means every kind found in the package; 1 to 3 pick one kind, matching TargetCheck.
            if (args.TargetNum < 0 || 3 < args.TargetNum)
            {
                return (int)ErrorCodes.ERR_ARG_UD_TGT;
            }

            // GetFullPath first resolves a relative file name against the current directory, so
            // the sub folder is always derived from an absolute path.
            string subPath = Path.GetRelativePath(AppDataPath, Path.GetDirectoryName(Path.GetFullPath(args.UpDateFileName)));
            string glHubPath = Path.Combine(ProgramDataPath, subPath, GLHUB_FOLDER_NAME);
            if (Directory.Exists(glHubPath) == false)
            {
                return (int)ErrorCodes.ERR_NO_GLHUB_FOLDER;
            }
            string hubFwPath = Path.Combine(glHubPath, HUBFW_FOLDER_NAME);
            if (Directory.Exists(hubFwPath) == false)
            {
                // A missing HubFW folder is reported as a missing update file, not as a missing
                // tool folder.
                return (int)ErrorCodes.ERR_NO_UD_FILE;
            }

            //前回のBINファイルを削除
            try
            {
                // Only top-level files are removed; sub folders stay. This must run before
                // extraction so that TargetCheck sees only files from this package.
                foreach (string oldFile in Directory.GetFiles(hubFwPath))
                {
                    File.Delete(oldFile);
                }
            }
            catch (Exception)
            {
                // One failed delete aborts the update. Files deleted before it are already gone.
                return (int)ErrorCodes.ERR_DEL_BIN_DATE;
            }

            //ZIP解凍
            try
            {
                // Overwrite is on, so files of the same name are replaced. Folders inside the ZIP
                // become sub folders, which TargetCheck does not count.
                ZipFile.ExtractToDirectory(args.UpDateFileName, hubFwPath, true);
                // VerInfo.txt is written only after extraction succeeds. If extraction fails
                // partway, HubFW keeps a partial set and VerInfo.txt is not updated.
                File.WriteAllText(Path.Combine(glHubPath, VERINFO_FILE_NAME), args.Version);
            }
            catch (Exception)
            {
                return (int)ErrorCodes.ERR_UNZIP_FAIL;
            }

            //更新対象チェック
            bool[] udTgt = new bool[3];
            // udTgt is filled in place. On error it may be partly set, but it is not used then.
            int err = TargetCheck(hubFwPath, args.TargetNum, udTgt);
            if (err != (int)ErrorCodes.NO_ERROR)
            {
                return err;
            }

            cbFunc callBack = args.CallBackFunc;
            // TargetCheck has passed, so at least one flag is set and totalSec is never 0 in the
            // divisions below. For example, HUB plus MT9052 gives 60 + 120 = 180.
            int totalSec = 0;
            for (int i = 0; i < udTgt.Length; i++)
            {
                totalSec += udTgt[i] ? UPDATE_SEC[i] : 0;
            }
            // Shared by the progress lambda and the thread lambda. It adds up every count reported
            // so far.
            int elapsedSec = 0;

            // NoticeProc is set before the thread starts, so no report can arrive without a
            // handler.
            MainUpdate mainUpdate = new MainUpdate();
            mainUpdate.NoticeProc = (int processedTimeCount) =>
            {
                elapsedSec += processedTimeCount;
                // The value is capped at 99 so that 100 only comes with Completion. For example,
                // 90 of 180 gives 50, and 200 of 180 still gives 99.
                callBack(new cbParam { status = cbStatus.Progressing, progress = Math.Min(99, elapsedSec * 100 / totalSec) });
            };

            bool showCmd = args.ShowCmdWind;
            int tgtNum = args.TargetNum;
            // The final callback runs on this thread, not on the caller's thread.
            Thread thread = new Thread(() =>
            {
                int toolErr = 0;
                int ret = mainUpdate.UpDate(hubFwPath, udTgt, UPDATE_SEC, ref toolErr, showCmd, tgtNum);
                cbParam param = new cbParam { status = cbStatus.Completion, progress = 100, errCode = ret };
                // Cancellation and errors report the progress reached, capped at 99. Only success
                // reports 100. If no progress was ever reported, they report 0.
                if (ret == (int)ErrorCodes.CANCELLED)
                {
                    param.status = cbStatus.UserCancellation;
                    param.progress = Math.Min(99, elapsedSec * 100 / totalSec);
                }
                else if (ret != (int)ErrorCodes.NO_ERROR)
                {
                    param.status = cbStatus.Error;
                    param.progress = Math.Min(99, elapsedSec * 100 / totalSec);
                }
                callBack(param);
            });
            thread.Name = "FwUpdate_Monitor.MainProcessThread";
            // A background thread does not keep the process alive. If the host exits first, the
            // update stops without a final callback.
            thread.IsBackground = true;
            thread.Start();
            // NO_ERROR only means the thread started. The outcome arrives through the callback.
            return (int)ErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// HubFW内の更新ファイルを対象と照合する
        /// </summary>
        /// <param name="hubFwPath">[in] HubFWフォルダパス</param>
        /// <param name="tgtNum">[in] 0:全部 1:HUB 2:スケーラー 3:MT9052</param>
        /// <param name="udTgt">[out] 更新対象 [0]HUB [1]スケーラー [2]MT9052</param>
        /// <returns>0:一致 107:複数ファイル該当 108:不一致</returns>
        private static int TargetCheck(string hubFwPath, int tgtNum, bool[] udTgt)
        {
            // Only top-level files count. Sub folders extracted from the ZIP are ignored.
            string[] files = Directory.GetFiles(hubFwPath);
            // An empty package counts as a target mismatch.
            if (files.Length == 0)
            {
                return (int)ErrorCodes.ERR_TARGET_CHECK;
            }
            // With a fixed target, the batch rewrite takes every file in HubFW, so only one may be there.
            if (tgtNum != 0 && 1 < files.Length)
            {
                return (int)ErrorCodes.ERR_MULTIPLE_DATA;
            }
            foreach (string file in files)
            {
                int index = TargetIndex(Path.GetFileName(file));
                // tgtNum 1 to 3 is checked against index 0 to 2; for example, tgtNum 2 needs a
                // scaler file. A name matching no kind always fails.
                if (index < 0 || (tgtNum != 0 && index != tgtNum - 1))
                {
                    return (int)ErrorCodes.ERR_TARGET_CHECK;
                }
                // With tgtNum 0 there can be up to three files, one per kind. A second file of the
                // same kind, such as "Hub_a" and "hub_b", is rejected.
                if (udTgt[index])
                {
                    return (int)ErrorCodes.ERR_MULTIPLE_DATA;
                }
                udTgt[index] = true;
            }
            return (int)ErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// ファイル名から対象番号を得る (MainUpdateのバッチ書き換えと同じ照合順)
        /// </summary>
        /// <returns>0:HUB 1:スケーラー 2:MT9052 -1:該当なし</returns>
        private static int TargetIndex(string fileName)
        {
            // Each test is a case-insensitive substring search anywhere in the name, and the first
            // match wins. A name holding both "Hub" and "M3" is HUB.
            if (0 <= fileName.IndexOf(HUB_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }
            if (0 <= fileName.IndexOf(MT9052_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) ||
                0 <= fileName.IndexOf(MT9052_FILE_SEARCH_STRING_OLD, StringComparison.OrdinalIgnoreCase))
            {
                // MT9052 is tested second but returns index 2. The index follows UPDATE_SEC and
                // udTgt, not the order of the tests.
                return 2;
            }
            if (0 <= fileName.IndexOf(M9SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) ||
                0 <= fileName.IndexOf(M3SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase))
            {
                return 1;
            }
            return -1;
        }
    }
}
