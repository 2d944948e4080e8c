/*
 * Updates device firmware by rewriting the path lines in per-device batch files, then running a
 * main batch file and watching it until it finishes. UpDate stores the firmware folder and its
 * parent folder in fields, calls rewritePath and then mainUpDate, and checks for cancellation
 * before each step. rewritePath points each batch file at the matching firmware file name found in
 * the folder. mainUpDate starts Update.bat through cmd.exe and polls the process. It reports a
 * one-second tick through NoticeProc and asks CancelCheck about cancellation. A background task
 * logs the progress of each stage whenever a stage's log file appears in the firmware folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FwUpdate_Monitor
{
    /// <summary>
    /// エラーコード
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// UpDate returns these values cast to int; within this class only NO_ERROR, CANCELLED,
        /// ERR_BAT_REWRITE, ERR_MAIN_UPDATE, ERR_TOOL_RETURN_ERR_CORD and ERR_UNEXPECTED are
        /// produced.
        /// </summary>
        NO_ERROR = 0, // 0 正常
        CANCELLED = 1, // Cancel実行

        ERR_ARG_UD_FILE = 100, // 引数エラー：アップデータへの指定が不正
        ERR_ARG_FILE_VER = 101, // 引数エラー：VerInfo.txtへの指定が不正
        ERR_ARG_CALLBACK = 102, // 引数エラー：コールバックへの指定が不正
        ERR_ARG_UD_TGT = 103, // 引数エラー：対象への指定が不正
        ERR_MONITOR_INVALID = 104, // インスタンス化せずに利用
        ERR_NO_GLHUB_FOLDER = 105, // 指定されたフォルダが無い
        ERR_NO_UD_FILE = 106, // 更新アプリフォルダが無い
        ERR_MULTIPLE_DATA = 107, // 複数ファイル該当
        ERR_TARGET_CHECK = 108, // 指定されたタグーチェックの結果、一致しない
        ERR_DEL_BIN_DATE = 109, // BINファイルの削除に失敗
        ERR_BAT_REWRITE = 110, // コマンドファイルの書き換え失敗
        ERR_MAIN_UPDATE = 111, // 更新途中エラー
        ERR_UNZIP_FAIL = 112, // ZIP解凍エラー
        ERR_DECRYPT_FAIL = 113, // 解凍後のエラー
        ERR_TOOL_RETURN_ERR_CORD = 114, // ツール内エラー
        ERR_MONITOR_INVALID_AFTER_UPDATE = 115, // update後に再度インスタンス化を試みた時
        ERR_NO_INIFILE_FOLDER = 116, // InitialDataにパスが存在しない
        ERR_INIFILE_COPY = 117, // 処理の途中で初期化ファイルが見つかった(このモニタが作成しているはず)
        ERR_NO_INIFILE = 118, // 初期化ファイルが無い

        ERR_UNEXPECTED = 999, // 失敗

    }

    /// <summary>
    /// アップデートツールの基底クラス
    /// </summary>
    public class NoticeBase
    {
        //通知先を示すクラス
        public delegate void NoticeProcess(int processedTimeCount);
        //アプリケーションよりキャンセル状態の通知確認を取るクラス
        public delegate bool CancelConfirm();

        //プロパティ
        public NoticeProcess NoticeProc;
        /// <summary>
        /// Both delegates are public fields that the caller sets; leaving either null is allowed,
        /// because the helpers below check for null before calling.
        /// </summary>
        public CancelConfirm CancelCheck;


        /// <summary>
        /// 経過秒を通知するメソッド
        /// </summary>
        /// <param name="Counts">経過秒</param>
        protected void SetTimeCount(int Counts)
        {
            // mainUpDate always passes 1, so the receiver gets an increment of about one second
            // per call, not a running total.
            NoticeProc?.Invoke(Counts);
        }

        /// <summary>
        /// キャンセルされたか確認
        /// </summary>
        /// <returns>true:なっている false:なっていない</returns>
        protected bool IsCancelled()
        {
            // With no callback set, the update is treated as never cancelled.
            return CancelCheck != null && CancelCheck();
        }
        /// <summary>
        /// COMポート名 
        /// </summary>
        public string ComPortName = String.Empty;



    }


    /// <summary>
    /// アップデートツールの派生（更新本体）
    /// </summary>
    public class MainUpdate : NoticeBase
    {

        /// <summary>
        /// HUBアイテム更新コマンドファイル名(MainUpdateで使います)
        /// </summary>
        private const string HUB_BAT_FL_NAME = "UpdateHub.bat";

        /// <summary>
        /// Like the Hub batch file, these are looked up in the parent of the firmware folder, not
        /// in the firmware folder itself.
        /// </summary>
        private const string MT9052_BAT_FL_NAME = "UpdateMT9052.bat";

        private const string SCALER_BAT_FL_NAME = "UpdateScaler.bat";

        /// <summary>
        /// 更新コマンドファイル名(MainUpdateで使います)
        /// </summary>
        private const string MAIN_BAT_FL_NAME = "Update.bat";

        /// <summary>
        /// HUBコマンド内FWファイルフォルダパス文字列
        /// </summary>
        private const string HUB_BAT_PATH_STRING = "set HubFwPath1=HubFW\\";

        /// <summary>
        /// Each path string is matched with Contains anywhere in a line, and the whole matching
        /// line is replaced by this text plus a file name, so the prefix must stay identical to
        /// what the batch file contains.
        /// </summary>
        private const string MT9052_BAT_PATH_STRING = "set MT9052FwPath1=HubFW/";

        private const string SCALER_BAT_PATH_STRING = "set ScalerFwPath1=HubFW/";

        /// <summary>
        /// Parent of the firmware folder: it holds the batch files and is the working directory for
        /// cmd.exe; UpDate sets it before any helper reads it.
        /// </summary>
        private string GLHubPath = String.Empty;
        /// <summary>
        /// The firmware folder itself: rewritePath scans it for firmware files, and searchCplLog
        /// watches it for stage log files.
        /// </summary>
        private string HubFwFldPath = String.Empty;

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="HubFwPath">[in] Hubフォルダパス</param>
        /// <param name="UdTgt">[in] 更新対象 (true:対象 false:対象外)</param>
        /// <param name="UdSec">[in] 更新時間(秒単位) 意味ないかも</param>
        /// <param name="tErrCd">[in]Reserved</param>
        /// <param name="ShowCmd">[in] コマンドプロンプト表示するかどうか
        ///                           True:表示させる   False:表示させない</param>
        /// <param name="TgtNum">更新対象番号 0で更新全部, 1でHUBのみ, 2でスケーラーのみ, 3でMT9052のみ</param>
        /// <returns>0 更新終了</returns>
        public int UpDate(string HubFwPath, bool[] UdTgt, int[] UdSec, ref int tErrCd, bool ShowCmd, int TgtNum)
        {
            // Path.GetDirectoryName drops the last segment, so "C:\GLHub\HubFW" gives "C:\GLHub";
            // with a trailing separator the result is "C:\GLHub\HubFW" instead, and the batch
            // files are then looked up one level too deep.
            GLHubPath = Path.GetDirectoryName(HubFwPath);
            HubFwFldPath = HubFwPath;
            try
            {
                //Cancel判定
                if (IsCancelled())
                {
                    return (int)ErrorCodes.CANCELLED;   //cancel
                }

                // The batch files must name the current firmware files before Update.bat runs, so
                // the rewrite has to come before mainUpDate.
                int tErrorCode = rewritePath(TgtNum);
                if (tErrorCode != (int)ErrorCodes.NO_ERROR)
                {
                    return tErrorCode;
                }
                //Cancel判定
                if (IsCancelled())
                {
                    return (int)ErrorCodes.CANCELLED;   //cancel
                }
                //更新対象があったら更新実行
                tErrorCode = mainUpDate(GLHubPath, UdTgt, UdSec, ref tErrCd, ShowCmd);
                if (tErrorCode != (int)ErrorCodes.NO_ERROR)
                {
                    return tErrorCode;
                }
                return (int)ErrorCodes.NO_ERROR;
            }
            catch (Exception)
            {
                // Exceptions from this method are turned into ERR_UNEXPECTED; the helpers map
                // their own exceptions to ERR_BAT_REWRITE and ERR_MAIN_UPDATE.
                return (int)ErrorCodes.ERR_UNEXPECTED; //メソッドアイテム内データ不備による失敗
            }
        }

        /// <summary>
        /// For every file in the firmware folder whose name matches the selected target, replaces
        /// the path line in that target's batch file with the file's name. When several files match
        /// one target, each rewrite replaces the line again, so the file enumerated last wins.
        /// </summary>
        private int rewritePath(int TgtNum)
        {
            string tBatFileName = string.Empty;
            string tBatPathString = string.Empty;
            try
            {
                //Hub更新は対象次第コマンド書き換え
                foreach (string TgtPath in Directory.EnumerateFiles(HubFwFldPath, "*.*"))
                {
                    string filenm = Path.GetFileName(TgtPath);

                    // TgtNum 0 sends each file to the first matching family, tested in the order
                    // Hub, MT9052, Scaler; any other file is skipped.
                    if (TgtNum == 0)
                    {
                        // コマンド内指定フォルダ記載を更新対象にあわせて書き換える
                        if (0 <= filenm.IndexOf(DllMain.HUB_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase))
                        {
                            tBatFileName = HUB_BAT_FL_NAME;
                            tBatPathString = HUB_BAT_PATH_STRING;
                        }
                        else if (0 <= filenm.IndexOf(DllMain.MT9052_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) |
                            0 <= filenm.IndexOf(DllMain.MT9052_FILE_SEARCH_STRING_OLD, StringComparison.OrdinalIgnoreCase))
                        {
                            tBatFileName = MT9052_BAT_FL_NAME;
                            tBatPathString = MT9052_BAT_PATH_STRING;
                        }
                        else if (0 <= filenm.IndexOf(DllMain.M9SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) |
                            0 <= filenm.IndexOf(DllMain.M3SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase))
                        {
                            tBatFileName = SCALER_BAT_FL_NAME;
                            tBatPathString = SCALER_BAT_PATH_STRING;
                        }
                        else
                        {
                            // Only files recognised as firmware reach the rewrite below; other
                            // files in the folder leave the batch files untouched.
                            continue;
                        }
                    }
                    else
                    {
                        // There is no default case, so any TgtNum other than 1 to 3 reuses the
                        // batch name and path string from the previous matching file, which are
                        // empty at first.
                        switch (TgtNum)
                        {
                            case 1:
                                {
                                    if (filenm.IndexOf(DllMain.HUB_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        continue;
                                    }
                                    tBatFileName = HUB_BAT_FL_NAME;
                                    tBatPathString = HUB_BAT_PATH_STRING;
                                    break;
                                }
                            case 2:
                                {
                                    if (filenm.IndexOf(DllMain.M9SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) < 0 &&
                                        filenm.IndexOf(DllMain.M3SCALER_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        continue;
                                    }
                                    tBatFileName = SCALER_BAT_FL_NAME;
                                    tBatPathString = SCALER_BAT_PATH_STRING;
                                    break;
                                }
                            case 3:
                                {
                                    if (filenm.IndexOf(DllMain.MT9052_FILE_SEARCH_STRING, StringComparison.OrdinalIgnoreCase) < 0 &&
                                        filenm.IndexOf(DllMain.MT9052_FILE_SEARCH_STRING_OLD, StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        continue;
                                    }
                                    tBatFileName = MT9052_BAT_FL_NAME;
                                    tBatPathString = MT9052_BAT_PATH_STRING;
                                    break;
                                }
                        }
                    }
                    // Example: for a Hub file named A.bin, the line "set HubFwPath1=HubFW\old.bin"
                    // in UpdateHub.bat becomes "set HubFwPath1=HubFW\A.bin".
                    string tUpdateCmdPath = Path.Combine(GLHubPath, tBatFileName);
                    //コマンドファイルの内容をパス修正して作り直して更新
                    string tUpdateTempPath = Path.GetTempFileName();
                    using (StreamReader reader = new StreamReader(tUpdateCmdPath, Encoding.GetEncoding("UTF-8")))
                    using (StreamWriter writer = new StreamWriter(tUpdateTempPath))
                    {
                        // Peek returns -1 at end of stream, so every line is copied, including the
                        // last one when it has no newline.
                        while (reader.Peek() > -1)
                        {
                            string line = reader.ReadLine();
                            if (line.Contains(tBatPathString))
                            {
                                line = tBatPathString + filenm;
                            }
                            writer.WriteLine(line);
                        }
                    }
                    // The temporary file overwrites the batch file and is then removed; if any
                    // step throws, the catch below reports ERR_BAT_REWRITE.
                    File.Copy(tUpdateTempPath, tUpdateCmdPath, true);
                    File.Delete(tUpdateTempPath);
                }
            }
            catch
            {
                return (int)ErrorCodes.ERR_BAT_REWRITE;
            }
            return (int)ErrorCodes.NO_ERROR;
        }
        /// <summary>
        /// 指定アイテム更新（こここでないかもしれないけど一旦ここに）
        /// </summary>
        /// <param name="GLHubPath">[in] Hubフォルダパス</param>
        /// <param name="UdTgt">[in] 更新対象 (true:対象 false:対象外)</param>
        /// <param name="UdSec">[in]更新時間(秒単位) 意味ないかも</param>
        /// <param name="tErrCd">[in]Reserved</param>
        /// <param name="ShowCmd">[in] コマンドプロンプト表示するかどうか
        ///                           True:表示させる   False:表示させない</param>
        /// <returns>0:正常終了 1:キャンセル 111:更新途中エラー 114:ツール内エラー</returns>
        private int mainUpDate(string GLHubPath, bool[] UdTgt, int[] UdSec, ref int tErrCd, bool ShowCmd)
        {
            // Ret first counts milliseconds as the next tick threshold, then holds the result
            // code; the counter is only ever 0 or a multiple of 1000, so after the loop it equals
            // CANCELLED (1) only when a cancellation set it.
            Int32 Ret = 0;
            Int32 gTime;
            var p = new System.Diagnostics.Process();

            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();

            try
            {
                string args = string.Empty;
                int CmdTimeoutSec = 0;
                int tComPortNo = 0;

                //対象を数値に変換
                for (int i = 0; i < UdTgt.Length; i++)
                {
                    args += UdTgt[i] ? " true" : " false";
                    if (UdTgt[i])
                    {
                        CmdTimeoutSec += UdSec[i];
                    }
                }

                processStartInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");
                // Example result: /c cd/d "C:\GLHub" & Update.bat true false true 0, where the
                // trailing number is tComPortNo.
                processStartInfo.Arguments = "/c cd/d \"" + GLHubPath + "\" & " + MAIN_BAT_FL_NAME + args + " " + tComPortNo.ToString();
                // The RunAs verb asks for elevation; a verb only takes effect with UseShellExecute
                // set to true.
                processStartInfo.Verb = OperatingSystem.IsWindows() ? "RunAs" : string.Empty;
                processStartInfo.UseShellExecute = true;
                if (ShowCmd == false)
                {
                    processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                }
                p = System.Diagnostics.Process.Start(processStartInfo);

                CallBackMessageLog.Message("++++++++++Update Main Process Start!++++++++++");
                var cs = new CancellationTokenSource();
                var token = cs.Token;
                //HUB、スケーラー、MT9052の更新完了を確認してログを出力する
                Task.Run(() => { searchCplLog(HubFwFldPath, UdTgt, token); });

                //更新時間経過を監視
                var stpWatch = new System.Diagnostics.Stopwatch();
                stpWatch.Restart();
                // gTime takes the stopwatch value after each pass, and a tick fires whenever it
                // passes Ret. Example: at 1001 ms with Ret at 1000, the cancel check and
                // SetTimeCount(1) run, and Ret moves to 2000.
                for (Ret = 0, gTime = 0; p.HasExited == false; gTime = (int)stpWatch.ElapsedMilliseconds)
                {
                    if (gTime > Ret)
                    {
                        // キャンセルを確認
                        if (IsCancelled())
                        {
                            // コマンドプロンプトが終えていない場合は、強制的にプロンプトを終える
                            if (ShowCmd)
                            {
                                // With a visible window the tool may be running as its own
                                // process, so every process with that name is killed together with
                                // its child processes before cmd.exe itself.
                                foreach (var prc in System.Diagnostics.Process.GetProcesses())
                                {
                                    if ("GLHubUpdateToolCli" == prc.ProcessName)
                                    {
                                        prc.Kill(true);
                                    }
                                }
                            }
                            p.Kill(true);
                            p.CloseMainWindow();
                            // Waiting for exit makes ExitCode readable below even after the kill.
                            p.WaitForExit();
                            Ret = (int)ErrorCodes.CANCELLED;
                            break;
                        }

                        SetTimeCount(1);
                        Ret = Ret + 1000;
                    }
                }
                // ストップウォッチ停止
                stpWatch.Stop();
                // hub.logとScaler.log取る前にちょっと待ちます
                System.Threading.Thread.Sleep(1000);
                // The one-second pause gives searchCplLog a chance to see the last log files
                // before its token is cancelled and its loop ends.
                cs.Cancel();

                // 更新完了待ちの完了時の時間をログに記録
                CallBackMessageLog.Message("[Update total TIME] " + stpWatch.Elapsed.ToString());

                // ErrorCodeのチェック
                tErrCd = p.ExitCode;
                // The exit code of cmd.exe is logged in hex and returned through tErrCd whatever
                // the result is.
                CallBackMessageLog.Message("[ExitCode] " + tErrCd.ToString("X"));
                // Cancellation is tested first, so the non-zero exit code of a killed process is
                // reported as a cancel, not as a tool error.
                if (Ret == (int)ErrorCodes.CANCELLED)
                {
                    CallBackMessageLog.Message("◇◇◇ Cancel Update!! ◇◇◇");
                }
                else if (tErrCd != 0)
                {
                    CallBackMessageLog.Message("××× Failure Update!!! ×××");
                    Ret = (int)ErrorCodes.ERR_TOOL_RETURN_ERR_CORD;
                }
                else
                {
                    CallBackMessageLog.Message("〇〇〇 Success Update! 〇〇〇");
                    Ret = (int)ErrorCodes.NO_ERROR;
                }

            }
            catch (Exception)
            {
                // Any exception, including one from starting the process, is reported as
                // ERR_MAIN_UPDATE rather than being passed up.
                Ret = (int)ErrorCodes.ERR_MAIN_UPDATE; //想定外の失敗
            }
            finally
            {
                // Closing and disposing in finally releases the process handle on success, cancel
                // and failure alike.
                p.Close();
                p.Dispose();
            }
            return (Ret);
        }

        /// <summary>
        /// Hub.logとScalerlog.logが出来上がる度に転記しつつ削除
        /// </summary>
        /// <param name="HubFwPath">Hubフォルダパス</param>
        /// <param name="UdTgt">更新対象がどうか</param>
        /// <param name="token">別スレッドから更新の終了を受け取ったとき</param>
        private static void searchCplLog(string HubFwPath, bool[] UdTgt, CancellationToken token)
        {
            // Each flag ensures that a stage's finish or start message is logged once, even though
            // the log file stays in the folder across later polls.
            bool HubExist = false, ScalerExist = false;
            bool RebootExist = false, MT9052Exist = false;
            //読み込みを続けるファイル名をセット
            string hubFNm = Path.Combine(HubFwPath, "Hub.log");
            string ScalerFNm = Path.Combine(HubFwPath, "Scaler.log");
            string RebootFNm = Path.Combine(HubFwPath, "Reboot.log");
            string MT9052FNm = Path.Combine(HubFwPath, "MT9052.log");

            // UdTgt must have at least three entries, ordered Hub, Scaler, MT9052. The opening
            // message names the first selected stage, and MT9052 is named when neither of the
            // first two is selected.
            if(UdTgt[0])
            {
                CallBackMessageLog.Message("********** Hub Update Start **********");
            }
            else if (UdTgt[1])
            {
                CallBackMessageLog.Message("********** Scaler Update Start **********");
            }
            else
            {
                CallBackMessageLog.Message("********** MT9052 Update Start **********");
            }

            // The loop ends only when mainUpDate cancels the token; the 100 ms sleep sets how
            // often the folder is checked.
            while (true)
            {
                System.Threading.Thread.Sleep(100);

                if (token.IsCancellationRequested)
                {
                    // 別スレッドから更新solfフラグによってloopをやめさせられた場合
                    break;
                }
                if (UdTgt[0] && !HubExist)
                {
                    if (File.Exists(hubFNm))
                    {
                        CallBackMessageLog.Message("---------- Hub Update Finish ----------");
                        HubExist = true;

                        // Once Hub finishes, the next stage's start is logged: Scaler if selected,
                        // otherwise MT9052.
                        if (UdTgt[1])
                        {
                            CallBackMessageLog.Message("********** Scaler Update Start **********");

                        }
                        else if (UdTgt[2])
                        {
                            CallBackMessageLog.Message("********** MT9052 Update Start **********");
                        }
                    }
                }
                //更新対象にScalerを含んでいたら実行
                if (UdTgt[1] && !ScalerExist)
                {
                    if (File.Exists(ScalerFNm))
                    {
                        CallBackMessageLog.Message("---------- Scaler Update Finish ----------");
                        ScalerExist = true;
                    }
                }
                //更新対象にMT9052を含んでいたら実行
                if (UdTgt[2] & ScalerExist && !RebootExist)
                {
                    if (File.Exists(RebootFNm))
                    {
                        CallBackMessageLog.Message("********** MT9052 Update Start **********");
                        RebootExist = true;
                    }
                }

                // MT9052 completion is checked independently of the other stages, so MT9052.log is
                // reported even if it appears before the logs of earlier stages.
                if (UdTgt[2])
                {
                    if(!MT9052Exist)
                    {
                        if (File.Exists(MT9052FNm))
                        {
                            CallBackMessageLog.Message("---------- MT9052 Update Finish ----------");
                            MT9052Exist = true;
                        }
                    }
                }
            }
        }
    }
}
