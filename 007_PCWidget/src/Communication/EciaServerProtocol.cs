/*
 * Drives the privacy-policy, logger and opting configuration downloads on top of the communication
 * object. GetConfig fetches one area's metadata, then its certificate, and for PP its description,
 * each step only after the previous one returned OK. VerCheckAndDownloadPp reads the saved PP
 * metadata and the current mandatory and opting versions and region. It applies an optional URL
 * override, downloads the PP certificate and description, and then signals coreApp's
 * manualResetEvent so a waiting thread can go on. PpDescriptionPath is static and is set when
 * GetConfig runs for PP.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.IO;
using System.Threading.Tasks;
using System.Text.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using static PCWidget.Communication.EciaServerCommunication;
using static PCWidget.Innzone.Communication.JsonResponses;
using PCWidget.Innzone.Communication;
using PCWidget.Innzone.Features.Record;
using System.Threading;
using static PCWidget.Innzone.Communication.Opting;
using static PCWidget.Innzone.Communication.PrivacyPolicy;
using NAudio.CoreAudioApi;

namespace PCWidget.Communication
{
    public partial class EciaServerProtocol
    {
        /// <summary>
        /// Static, so the path set by the latest GetConfig(PP) call is seen by every instance. It
        /// is null until assigned.
        /// </summary>
        public static string PpDescriptionPath;

        /// <summary>
        /// Created unsignaled, so WaitOne blocks until Set is called. A ManualResetEvent then stays
        /// signaled until Reset.
        /// </summary>
        public ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// UNSELECTED is 0, so it is the enum's default value.
        /// </summary>
        public enum AGREEMENT_STATUS_CODE
        {
            UNSELECTED = 0,
            AGREED,
            DISAGREED,
        }

        public async Task<bool> GetConfig(CONFIG_TYPE type)
        {
            ECIA_RET_CODE retCode = ECIA_RET_CODE.NG;
            string metaDataJsonFilePathName = string.Empty;
            string certificateFilePathName = string.Empty;
            string descriptionFilePathName = string.Empty;
            bool newFile = false;

            // Each case fetches the certificate only if the metadata download returned OK, so a
            // failed metadata fetch leaves the certificate file untouched. A type value outside
            // the three members matches no case and downloads nothing.
            switch (type)
            {
                case CONFIG_TYPE.LOG:
                    metaDataJsonFilePathName = LoggerConfigPath.logMetadataFilePath;
                    certificateFilePathName = LoggerConfigPath.logCertificateFilePath;

                    // LOG情報取得
                    retCode = await communication.GetLogMetadataList(metaDataJsonFilePathName);
                    if (retCode == ECIA_RET_CODE.OK)
                    {
                        retCode = await communication.GetLogCertificateFile(certificateFilePathName);
                    }
                    break;

                case CONFIG_TYPE.OPTING:
                    metaDataJsonFilePathName = OPtingManagerConfigPath.OptingMetadataFilePath;
                    certificateFilePathName = OPtingManagerConfigPath.OptingCertificateFilePath;

                    // Opinting情報取得
                    retCode = await communication.GetOptingMetadataList(metaDataJsonFilePathName);
                    if (retCode == ECIA_RET_CODE.OK)
                    {
                        retCode = await communication.GetOptingCertificateFile(certificateFilePathName);
                    }
                    break;

                case CONFIG_TYPE.PP:
                    metaDataJsonFilePathName = PpConfigPath.PpMetadataFilePath;
                    certificateFilePathName = PpConfigPath.PpCertificateFilePath;
                    descriptionFilePathName = PpConfigPath.PpDescriptionFilePath;

                    // Recorded before any download, so the path is set even when the fetches fail.
                    PpDescriptionPath = descriptionFilePathName;

                    // プライバシーポリシー情報取得
                    retCode = await communication.GetPpMetadataList(metaDataJsonFilePathName);
                    if (retCode == ECIA_RET_CODE.OK)
                    {
                        retCode = await communication.GetPpCertificateFile(certificateFilePathName);
                    }
                    if (retCode == ECIA_RET_CODE.OK)
                    {
                        // The description is fetched only when both the metadata and the
                        // certificate succeeded.
                        retCode = await communication.GetPpDescription(descriptionFilePathName);
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns AGREED on every call.
        /// </summary>
        public AGREEMENT_STATUS_CODE GetPpAgreementStatus()
        {
            return AGREEMENT_STATUS_CODE.AGREED;
        }

        public void SetPpAgreementStatus(AGREEMENT_STATUS_CODE status)
        {

        }

        private enum PP_REGION_TYPE
        {
            JP,
            NA,
            EU,
            CN,
            WW,
        }

        /// <summary>
        /// This check and the two Active checks below return false on every call.
        /// </summary>
        public bool CheckCachePpRequestBody()
        {
            bool result = false;

            return result;
        }

        public bool GetOptingManagerActive()
        {
            bool result = false;

            return result;
        }

        public bool GetLoggerActive()
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// PPステータス変更情報をサーバーに送信
        /// </summary>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> NotifyPpStatusChangedToOpting()
        {
            // The method has no await, so it runs synchronously and the caller gets an already
            // completed task holding OK.
            ECIA_RET_CODE retCode = ECIA_RET_CODE.OK;
            return retCode;
        }

        #region Log
        /// <summary>
        /// ログをサーバーに送信
        /// </summary>
        /// <param name="logDataPath">ログファイルパス</param>
        /// <returns></returns>
        public async Task<ECIA_RET_CODE> SendLogToServer(string logDataPath)
        {
            ECIA_RET_CODE retCode;
            // Base URL, signature and time are passed as empty strings and 0, so SendLogData
            // builds ?logSignature=&logDateTime=0 and PostFile posts the file there.
            retCode = await communication.SendLogData(logDataPath, "", "", 0);
            return retCode;
        }

        public bool IsLogFunctionEnable
        {
            get
            {
                // Recomputed on every read. It is true once the local mandatory policy version is
                // 3 or more; for example, 2 gives false and 3 gives true.
                var currentMandatoryVersion = GetPpCurrentVersion(PpConfigPath.PpMandatoryFilePath);
                return currentMandatoryVersion >= 3;
            }
        }
        #endregion

        #region ActivApp
        // UIカルチャの言語コードを取得
        public static string GetUICulture
        {
            get
            {
                // LCID 1041 yields "ja"; every other UI culture yields an empty string.
                var which = CultureInfo.CurrentUICulture.LCID;
                if (which == 1041) return "ja";

                return string.Empty;
            }
        }
        #endregion

        #region PP
        /// <summary>
        /// PPメタデータを取得．必須情報がない場合はDLして保存．
        /// </summary>
        /// <returns></returns>
        public async Task<bool> VerCheckAndDownloadPp()
        {
            ECIA_RET_CODE retCode = ECIA_RET_CODE.NG;
            //得られたPPのレスポンス
            var ppMetaDataList = new List<PrivacyPolicyMetaData>();

            //===========================================================================
            //1.現在のMetadataを呼び出す(Localから)
            //===========================================================================
            try
            {
                EseLogger.Current.AddLineWithTimeStamp("GetPPInfo startLoadPpMetaDataList");
                // JSONファイルのストリーム取得
                var sr = new StreamReader(PpConfigPath.PpMetadataFilePath);
                // Jsonのシリアライズ(取得)
                ppMetaDataList = System.Text.Json.JsonSerializer.Deserialize<List<PrivacyPolicyMetaData>>(sr.BaseStream);
                sr.Close();
                EseLogger.Current.AddLineWithTimeStamp("GetPPInfo startLoadPpMetaDataList End");
            }
            catch (Exception e)
            {
                // A missing or unparsable file is only logged here. The method goes on with the
                // empty list created above, so the override loop below runs zero times.
                EseLogger.Current.AddLineWithTimeStamp("GetPPInfo startLoadPpMetaDataList Error");
                // 取得できない
            }

            // 必須バージョンの確認 
            PolicyDescription cPpInfo = null;
            // Version and region are both read from the mandatory policy file.
            var currentMandatoryVersion = GetPpCurrentVersion(PpConfigPath.PpMandatoryFilePath);
            var currentMandatoryRegion = GetPpCurrentRegion(PpConfigPath.PpMandatoryFilePath);
            
            long currentOptingVersion = 0;
            // currentOptingVersion stays 0 when the opting file does not exist; otherwise it is
            // updated through ref.
            if (File.Exists(PpConfigPath.PpOptingFilePath)) GetCurrentVersionAndRegion(PpConfigPath.PpOptingFilePath, ref currentOptingVersion, out string currentOptingRegion);

            // Looks up the description for the current mandatory region.
            cPpInfo = GetDescription(currentMandatoryRegion, PpConfigPath.PpMandatoryFilePath);

            // エラーチェック
            if (cPpInfo == null)
            {
                // Returning here skips every download and the manualResetEvent.Set below, so a
                // thread waiting on that event is not released by this call.
                return false;
            }

            // URLのオーバーライド
            if (File.Exists(PpConfigPath.PpOverrideFilePath))
            {
                var filePath = PpConfigPath.PpOverrideFilePath;
                // Replaces the certificate and description URLs on every metadata entry in memory;
                // the saved metadata file is not rewritten here.
                var overrideURL = JsonHandler.JsonPpOverrideRead(filePath);

                foreach (PrivacyPolicyData ppData in ppMetaDataList)
                {
                    ppData.certificateUrl = overrideURL.certificateUrl;
                    ppData.descriptionUrl = overrideURL.descriptionUrl;
                }
            }

            //===========================================================================
            //2.バージョン番号のアップデート(ネットワーク)
            //===========================================================================
            //バージョン番号のアップデート(必須のみ)リストの作成
            var updatableVersions = GetVersionList(ppMetaDataList);
            // Slots 0 and 1 get the local mandatory and opting versions, so the list needs at
            // least two elements or the assignment throws.
            updatableVersions[0] = currentMandatoryVersion;        //現在の必須版の場合はローカルを設定
            updatableVersions[1] = currentOptingVersion;           //現在のオプティング版の場合はローカルを設定

            //===========================================================================
            //3.必須版の証明書・説明のダウンロード
            //===========================================================================
            retCode = await communication.GetPpCertificateFile(PpConfigPath.PpCertificateFilePath);
            if (retCode == ECIA_RET_CODE.OK)
            {
                retCode = await communication.GetPpDescription(PpConfigPath.PpDescriptionFilePath);
            }

            // Signals waiters whatever the download results were.
            coreApp.manualResetEvent.Set();
            return true;
        }
        #endregion
    }
}
