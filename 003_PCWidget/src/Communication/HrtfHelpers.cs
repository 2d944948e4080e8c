/*
 * Constants and small data types for HRTF handling. They cover headset model name strings, HRTF
 * file extensions, and file paths built under the current user's application data folder. They
 * also include a generic result wrapper for communication outcomes and plain classes whose
 * snake_case property names serialize unchanged under System.Text.Json's default naming, for
 * token, download URL, authorization code and file modified-time payloads.
 */
using PCWidget.Model;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;

namespace PCWidget.Communication
{
    /// <summary>
    /// Display names sit beside the names used for HRTF lookups, and the two can differ for the
    /// same model. GH_IE_ForHRTF and GH_IE_ForPersonalizedHRTF hold the same string.
    /// </summary>
    public static class HeadsetModels
    {
        public static readonly string GH_H = "WH-G900N";
        public static readonly string GH_M = "WH-G700";
        public static readonly string GH_L = "MDR-G300";
        public static readonly string GH_M2 = "WH-G500";
        public static readonly string GTW = "WF-G700N";
        public static readonly string GH_H2 = "INZONE H9 II";
        public static readonly string GH_IE = "INZONE E9";
        public static readonly string GH_OB = "INZONE H6 Air";
        public static readonly string GH_M2_ForHRTF = "WH-G500";
        public static readonly string GTW_ForHRTF = "WF-G700N";
        public static readonly string GH_H2_ForHRTF = "WH-G910N";
        public static readonly string GH_IE_ForHRTF = "YY2989";
        public static readonly string GH_H2_ForPersonalizedHRTF = "YY2987";
        public static readonly string GH_IE_ForPersonalizedHRTF = "YY2989";
        public static readonly string GH_OB_ForHRTF = "YY2990";
        public static readonly string Ignore = "ignore";
    }
    public static class HrtfFileExtensions
    {
        public static readonly string Hki = ".hki";
        public static readonly string Ba = ".ba";
        /// <summary>
        /// Bin is empty, so a name such as PersonalizeBin is used as the binary file name with no
        /// extension added.
        /// </summary>
        public static readonly string Bin = string.Empty;
    }
    public static class HrtfFileNames
    {
        public static readonly string PersonalizeBin = "personalized_hrtf";
        /// <summary>
        /// Concatenates the base name with the .hki extension, giving "personalized_hrtf.hki".
        /// </summary>
        public static readonly string PersonalizeHki = string.Concat(PersonalizeBin, HrtfFileExtensions.Hki);
        /// <summary>
        /// Static readonly fields are evaluated once, when the type is first initialized. Each
        /// later path is built from this per-user application data subfolder by Path.Combine.
        /// </summary>
        public static readonly string InzoneHubFolderPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Sony\INZONE Hub");
        public static readonly string HrtfPersonalizeFolderPath = Path.Combine(InzoneHubFolderPath, "VirtualizeUser");
        public static readonly string PersonalizeHkiFilePath = Path.Combine(HrtfPersonalizeFolderPath, PersonalizeHki);
        /// <summary>
        /// This is the same folder as HrtfPersonalizeFolderPath, so .ba files and the personalized
        /// .hki file end up side by side.
        /// </summary>
        public static readonly string ModelSpecificBaFolderPath = HrtfPersonalizeFolderPath;
    }

    class HrtfArgs
    {
        public HrtfArgs()
        {
        }
    }

    /// <summary>
    /// Pairs a success flag with an optional HTTP status and a typed response. Response is
    /// get-only, so it can be set only through a constructor.
    /// </summary>
    public class HrtfCommunicationResultArgs<T> where T : class
    {
        public bool Result { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public T Response { get; }
        /// <summary>
        /// A single shared instance, with Result false, a null response and a status of
        /// default(HttpStatusCode), which is 0.
        /// </summary>
        public static readonly HrtfCommunicationResultArgs<T> ErrorResult = new(false, null, default(HttpStatusCode));
        /// <summary>
        /// Copies Result and Response from another result but never its StatusCode. A passed 0 is
        /// stored as default(HttpStatusCode), and a passed null stays null.
        /// </summary>
        public HrtfCommunicationResultArgs(HrtfCommunicationResultArgs<T> resultArgs, HttpStatusCode? statusCode = 0)
        {
            Result = resultArgs.Result;
            Response = resultArgs.Response;
            StatusCode = (statusCode == 0) ? default(HttpStatusCode) : statusCode;
        }
        public HrtfCommunicationResultArgs(bool result, T response, HttpStatusCode? statusCode)
        {
            Result = result;
            Response = response;
            StatusCode = statusCode;
        }
    }

    /// <summary>
    /// Carries an optional HTTP status plus one untyped extra value. Both are init-only after
    /// construction.
    /// </summary>
    public class HrtfResultParams
    {
        public HttpStatusCode? StatusCode { get; init; }
        public object? ExParam { get; init; }
        public HrtfResultParams(HttpStatusCode? statusCode, object? param = null)
        {
            StatusCode = statusCode;
            ExParam = param;
        }
    }

    public class TokenResponseParams
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
    }

    public class TokenResponseParam
    {
        public string token { get; set; }
    }

    public class DownLoadURLParam
    {
        public string download_url { get; set; }
    }

    public class AuthorizationCodeParams
    {
        public string code { get; set; }
        public string state { get; set; }
    }

    public class HrtfFileModifiedTimeParams
    {
        public string media_data_key { get; set; }
        public string modified_time { get; set; }
    }
}
