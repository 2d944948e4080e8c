/*
 * Checks a server for software updates and downloads them. The class fetches an update-information
 * file over HTTP, reads its leading key lines (__eaid, __daid, __digest), decodes the body and
 * verifies its digest. It then parses the body's [update] sections of <tag>value</tag> pairs to
 * choose the section that applies to a current version. _getUpdaterAvailable runs this chain
 * (GetUrlFile, DecryptUpdateInfo, then section matching) and stores the decoded text and chosen
 * index in informationDict and applyConditionIndex, keyed by the local file name. GetDownloadUrl
 * and StartDownloadUpdater read those dictionaries, so they yield nothing for a file name until a
 * check for it has run. All downloads share one CancellationTokenSource, which CancelUpdating
 * signals and GetUrlFile replaces after use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace PCWidget.Communication
{
	public class UpdaterBase
	{
		protected readonly HttpClient hClient = new HttpClient(new CustomHttpClientHandler());
		protected static readonly string EncryptKey = "ENCRYPT_KEY_HERE";

		protected string ServiceID = "";
		protected string CategoryID = "";

		// EAID,DAID解析用の定数定義
		protected static readonly string strEaidKey = "__eaid";
		protected static readonly string strDaidKey = "__daid";
		protected static readonly string strDigestKey = "__digest";
		protected static readonly string EaidAlgoEncryptNone = "none";
		protected static readonly string EaidAlgoEncrypt3DES = "3des";
		protected static readonly string EaidAlgoEncryptAES = "aes";
		protected static readonly string DaidAlgoDigestNone = "none";
		protected static readonly string DaidAlgoDigestMD5 = "md5";
		protected static readonly string DaidAlgoDigestSHA1 = "sha1";
		/// <summary>
		/// An array position is the enum value: DecryptUpdateInfo casts the matching index to
		/// EAID_TYPE, so the order must stay none=0, 3des=1, aes=2. The entry "any" maps to 3,
		/// which is EAID_INVALID, so it is rejected. daidTypeId follows the same rule for
		/// DAID_TYPE.
		/// </summary>
		protected string[] eaidTypeId = {
			EaidAlgoEncryptNone,
			EaidAlgoEncrypt3DES,
			EaidAlgoEncryptAES,
			"any"
		};
		protected string[] daidTypeId = {
			DaidAlgoDigestNone,
			DaidAlgoDigestMD5,
			DaidAlgoDigestSHA1,
			"any"
		};

		// 情報ファイル名ごとの復号済み情報と、適用するアップデートのインデックス
		protected Dictionary<string, string> informationDict = new Dictionary<string, string>();
		/// <summary>
		/// Holds a section index into the decoded text for each file name, or -1 when no section
		/// has a version tag.
		/// </summary>
		protected Dictionary<string, int> applyConditionIndex = new Dictionary<string, int>();
		/// <summary>
		/// Replaced after each download, so CancelUpdating always signals the source of the current
		/// or next download.
		/// </summary>
		protected CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
		protected bool IsCanceled;

		public enum DOWNLOAD_STATUS_TYPE
		{
			DOWNLOAD_COMPLETE = 0,
			/// <summary>
			/// DOWNLOAD_SUCCESS has the same value as DOWNLOAD_COMPLETE, so a comparison against
			/// either name behaves the same.
			/// </summary>
			DOWNLOAD_SUCCESS = DOWNLOAD_COMPLETE,
			DOWNLOAD_CANCELED = 1,
			DOWNLOAD_FAILED = 2
		}

		public enum VERSION_COMPARE_RESULT
		{
			NO_UPDATE_REQUIRED = 0,
			SAME_VERSION = 1,
			NEWER_VERSION_AVAILABLE = 2
		}

		// ダウンロード進捗コールバック処理
		public delegate void ProgressChangedHandler(
			   long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);

		public event ProgressChangedHandler ProgressChanged;


		// 指定されたパスからファイルをダウンロードする
		async protected Task<DOWNLOAD_STATUS_TYPE> GetUrlFile(string url, string fileName)
		{
			// If cancellation was requested while no download was running, the request is consumed
			// here and the source is replaced, so only the next call returns CANCELED.
			IsCanceled = false;
			// ダウンロード前のキャンセルを試行
			if (cancelTokenSource.IsCancellationRequested) {
				cancelTokenSource.Dispose();
				cancelTokenSource = new CancellationTokenSource();
				return DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED;
			}

			DOWNLOAD_STATUS_TYPE ret = DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE;
			var response = await hClient.GetAsync(url);
			// The directory is created before the status check, so a failed request can still
			// leave a new empty directory.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));

			if (!response.IsSuccessStatusCode) {
				return DOWNLOAD_STATUS_TYPE.DOWNLOAD_FAILED;
			}

			var totalBytes = response.Content.Headers.ContentLength;

			var temp = await response.Content.ReadAsStreamAsync();
			using (var contentStream = new System.IO.MemoryStream())
			{
				// The whole body is copied into memory first, so the progress loop below measures
				// writing to the file, not the network transfer.
				await temp.CopyToAsync(contentStream);
				contentStream.Position = 0;
				using var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				var isMoreToRead = true;
				var buffer = new byte[1024];
				var totalBytesRead = 0L;
				var readCount = 0L;

				// ダウンロード途中のキャンセルを試行
				cancelTokenSource.Token.Register(() =>
				{
					ret = DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED;
					IsCanceled = true;
				});

				// ダウンロードストリーム
				do {
					var bytesRead = await contentStream.ReadAsync(buffer.AsMemory(0, buffer.Length));

					// ストリームから読み取るデータ量が0の場合（終端に達した）ダウンロード終了
					if (bytesRead == 0) {
						isMoreToRead = false;
						ProgressChanged?.Invoke(totalBytes.Value, totalBytesRead, 100); // Forced to finish 
						continue;
					}

					// 読み取ったデータをファイルに出力
					await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead));

					totalBytesRead += bytesRead;
					readCount += 1;

					// With a 1024-byte buffer, progress is reported every 50 reads (51,200 bytes)
					// and once more when the count reaches Content-Length. For example, 2,048
					// bytes of 4,096 gives 50 percent.
					if (readCount % 50 == 0 || totalBytes == totalBytesRead) {
						double? progressPercentage = null;
						progressPercentage = (double)totalBytesRead * 100 / totalBytes.Value;
						ProgressChanged?.Invoke(totalBytes.Value, totalBytesRead, progressPercentage);
					}
				} while (isMoreToRead);
				// A new source is created so that a cancel registered against this download cannot
				// affect the next one.
				cancelTokenSource.Dispose();
				cancelTokenSource = new CancellationTokenSource();
				temp.Close();
				contentStream.Close();
			}

			return ret;
		}

		// 情報ファイルが示すアップデータを指定されたパスへダウンロードする
		async public Task<DOWNLOAD_STATUS_TYPE> StartDownloadUpdater(string updaterFileName, string informationFileName)
		{
			// Depends on an earlier _getUpdaterAvailable call that used the same file name as its
			// dictionary key.
			string urlpath = GetDownloadUrl(informationFileName);
			if (urlpath == "") {
				return DOWNLOAD_STATUS_TYPE.DOWNLOAD_FAILED;
			}
			return await GetUrlFile(urlpath, updaterFileName);
		}

		// 情報ファイルが示すアップデータの URL を取得する (情報がなければ空文字列)
		public string GetDownloadUrl(string informationFileName)
		{
			// Both dictionaries are filled together by _getUpdaterAvailable, so if either key is
			// missing, no check has run for this file.
			if (!informationDict.TryGetValue(informationFileName, out string info) ||
				!applyConditionIndex.TryGetValue(informationFileName, out int index)) {
				return "";
			}
			return GetUrlFromInformation(info, index);
		}

		// アップデーターが存在するか調べる
		// 情報ファイルを fileName へダウンロードして復号し、informationDict と applyConditionIndex に fileName で保存する。
		// getOnly が true のとき、または現在のバージョンがないときは情報の取得だけを行い、最新のアップデートを適用対象とする。
		async protected Task<VERSION_COMPARE_RESULT> _getUpdaterAvailable(
			string url,
			string fileName,
			string currentVersion1,
			string currentVersion2 = null,
			string currentVersion3 = null,
			string discFileName = null,
			bool getOnly = false)
		{
			// fileName is both the local download target and the key under which results are
			// stored.
			DOWNLOAD_STATUS_TYPE ret = await GetUrlFile(url, fileName);

			// download status failed
			if (ret != DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE) {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}

			// EAID,DAID取得
			string filter_info = DecryptUpdateInfo(fileName);
			// The entry is stored even when decoding yields an empty string, which replaces any
			// earlier result for the same file name.
			informationDict[fileName] = filter_info;
			// The default choice is the section with the highest version. It stays in place when
			// no current version is given or none matches, and is replaced below only when a
			// condition matches.
			applyConditionIndex[fileName] = GetLatestUpdaterIndex(filter_info);
			if (filter_info == "" || currentVersion1 == null) {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}

			int index = -1;
			string currentVersion = null;
			// Up to three installed versions are tried in order, and the first one that some
			// section applies to wins. Null entries never match because CheckInfoUpdateCondition
			// returns false for null.
			foreach (string version in new[] { currentVersion1, currentVersion2, currentVersion3 }) {
				if (CheckInfoUpdateCondition(filter_info, version, out index)) {
					currentVersion = version;
					break;
				}
			}
			if (currentVersion == null) {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}
			applyConditionIndex[fileName] = index;

			// バージョン取得
			string verstr = GetVersionFromInformation(filter_info, index);
			if (verstr == "") {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}

			// A match requires the current version to be below (less) or at most (or_less) the
			// section's version. So compareRet here is 1 or 0, and getOnly only decides whether
			// the disclaimer file is written.
			var compareRet = CompareVersion(verstr, currentVersion);
			if (getOnly == false) {
				// さらに最書き換えを残す場合は更新
				if (compareRet >= 0 && discFileName != null) {
					string dispDisclaimer = GetDisclaimerFromInformation(filter_info, index);
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(discFileName)));
					// Encoding.Unicode writes UTF-16 with a byte-order mark, which
					// GetDisclaimerStringsFromFile relies on to detect the encoding when reading
					// it back.
					File.WriteAllText(discFileName, dispDisclaimer, Encoding.Unicode);
				}
			}
			// バージョンチェック
			if (compareRet > 0) {
				return VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE;
			}
			else if (compareRet == 0) {
				return VERSION_COMPARE_RESULT.SAME_VERSION;
			}
			else {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}
		}

		// バージョン文字列 ("1.0.2.0", マウス・キーボードの "1.0.0.B" など) の各部を16進数として比べる (10進数の部分も大小の順は同じ)。a が新しければ 1、同じなら 0、古ければ -1
		protected static int CompareVersion(string a, string b)
		{
			string[] pa = a.Trim().Split('.');
			string[] pb = b.Trim().Split('.');
			for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++) {
				long va = i < pa.Length && long.TryParse(pa[i], System.Globalization.NumberStyles.HexNumber, null, out long x) ? x : 0;
				long vb = i < pb.Length && long.TryParse(pb[i], System.Globalization.NumberStyles.HexNumber, null, out long y) ? y : 0;
				if (va != vb) {
					return va > vb ? 1 : -1;
				}
			}
			return 0;
		}

		// 情報を [update] ごとの区切りに分け、各区切りの <tag>value</tag> を順に取り出す
		protected static List<List<KeyValuePair<string, string>>> GetUpdateSections(string info)
		{
			// Lines before the first [update] are ignored, including the header key lines. Tags on
			// the same line as [update] still belong to the new section. Each value must open and
			// close on one line, because the text is split on '\n'. Values are HTML-decoded, so
			// "&amp;" becomes "&".
			var sections = new List<List<KeyValuePair<string, string>>>();
			foreach (string line in info.Split('\n')) {
				string text = line.Trim();
				if (text.StartsWith("[update]")) {
					sections.Add(new List<KeyValuePair<string, string>>());
					text = text.Substring("[update]".Length);
				}
				if (sections.Count == 0) {
					continue;
				}
				foreach (Match match in Regex.Matches(text, @"<(\w+)>(.*?)</\1>")) {
					sections[sections.Count - 1].Add(new KeyValuePair<string, string>(match.Groups[1].Value, WebUtility.HtmlDecode(match.Groups[2].Value)));
				}
			}
			return sections;
		}

		// 指定したインデックスの区切りで、指定したタグの値をすべて取得する
		protected static List<string> GetSectionValues(string info, int index, string tag)
		{
			var sections = GetUpdateSections(info);
			var result = new List<string>();
			// An index outside the list, including -1, yields an empty list rather than an
			// exception.
			if (0 <= index && index < sections.Count) {
				foreach (var item in sections[index]) {
					if (item.Key == tag) {
						result.Add(item.Value);
					}
				}
			}
			return result;
		}

		// アップデート処理のキャンセル
		public void CancelUpdating()
		{
			// If no download is running, the request remains pending and the next GetUrlFile call
			// returns DOWNLOAD_CANCELED without downloading.
			cancelTokenSource.Cancel();
		}

		// 情報ファイルから指定したキーを持つ文章を取得する
		protected string GetKeyValueFromString(string source, string key)
		{
			// The first line containing the key anywhere is returned with every occurrence of the
			// key removed and "\n" appended. This is why callers strip '\n' and '\r' from the
			// result.
			String[] temp = source.Split('\n');
			foreach (string substr in temp) {
				if (substr.Contains(key)) {
					return substr.Replace(key, "") + "\n";
				}
			}
			return "";
		}

		// 先頭のキー行 (__eaid, __daid, __digest) を改行ごと取り出す。本文はその直後から始まる
		protected byte[] GetBodyByteFromBytes(byte[] source)
		{
			// Each line is tested from its first byte up to the next CR or LF. Every line
			// containing one of the three keys is copied with its line ending, and the first line
			// without a key ends the scan. The returned length is used as the offset of the body.
			byte CR = (byte)'\r';
			byte LF = (byte)'\n';
			bool newLineStartFlag = true;
			List<byte> mixedList = new List<byte>();

			for (int i = 0; i < source.Length; ++i) {
				if (newLineStartFlag == false) {
					mixedList.Add(source[i]);
					if (source[i] == LF) {
						newLineStartFlag = true;
					}
				}
				else if (source[i] != LF) {
					int endIndex = i;
					for (; endIndex < source.Length && source[endIndex] != CR && source[endIndex] != LF; endIndex++) { }
					if (GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strEaidKey) == "" &&
						GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strDaidKey) == "" &&
						GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strDigestKey) == "") {
						break;
					}
					newLineStartFlag = false;
					mixedList.Add(source[i]);
				}
			}
			return mixedList.ToArray();
		}

		/// <summary>
		/// With ECB mode and no padding, the input length must be a multiple of 16 bytes or
		/// TransformFinalBlock throws. Any padding bytes added by the encoder stay in the decoded
		/// UTF-8 string.
		/// </summary>
		protected string DecryptAes128Ecb(byte[] encrypted, byte[] key)
		{
			var AES = new System.Security.Cryptography.RijndaelManaged();
			AES.Key = key;
			AES.Mode = System.Security.Cryptography.CipherMode.ECB;
			AES.Padding = System.Security.Cryptography.PaddingMode.None;
			string decrypted;
			System.Security.Cryptography.ICryptoTransform decryptor = AES.CreateDecryptor();
			decrypted = System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
			AES.Clear();

			return decrypted;
		}

		protected enum EAID_TYPE
		{
			EAID_NONE = 0,
			EAID_3DES = 1,
			EAID_AES = 2,
			EAID_INVALID = 3
		}
		protected enum DAID_TYPE
		{
			DAID_NONE = 0,
			DAID_MD5 = 1,
			DAID_SHA1 = 2,
			DAID_INVALID = 3
		}


		/// <summary>
		/// Converts hexadecimal text two characters per byte. For example, "0aFF" becomes {0x0A,
		/// 0xFF}, and an odd length throws.
		/// </summary>
		protected static byte[] ToByteArray(string source)
		{
			const int charByteSize = 2;
			const int hexRadix = 16;
			if (source.Length % charByteSize != 0) {
				throw new ArgumentException($"{nameof(source)}のサイズが正しくありません");
			}
			var out1 = new byte[source.Length / charByteSize];
			for (int i = 0, j = 0; j < source.Length; i++, j += charByteSize) {
				out1[i] = Convert.ToByte(source[j..(j + charByteSize)], hexRadix);
			}
			return out1;
		}

		/// <summary>
		/// Returns lowercase hexadecimal: 32 characters for MD5 and 40 for SHA-1. For DAID_NONE it
		/// returns an empty string, so CheckDigest then passes only when the header had no __digest
		/// line.
		/// </summary>
		protected string MakeHash(string source, DAID_TYPE type)
		{
			StringBuilder sb = new StringBuilder();
			int result_length = 0;
			switch (type) {
				case DAID_TYPE.DAID_MD5:
					using (var md5 = System.Security.Cryptography.MD5.Create()) {
						byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(source));
						result_length = hashBytes.Length;

						foreach (byte hashByte in hashBytes) {
							sb.Append(hashByte.ToString("x2"));
						}
					}
					break;
				case DAID_TYPE.DAID_SHA1:
					using (var sha1 = System.Security.Cryptography.SHA1.Create()) {
						byte[] hashBytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(source));
						result_length = hashBytes.Length;

						foreach (byte hashByte in hashBytes) {
							sb.Append(hashByte.ToString("x2"));
						}
					}
					break;
				default:
					return "";
			}
			return sb.ToString();
		}
		protected bool CheckDigest(string body, DAID_TYPE type, string digest)
		{
			// The hash is taken over the decoded text re-encoded as UTF-8 and compared
			// case-sensitively, so the header digest must be lowercase hexadecimal.
			string bodyHash = MakeHash(body, type);
			return bodyHash == digest;
		}
		/// <summary>
		/// An empty return means the encryption type is unsupported or the digest did not match.
		/// Callers treat an empty string as having no information.
		/// </summary>
		protected string BodyDecryptor(byte[] encryptedBody, EAID_TYPE eaidType, DAID_TYPE daidType, string digest)
		{
			string un_digestBody = "";
			switch (eaidType) {
				case EAID_TYPE.EAID_NONE:
					un_digestBody = Encoding.UTF8.GetString(encryptedBody);
					break;
				case EAID_TYPE.EAID_3DES:
					return "";

				case EAID_TYPE.EAID_AES:
					un_digestBody = DecryptAes128Ecb(encryptedBody, Encoding.UTF8.GetBytes(EncryptKey));
					break;
				default:
					return "";
			}

			if (CheckDigest(un_digestBody, daidType, digest)) {
				return un_digestBody;
			}
			else {
				return "";
			}
		}

		protected string DecryptUpdateInfo(string path)
		{

			// ファイルから全バイト読み込み
			System.IO.FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			using var reader = new BinaryReader(stream);
			// The whole file is read into memory, with its length cast to int.
			byte[] part = reader.ReadBytes((int)stream.Length);
			stream.Close();

			// まずヘッダ部分を全部byte型のまま取ってくる
			byte[] header = GetBodyByteFromBytes(part);

			string head_str = Encoding.UTF8.GetString(header);

			// うまく読み込めなかった場合は終了
			if (header == null) {
				return "";
			}

			// The body is every byte after the key lines found by GetBodyByteFromBytes.
			byte[] decryptedBody = part[header.Length..part.Length];

			string digest = GetKeyValueFromString(head_str, strDigestKey);
			if (digest != "") {
				digest = digest.Replace("\n", "");
				digest = digest.Replace("\r", "");
			}

			// EAIDの取得とDAIDの取得
			EAID_TYPE eaidType = EAID_TYPE.EAID_INVALID;
			DAID_TYPE daidType = DAID_TYPE.DAID_INVALID;
			{
				string eaid = GetKeyValueFromString(head_str, strEaidKey).Replace("\n", "").Replace("\r", "");
				string daid = GetKeyValueFromString(head_str, strDaidKey).Replace("\n", "").Replace("\r", "");

				// EAIDとDAIDの有効性チェック 認めないものが見つかる、または取得できなかったら終了
				if (eaid == "") {
					return "";
				}
				for (int i = 0; i < eaidTypeId.Length; i++) {
					if (eaid == eaidTypeId[i]) {
						eaidType = (EAID_TYPE)i;
						break;
					}
				}
				if (daid != "") {
					for (int i = 0; i < daidTypeId.Length; i++) {
						if (daid == daidTypeId[i]) {
							daidType = (DAID_TYPE)i;
							break;
						}
					}
				}
				else {
					daidType = DAID_TYPE.DAID_NONE;
				}
				if (eaidType == EAID_TYPE.EAID_INVALID) {
					return "";
				}
				if (daidType == DAID_TYPE.DAID_INVALID) {
					return "";
				}
			}

			// 暗号解除処理はここから
			return BodyDecryptor(decryptedBody, eaidType, daidType, digest);
		}

		// 情報ファイルから指定したインデックスのバージョンを取得する
		protected string GetVersionFromInformation(string info, int index)
		{
			// If a section repeats the tag, the last value wins. An empty result makes
			// _getUpdaterAvailable report NO_UPDATE_REQUIRED.
			return GetSectionValues(info, index, "version").LastOrDefault() ?? "";
		}

		// 情報ファイルから指定したインデックスの情報URLを取得する
		protected string GetUrlFromInformation(string info, int index)
		{
			return GetSectionValues(info, index, "updateurl").LastOrDefault() ?? "";
		}

		// 情報ファイルから最新のアップデータのインデックスを取得する
		protected int GetLatestUpdaterIndex(string info)
		{
			// Ties keep the earlier section because the comparison is strict. For example,
			// versions 1.0.1, 1.0.3, 1.0.3 give index 1, and a text with no version tags gives -1.
			var sections = GetUpdateSections(info);
			string latest = "";
			int result_index = -1;
			for (int index = 0; index < sections.Count; index++) {
				foreach (var item in sections[index]) {
					if (item.Key == "version" && (result_index < 0 || CompareVersion(item.Value, latest) > 0)) {
						latest = item.Value;
						result_index = index;
					}
				}
			}
			return result_index;
		}

		// 情報ファイルから現在のバージョンと適応する条件を持つアップデータのインデックスを取得する
		protected bool CheckInfoUpdateCondition(string info, string current, out int index)
		{
			index = -1;
			if (current == null) {
				return false;
			}

			var sections = GetUpdateSections(info);
			// The first section in file order that applies wins, not the highest version. For
			// example, with current "1.0.1", a section for "1.0.0" fails "less" and a following
			// "1.0.2" section gives index 1. Any other updatecondition value never matches.
			for (int update_index = 0; update_index < sections.Count; update_index++) {
				string updateCondition = "";
				string version = "";
				foreach (var item in sections[update_index]) {
					if (item.Key == "updatecondition") {
						updateCondition = item.Value;
					}
					else if (item.Key == "version") {
						version = item.Value;
					}
				}
				index = update_index;
				// 現在のバージョンがアップデートのバージョン未満 (less) / 以下 (or_less) なら適用する
				if ((updateCondition == "less" || updateCondition == "") && CompareVersion(current, version) < 0) {
					return true;
				}
				if (updateCondition == "or_less" && CompareVersion(current, version) <= 0) {
					return true;
				}
			}
			index = -1;
			return false;
		}

		// 情報ファイルから指定したインデックスの免責事項部分を取得する
		protected string GetDisclaimerFromInformation(string info, int index)
		{
			string result = "";
			// An out-of-range index yields no text. Each updatelog value is followed by CRLF,
			// while releasenote_url values are appended without a separator.
			foreach (var item in GetUpdateSections(info).ElementAtOrDefault(index) ?? new List<KeyValuePair<string, string>>()) {
				if (item.Key == "updatelog") {
					result += item.Value;
					result += "\r\n";
				}
				if (item.Key == "releasenote_url") {
					result += item.Value;
				}
			}
			return result;
		}

		// 指定したファイルパスから免責事項を取得する
		protected string GetDisclaimerStringsFromFile(string disclaimerFilePath)
		{
			string str;
			using (FileStream fp = new FileStream(disclaimerFilePath, FileMode.Open, FileAccess.Read)) {
				// Byte-order-mark detection lets this read the UTF-16 file written by
				// _getUpdaterAvailable.
				using (StreamReader sr = new StreamReader(fp, null /* ビットオーダーマーク */, true)) {
					str = sr.ReadToEnd();
				}
			}

			string[] temp = str.Split('\n');
			string strResult = "";


			foreach (string substr in temp) {
				// A line is dropped if any of these words appears anywhere in it, not only as a
				// tag name.
				if (substr.Contains(strDigestKey) == false &&
					substr.Contains(strEaidKey) == false &&
					substr.Contains(strDaidKey) == false &&
					substr.Contains("version") == false &&
					substr.Contains("updateurl") == false &&
					substr.Contains("updatecondition") == false) {
					// Each [update] marker becomes a blank-line separator between sections.
					if ((substr.Contains("[update]"))) {
						strResult += "\r\n";
					}
					else {
						// The tag markup is removed by deleting the tag names and every '<', '>'
						// and '/' character in the line.
						string repstr = substr.Replace("updatelog", "");
						repstr = repstr.Replace("<", "");
						repstr = repstr.Replace(">", "");
						repstr = repstr.Replace("/", "");
						repstr = repstr.Replace("releasenote_url", "");
						strResult += repstr;
					}
				}
			}

			return strResult;
		}
	}
}
