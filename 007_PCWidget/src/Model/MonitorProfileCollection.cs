/*
 * Saves the MonitorSettings singleton to an XML MonitorProfile file and loads it back. Export
 * copies each setting into a MonitorProfile and serializes it. Import deserializes a file and
 * pushes each property back through the private <Name>_Changed handler on MonitorSettings, found
 * by reflection. Import skips excluded items and items whose Link accessor is non-null. IsImpoting
 * stays true while Import runs. HasGrayOut is set to true once at least one item is applied. Both
 * methods signal failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace PCWidget.Model
{
	/// <summary>
	/// モニター側のプロファイルリスト
	/// </summary>
	public class MonitorProfileCollection
	{
		/// <summary>
		/// 現在のインスタンスを取得します。
		/// </summary>
		public static MonitorProfileCollection Current { get; } = new MonitorProfileCollection();

		/// <summary>
		/// 現在インポート処理中かを取得します。
		/// </summary>
		public bool IsImpoting { get; private set; }

		/// <summary>
		/// プロファイル情報を読み込み、設定します。
		/// </summary>
		/// <param name="fileName">プロファイルファイル名</param>
		public bool Import(string fileName)
		{
			// This is set before any work and cleared in the finally block, so it reads true only
			// while Import runs, including on the failure paths.
			IsImpoting = true;
			try
			{
				var serializer = new XmlSerializer(typeof(MonitorProfile));
				var profile = default(MonitorProfile);
				// Only XmlException is caught here; it leaves profile null, so the method takes
				// the failure branch below. Any other exception goes to the outer catch.
				try
				{
					using var reader = XmlReader.Create(fileName);
					profile = (MonitorProfile)serializer.Deserialize(reader);
				}
				catch (XmlException)
				{
				}

				if (profile != null)
				{
					// Applies one profile property by invoking its handler twice. The first call
					// runs with echoback disabled and sends the value to the device. The second
					// runs with the matching ManualGetting flag raised, so the property ends up
					// holding the sent value. The ManualGetting and Link names drop the last four
					// characters of the profile property name; for example, VolumeHeadphone
					// becomes VolumeHeadManualGetting.
					void Import(System.Reflection.PropertyInfo profileProperty)
					{
						// プロパティ名より、MonitorSettingsのプロパティが非同期で通知がくるハンドラ地点を取得
						var handler = MonitorSettings.Current.GetType().GetMethod(
							$"{profileProperty.Name}_Changed",
							System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
						// A property with no matching handler is skipped, and that setting is left
						// unchanged.
						if (handler != null)
						{
							// 一旦、MonitorSettingsへの変更通知を止める。
							// （言い方をかえると、装置側の変更通知を最期まで止める。）
							MonitorSettings.Current.DisableEchoback = true;

							// プロファイル情報からプロパティの値を取得
							var value = profileProperty.GetValue(profile);

							// プロパティハンドラに値を与えて装置側に送信
							handler.Invoke(MonitorSettings.Current, new[] { value });

							// 送信後にプロパティ側に指定値が設定されるが、これは装置側に送信済みの値を上書きしてしまう。
							// このため、「Gettingしない」を示すManualGettingを一瞬だけtrueにして、装置から来る通知を捨てる処理に分岐させる
							var manualGetting = MonitorSettings.Current.GetType().GetProperty($"{profileProperty.Name.Remove(profileProperty.Name.Length - 4)}ManualGetting");
							// This must come after the first Invoke and before the second, so that
							// only the second call takes the ManualGetting branch.
							manualGetting.SetValue(MonitorSettings.Current, true);

							// プロパティ側に装置送信済みの値を再設定する
							handler.Invoke(MonitorSettings.Current, new[] { value });

							// The flag is cleared right after the second Invoke, so later
							// notifications from the device are handled normally again.
							manualGetting.SetValue(MonitorSettings.Current, false);

							// 装置への変更通知を再び有効にする。
							MonitorSettings.Current.DisableEchoback = false;
						}
					}
					// これらの項目はPC-Widget側にGrayOut機能がないので、取り込みを行いません。
					var exceptions = new[] {
						"Mute"           // 本体の内蔵スピーカー
                        , "Volume"         // 同上
                        , "ControlForHdmi" // 対象外デバイスだと使用不可
                        , "AutoSelect"     // Gray Outステートが未考慮
                        , "ModelSeries"    // 仕向けチェックは実施しない
                    };

					// ヘッドセットの音量設定は、SoundProfileが優先に動作しないと都合が悪いので個別に指定の順番指定
					Import(profile.GetType().GetProperty("VolumeHeadphone"));

					// 残りのプロパティの取込
					var monitorSettings = MonitorSettings.Current;
					// VolumeHeadphone is not in the exclusion list, so the loop applies it a
					// second time when its Link value is null.
					var properties = profile.GetType().GetProperties();
					foreach (var profileProperty in properties)
					{
						// プロパティ名より、MonitorSettingsのプロパティが非同期で通知がくるハンドラ地点を取得
						var handler = monitorSettings.GetType().GetMethod(
							$"{profileProperty.Name}_Changed",
							System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
						if (handler != null)
						{
                            // 除外項目か？
                            if (exceptions.Contains(profileProperty.Name)) { continue; }

							// Gray out判定用のアクセサを取得
							var link = monitorSettings.GetType().GetProperty($"{profileProperty.Name.Remove(profileProperty.Name.Length - 4)}Link");

							// グレイアウト状態がOFFであれば、取込を実施
							if (link.GetValue(monitorSettings) == null)
							{
								// HasGrayOut is only ever set to true here; Import never resets
								// it, so it can still be true from an earlier import.
								Import(profileProperty);

								// プロファイルありと「ほぼ無い相当」のためのフラグを設定。
								HasGrayOut = true;
							}
						}
					}
					System.Diagnostics.Debug.WriteLine("Imported of Profile!");
					// True means the file deserialized to a profile, even if every property was
					// excluded or grayed out.
					return true;
				}
				else
				{
					// Reached when the XmlException catch above left profile null, or when
					// Deserialize returned null.
					System.Diagnostics.Debug.WriteLine("Import of Profile failed!");
				}
			}
			catch (Exception e)
			{
				// Any exception from reflection or from a handler ends up here; settings applied
				// before the failure stay applied.
				System.Diagnostics.Debug.WriteLine("Import of Profile failed!" + e);
			}
			finally
			{
				IsImpoting = false;
			}
			return false;
		}

		/// <summary>
		/// ガンマ/色温度プロファイル情報をファイルに保存します。
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Export(string fileName)
		{
			// Reads the current value of every setting, including those that Import skips, such as
			// Mute, Volume and ModelSeries.
			var monitorSettings = MonitorSettings.Current;

			var profile = new MonitorProfile()
			{
				ModelSeries = monitorSettings.ModelSeries,
				Mute = monitorSettings.Mute,
				Volume = monitorSettings.Volume,
				VolumeHeadphone = monitorSettings.VolumeHeadphone,
				KvmSwitch1 = monitorSettings.KvmSwitch1,
				KvmSwitch2 = monitorSettings.KvmSwitch2,
				UsbCharge = monitorSettings.UsbCharge,
				DdcCi = monitorSettings.DdcCi,
				EcoMode = monitorSettings.EcoMode,
				TextMagnification = monitorSettings.TextMagnification,
				Talkback = monitorSettings.Talkback,
				AutoSelect = monitorSettings.AutoSelect,
				DpVersionNumber = monitorSettings.DpVersionNumber,
				ControlForHdmi = monitorSettings.ControlForHdmi,
				PowerLed = monitorSettings.PowerLed,
				RearLighting = monitorSettings.RearLighting,
				Language = monitorSettings.Language,
				OsdTimeout = monitorSettings.OsdTimeout,
				Transparency = monitorSettings.Transparency,
				AutoPictureMode = monitorSettings.AutoPictureMode,
				PresetModesIndex = monitorSettings.PresetModesIndex,
				FrameRateCounter = monitorSettings.FrameRateCounter,
				AdaptiveSyncVrr = monitorSettings.AdaptiveSyncVrr,
				ResponseTime = monitorSettings.ResponseTime,
				BlackEqualizer = monitorSettings.BlackEqualizer,
				CrossHairSwitch = monitorSettings.CrossHairSwitch,
				CrossHairIndex = monitorSettings.CrossHairIndex,
				TimerIndex = monitorSettings.TimerIndex,
				TimerSwitch = monitorSettings.TimerSwitch,
				Brightness = monitorSettings.Brightness,
				Contrast = monitorSettings.Contrast,
				Sharpness = monitorSettings.Sharpness,
				Hue = monitorSettings.Hue,
				Saturation = monitorSettings.Saturation,
				Gamma = monitorSettings.Gamma,
				AspectRatio = monitorSettings.AspectRatio,
				LocalDimming = monitorSettings.LocalDimming,
				DynamicContrast = monitorSettings.DynamicContrast,
				ColorTemperatureIndex = monitorSettings.ColorTemperatureIndex,
				ColorTemperatureR = monitorSettings.ColorTemperatureR,
				ColorTemperatureG = monitorSettings.ColorTemperatureG,
				ColorTemperatureB = monitorSettings.ColorTemperatureB
			};

			if (profile != null)
			{
				try
				{
					// FileMode.Create truncates an existing file, and FileShare.None blocks other
					// opens until this stream is disposed.
					using var xmldata = System.IO.File.Open(
						fileName,
						System.IO.FileMode.Create,
						System.IO.FileAccess.Write,
						System.IO.FileShare.None);

					var settings = new XmlWriterSettings
					{
						Indent = true
					};

					// The using declarations dispose in reverse order at the end of the try block,
					// so the XmlWriter flushes before the file stream closes.
					using var xmlWriter = XmlWriter.Create(xmldata, settings);
					var serializer = new XmlSerializer(typeof(MonitorProfile));
					serializer.Serialize(xmlWriter, profile);

					// Disposal runs as this return leaves the block. If flushing throws there, the
					// catch below runs and the method returns false instead.
					return true;
				}
				catch (Exception e)
				{
					System.Diagnostics.Debug.WriteLine("Export of Gamma failed!");
				}

			}
			// Reached only through the catch above, since profile is always assigned a new object.
			return false;
		}

		/// <summary>
		/// プロファイル情報を読み込んだ際に、Grayアウトでない設定を読み込みを行ったかを取得または設定します。
		/// true時はグレイアウトでない設定の読み込みを行った状態。
		/// false時はグレイアウトでない設定を読み込まなかった状態で、読み込んだ内容はGrayアウトだった模様。
		/// </summary>
		public bool HasGrayOut { get; set; }
	}
}
