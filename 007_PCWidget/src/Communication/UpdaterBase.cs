using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace PCWidget.Communication
{
	public class UpdaterBase
	{
		protected readonly HttpClient hClient = new HttpClient();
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

		protected string decryptedInformation = "";
		protected int applyConditionIndex;
		protected CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
		protected bool IsCanceled;

		public enum DOWNLOAD_STATUS_TYPE
		{
			DOWNLOAD_COMPLETE = 0,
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
			IsCanceled = false;
			// ダウンロード前のキャンセルを試行
			if (cancelTokenSource.IsCancellationRequested) {
				return DOWNLOAD_STATUS_TYPE.DOWNLOAD_CANCELED;
			}

			DOWNLOAD_STATUS_TYPE ret = DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE;
			var response = await hClient.GetAsync(url);

			if (!response.IsSuccessStatusCode) {
				return DOWNLOAD_STATUS_TYPE.DOWNLOAD_FAILED;
			}

			var totalBytes = response.Content.Headers.ContentLength;

			var temp = await response.Content.ReadAsStreamAsync();
			using (var contentStream = new System.IO.MemoryStream())
			{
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
						ProgressChanged?.Invoke(totalBytes.Value, totalBytes.Value, 1); // Forced to finish 
						continue;
					}

					// 読み取ったデータをファイルに出力
					await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead));

					totalBytesRead += bytesRead;
					readCount += 1;

					if (readCount % 50 == 0 || totalBytes == totalBytesRead) {
						double? progressPercentage = null;
						progressPercentage = (double)totalBytesRead / totalBytes.Value;
						ProgressChanged?.Invoke(totalBytes.Value, totalBytes.Value, progressPercentage);
					}
				} while (isMoreToRead);
				cancelTokenSource.Dispose();
				cancelTokenSource = new CancellationTokenSource();
				temp.Close();
				contentStream.Close();
			}

			return ret;
		}

		// 指定されたパスからファイルをダウンロードする
		async public Task<DOWNLOAD_STATUS_TYPE> StartDownloadUpdater(string updaterFileName)
		{
			string url = System.IO.Path.GetDirectoryName(updaterFileName) + "/" + System.IO.Path.GetFileNameWithoutExtension(updaterFileName) + ".xml";
			url = url.Replace(@"\", "/");
			return await GetUrlFile(url, System.IO.Path.GetTempPath() + Path.GetRandomFileName());
		}

		// アップデーターが存在するか調べる
		async protected Task<VERSION_COMPARE_RESULT> _getUpdaterAvailable(
			string url,
			string fileName,
			string currentVersion1,
			string currentVersion2 = null,
			string discFileName = null,
			bool getOnly = false)
		{
			// url作成
			url = System.IO.Path.GetDirectoryName(url) + "/" + System.IO.Path.GetFileNameWithoutExtension(url) + ".xml";
			url = url.Replace(@"\", "/");

			DOWNLOAD_STATUS_TYPE ret = DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE;

			// ダウンロード先パス
			string updateInfoPath = System.IO.Path.GetTempPath() + Path.GetRandomFileName() + ".xml";

			ret = await GetUrlFile(url, updateInfoPath);

			// download status failed
			if (ret != DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE) {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}

			// EAID,DAID取得
			decryptedInformation = DecryptUpdateInfo(updateInfoPath);
			if (!CheckInfoUpdateCondition(decryptedInformation, currentVersion1, out applyConditionIndex)) {
				if (applyConditionIndex < 0) {
					return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
				}
				if (!CheckInfoUpdateCondition(decryptedInformation, currentVersion2, out applyConditionIndex)) {
					return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
				}
			}

			string filter_info = decryptedInformation;

			// バージョン取得
			string verstr = GetVersionFromInformation(filter_info, applyConditionIndex);
			if (verstr == "") {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}


			var compareRet = VersionComparer.Version.Compare(verstr, currentVersion1);
			// まだアプリのバージョンが同じ場合はサイレントインストールに
			if (compareRet <= 0) {
				currentVersion2 = App.CustomProperties.GetProductVersion(App.ErHubProductID.PC_WIDGET);
				compareRet = VersionComparer.Version.Compare(verstr, currentVersion2);
			}
			if (getOnly == false) {
				// さらに最書き換えを残す場合は更新
				if (compareRet >= 0 && discFileName != null) {
					string dispDisclaimer = GetDisclaimerFromInformation(filter_info, applyConditionIndex);
					File.WriteAllText(discFileName, dispDisclaimer, Encoding.Unicode);
				}
			}
			// バージョンチェック
			if (compareRet > 0) {
				if (getOnly == false) {
					// 言語チェック
					bool isExist = System.IO.File.Exists(System.IO.Path.GetTempPath() + InzoneHub.AppShared.AppConsts.DATA_FOLDERNAME + @"\Language");
					var lng = App.Dependency.Locator.UserSetting.Model.Language;
					if (isExist == true) {
						// キャッシュがあるので外部指定で
						lng = System.IO.File.ReadAllText(System.IO.Path.GetTempPath() + InzoneHub.AppShared.AppConsts.DATA_FOLDERNAME + @"\Language");
					}
					// アップデータ取得
					string urlpath = GetUrlFromInformation(filter_info, applyConditionIndex);
					if (lng == "ja") {
						urlpath += @"_ja.exe";
					}
					else {
						urlpath += @"_en.exe";
					}

					ret = await GetUrlFile(urlpath, fileName);
					if (ret != DOWNLOAD_STATUS_TYPE.DOWNLOAD_COMPLETE) {
						return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
					}
				}
				return VERSION_COMPARE_RESULT.NEWER_VERSION_AVAILABLE;
			}
			else if (compareRet == 0) {
				return VERSION_COMPARE_RESULT.SAME_VERSION;
			}
			else {
				return VERSION_COMPARE_RESULT.NO_UPDATE_REQUIRED;
			}
		}

		// アップデート処理のキャンセル
		public void CancelUpdating()
		{
			cancelTokenSource.Cancel();
		}

		// 情報ファイルから指定したキーを持つ文章を取得する
		protected string GetKeyValueFromString(string source, string key)
		{
			String[] temp = source.Split('\n');
			foreach (string substr in temp) {
				if (substr.Contains(key)) {
					return substr.Replace(key, "") + "\n";
				}
			}
			return "";
		}

		protected byte[] GetBodyByteFromBytes(byte[] source)
		{
			byte CR = (byte)'\r';
			byte LF = (byte)'\n';
			bool newLineStartFlag = true;
			List<byte> mixedList = new List<byte>();

			for (int i = 0; i < source.Length; ++i) {
				if (newLineStartFlag == false) {
					mixedList.Add(source[i]);
					if ((source[i] == LF) || (source[i] == CR)) {
						newLineStartFlag = true;
					}
				}
				else if (source[i] != LF) {
					int endIndex = i;
					for (; endIndex < source.Length && source[endIndex] != CR && source[endIndex] != LF; endIndex++) { }
					if (GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strEaidKey) == "" &&
						GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strDaidKey) == "" &&
						GetKeyValueFromString(Encoding.UTF8.GetString(source, i, (endIndex - i)), strDigestKey) == "") {
						newLineStartFlag = false;
						mixedList.Add(source[i]);
					}
				}
			}
			return mixedList.ToArray();
		}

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
			string bodyHash = MakeHash(body, type);
			return bodyHash == digest;
		}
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
			byte[] part = reader.ReadBytes((int)stream.Length);
			stream.Close();

			// まずヘッダ部分を全部byte型のまま取ってくる
			byte[] header = GetBodyByteFromBytes(part);

			string head_str = Encoding.UTF8.GetString(header);

			// うまく読み込めなかった場合は終了
			if (header == null) {
				return "";
			}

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
				string eaid = GetKeyValueFromString(head_str, strEaidKey);
				string daid = GetKeyValueFromString(head_str, strDaidKey);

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
			String[] sources = info.Split('\n');
			int update_index = 0;
			int count = 1;
			string result = "";
			foreach (string source in sources) {
				if (source.IndexOf("[update]") == 0) {
					if (index == update_index) {
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(source);


						XmlNode itemNode = doc.ChildNodes[count];
						XmlNodeList childNodes = itemNode.ChildNodes;
						foreach (XmlNode childNode in childNodes) {
							string val = childNode.Name;
							if (val == "version") {
								result = childNode.InnerText;
							}
						}
						break;
					}
					update_index++;
				}
				count++;
			}

			return result;

		}

		// 情報ファイルから指定したインデックスの情報URLを取得する
		protected string GetUrlFromInformation(string info, int index)
		{
			String[] sources = info.Split('\n');
			int update_index = 0;
			int count = 1;
			string result = "";

			foreach (string source in sources) {
				if (source.IndexOf("[update]") == 0) {
					if (index == update_index) {

						XmlDocument doc = new XmlDocument();
						doc.LoadXml(source);
						result = "";
						XmlNode itemNode = doc.ChildNodes[count];
						XmlNodeList childNodes = itemNode.ChildNodes;
						foreach (XmlNode childNode in childNodes) {
							string val = childNode.Name;
							if (val == "updateurl") {
								result = childNode.InnerText;
							}
						}
						break;
					}
					update_index++;
				}
				count++;
			}
			return result;
		}

		// 情報ファイルから最新のアップデータのインデックスを取得する
		protected int GetLatestUpdaterIndex(string info)
		{
			String[] sources = info.Split('\n');
			string latest = "";
			int index = 0;
			int result_index = 0;

			foreach (string source in sources) {
				if (source.IndexOf("[update]") == 0) {
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(source);

					XmlNode itemNode = doc.ChildNodes[1];
					XmlNodeList childNodes = itemNode.ChildNodes;
					foreach (XmlNode childNode in childNodes) {
						string val = childNode.Name;
						if (val == "version") {
							latest = childNode.InnerText;
							result_index = index;
						}
						index++;
					}
				}
			}
			return result_index;
		}

		// 情報ファイルから現在のバージョンと適応する条件を持つアップデータのインデックスを取得する
		protected bool CheckInfoUpdateCondition(string info, string current, out int index)
		{
			if (current == null) {
				index = -1;
				return false;
			}

			index = -1;
			String[] sources = info.Split('\n');
			int update_index = 0;
			bool ret = false;
			foreach (string source in sources) {
				if (source.IndexOf("[update]") == 0) {
					string updateCondition = "";
					string version = "";
					index = update_index;

					XmlDocument doc = new XmlDocument();
					doc.LoadXml(source);

					int count = 0;
					XmlNode itemNode = doc.ChildNodes[1];
					XmlNodeList childNodes = itemNode.ChildNodes;
					foreach (XmlNode childNode in childNodes) {
						string val = childNode.Name;
						if (val == "updatecondition") {
							updateCondition = childNode.InnerText;
						}
						else if (val == "version") {
							version = childNode.InnerText;
						}

						count++;
					}
					// 1.0.1.0[update]
					if (-1 != VersionComparer.Version.Compare(version, current)) {
						break;
					}

					// 1.0.0.0以下
					if (updateCondition == "less" || updateCondition == "") {
						ret = true;
						break;
					}
					// 現在の1.0.0.0以下
					if (updateCondition == "or_less") {
						if (VersionComparer.Version.Compare(current, version) >= 0) {
							ret = true;
						}
						break;
					}
				}
				update_index++;
			}

			if (update_index == 0) {
				index = -1;
				return false;
			}
			return ret;
		}

		// 情報ファイルから指定したインデックスの免責事項部分を取得する
		protected string GetDisclaimerFromInformation(string info, int index)
		{
			string[] sources = info.Split('\n');
			int update_index = 0;
			int count = 1;
			string result = "";
			foreach (string source in sources) {
				if (source.IndexOf("[update]") == 0) {
					if (index == update_index) {

						XmlDocument doc = new XmlDocument();
						doc.LoadXml(source);
						XmlNode itemNode = doc.ChildNodes[count];
						XmlNodeList childNodes = itemNode.ChildNodes;
						foreach (XmlNode childNode in childNodes) {
							string val = childNode.Name;
							if (val == "updatelog") {
								result += childNode.InnerText;
								result += "\r\n";
							}
							if (val == "releasenote_url") {
								result += childNode.InnerText;
							}
						}
						break;
					}
					update_index++;
				}
				count++;
			}
			return result;
		}

		// 指定したファイルパスから免責事項を取得する
		protected string GetDisclaimerStringsFromFile(string disclaimerFilePath)
		{
			string str;
			using (FileStream fp = new FileStream(disclaimerFilePath, FileMode.Open, FileAccess.Read)) {
				using (StreamReader sr = new StreamReader(fp, null /* ビットオーダーマーク */, true)) {
					str = sr.ReadToEnd();
				}
			}

			string[] temp = str.Split('\n');
			string strResult = "";


			foreach (string substr in temp) {
				if (substr.Contains(strDigestKey) == false &&
					substr.Contains(strEaidKey) == false &&
					substr.Contains(strDaidKey) == false &&
					substr.Contains("version") == false &&
					substr.Contains("updateurl") == false &&
					substr.Contains("updatecondition") == false) {
					if ((substr.Contains("[update]"))) {
						strResult += "\r\n";
					}
					else {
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
