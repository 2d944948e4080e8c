/*
 * Small independent extension helpers: bringing a window to the foreground through Win32 calls,
 * reading the HDR flag of a preset mode, dictionary upsert and get-or-create, a JSON round-trip
 * deep copy, a character count driven by UTF-8 lead bytes, and a TextBlock's non-public line
 * count. The SPI constants serve only ForceActivate, and the serializer options serve only
 * DeepCopy.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PCWidget.Utility
{
    public static class Extensions
    {
        /// <summary>
        /// SystemParametersInfo action codes, plus the flag that broadcasts the change.
        /// </summary>
        private static readonly uint SPI_SETFOREGROUNDLOCKTIMEOUT = 8193;
        private static readonly uint SPI_GETFOREGROUNDLOCKTIMEOUT = 8192;
        private static readonly uint SPIF_SENDCHANGE = 2;
        /// <summary>
        /// ReferenceHandler.Preserve writes $id and $ref markers, so object graphs with cycles
        /// survive the round trip.
        /// </summary>
        private static readonly JsonSerializerOptions deepCopyOptions = new()
        {
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            WriteIndented = true,
            ReferenceHandler = ReferenceHandler.Preserve
        };

        
        /// <summary>
        /// Forces a window to the top
        /// https://stackoverflow.com/questions/257587/bring-a-window-to-the-front-in-wpf
        /// </summary>
        /// <param name="window"></param>
        public static void ForceActivate(this Window window)
        {
            // pvAttr is the lock timeout applied during activation. zero receives the saved
            // timeout and is later used to restore it.
            ulong pvAttr = 0;
            ulong zero = 0;

            var activeThreadId = 0;
            // The return values, not the out arguments, are passed to AttachThreadInput as the two
            // thread ids.
            var activeProcessId = Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), out activeThreadId);
            var processId = 0;

            var hWnd = new WindowInteropHelper(window).Handle;
            var windowThreadProcessId = Win32API.GetWindowThreadProcessId(hWnd, out processId);

            // ForegroundLockTimeout が無効だと表示できないので、有効にしておく
            if (Win32API.AttachThreadInput((int)windowThreadProcessId, (int)activeProcessId, true))
            {
                // If this read fails, zero stays 0, and the restore below then sets a timeout of
                // 0.
                if(!Win32API.SystemParametersInfoA(SPI_GETFOREGROUNDLOCKTIMEOUT, 0, ref zero, 0))
                {
                    Logger.Current.Win32Error("SystemParametersInfo failed", Marshal.GetLastWin32Error());
                }

                if(!Win32API.SystemParametersInfoA(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, new IntPtr((long)pvAttr), SPIF_SENDCHANGE))
                {
                    Logger.Current.Win32Error("SystemParametersInfo failed", Marshal.GetLastWin32Error());
                }

                // Activation happens after the timeout change and before its restore, while the
                // two threads' input is attached.
                if(!Win32API.SetForegroundWindow(hWnd))
                {
                    Logger.Current.Win32Error("SetForegroundWindow failed", Marshal.GetLastWin32Error());
                }

                // ForegroundLockTimeout の設定を戻す
                if (!Win32API.SystemParametersInfoA(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, new IntPtr((long)zero), SPIF_SENDCHANGE))
                {
                    Logger.Current.Win32Error("SystemParametersInfo failed", Marshal.GetLastWin32Error());
                }

                // Detaching happens in the same branch, so the threads share input only for the
                // duration of the switch.
                if (!Win32API.AttachThreadInput((int)windowThreadProcessId, (int)activeProcessId, false))
                {
                    Logger.Current.Win32Error("AttachThreadInput failed", Marshal.GetLastWin32Error());
                }
            }
            else
            {
                // Without the attachment, the timeout is left untouched and activation is tried
                // once directly.
                Logger.Current.Win32Error("AttachThreadInput failed", Marshal.GetLastWin32Error());
                if(!Win32API.SetForegroundWindow(hWnd))
                {
                    Logger.Current.Win32Error("SetForegroundWindow failed", Marshal.GetLastWin32Error());
                }
            }
            // Setting Topmost and then clearing it raises the window to the top of the z-order
            // without leaving it always on top.
            window.Topmost = true;
            window.Topmost = false;
        }

        /// <summary>
        /// PRESET_MODESがHDRかどうか
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsHdr(this PRESET_MODES value)
        {
            // Reads MonitorPresetModeAttribute from the enum field. A member without the attribute
            // counts as not HDR.
            var presetModeAttribute =
                value.GetType().GetField(value.ToString()).GetCustomAttribute(typeof(MonitorPresetModeAttribute))
                    as MonitorPresetModeAttribute;
            return presetModeAttribute is not null && presetModeAttribute.DynamicRange == MonitorDynamicRange.HDR;
        }
        
        public static void AddOrUpdate<T,V>(this Dictionary<T,V> source,T key,V val)
        {
            // TryAdd fails only for an existing key, which is then overwritten. A null key throws.
            if(!source.TryAdd(key,val))
            {
                source[key] = val;
            }
        }
        
        /// <summary>
        /// 同じキーがあればその値を、なければ新しい値を追加して値を返す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static V GetValueOrNewValue<T,V>(this IDictionary<T,V> source, T key) where V : new()
        {
            // On a miss, the new V is both stored and returned, so later calls with the same key
            // get the stored value.
            if(!source.TryGetValue(key,out V? val))
            {
                val = new();
                source.Add(key, val);
            }

            return val;
        }
        /// <summary>
        /// シリアライズ時に無条件で循環参照が起こるオブジェクトのディープコピー
        /// PreserveReferenceHandlerを使っているために効率悪そう…
        /// https://learn.microsoft.com/ja-jp/dotnet/standard/serialization/system-text-json/preserve-references?pivots=dotnet-5-0
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        public static T? DeepCopy<T>(this T src)
        {
            // Copies by serialising to JSON and reading it back, so only members that
            // System.Text.Json handles are carried over. A null src comes back as null.
            var str = JsonSerializer.Serialize(src,deepCopyOptions);
            return JsonSerializer.Deserialize<T>(str,deepCopyOptions);
        }

        /// <summary>
        /// バイト数ではなく文字数を返す
        /// maxCharacterSize = 4は半角4文字、多くの日本語全角文字は2文字として返す
        /// maxCharacterSize = 3は半角4文字、多くの日本語全角文字は3文字として返す
        /// ※引数のsの長さが文字数を超えることはありません
        /// </summary>
        /// <param name="s"></param>
        /// <param name="maxCharacterSize">どのくらい文字数が減るかを決める指標の調整用</param>
        /// <returns></returns>
        public static int GetUTF8Length(this string s, int maxCharacterSize = 4)
        {
            int length = 0;
            int charactorIndex = 0;

            // Counts by stepping over the bytes one lead byte at a time. For "a" followed by a
            // 3-byte character there are 4 bytes, taken in steps of 1 and 3, giving a length of 2.
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            while (charactorIndex < bytes.Length)
            {
                int charaSize = GetUTF8CharacterSize(bytes[charactorIndex],maxCharacterSize);
                length++;
                charactorIndex += charaSize;
            }

            return length;
        }

        /// <summary>
        /// 1文字目のバイト情報から、文字のバイト数を返す
        /// maxCharacterSize = 4は半角4文字、多くの日本語全角文字は2文字として返す
        /// maxCharacterSize = 3は半角4文字、多くの日本語全角文字は3文字として返す
        /// </summary>
        /// <param name="firstCharacterData"></param>
        /// <param name="maxCharacterSize">どのくらい文字数が減るかを決める指標の調整用</param>
        public static int GetUTF8CharacterSize(this byte firstCharacterData, int maxCharacterSize = 4)
        {
            // A lead byte with the top bit clear is ASCII and always counts as one byte.
            bool isASCII = !Convert.ToBoolean(firstCharacterData & 128); //ASCII文字は数えないで返す
            int characterByteSize = 0;
            if (isASCII)
            {
                characterByteSize = 1;
            }
            else
            {
                // Counts leading 1 bits from bit 7 down to bit maxCharacterSize, so a step is at
                // most 8 - maxCharacterSize bytes. With the default 4, a 1110xxxx lead gives 3.
                // With 6, only bits 7 and 6 are checked, so it gives 2 and the leftover 10xxxxxx
                // byte counts as another character.
                for (int i = 7; i >= maxCharacterSize; i--)
                {
                    if (Convert.ToBoolean(firstCharacterData & (1 << i)))
                        characterByteSize++;
                    else
                        break;
                }
            }

            return characterByteSize;
        }

        /// <summary>
        /// TextBlockの行数を返す
        /// </summary>
        /// <param name="textBlock"></param>
        /// <returns></returns>
        public static int LineCount(this TextBlock textBlock)
        {
            // Reads TextBlock's non-public LineCount property through reflection. If the property
            // is missing or its value is not an int, 0 is returned.
            object count = typeof(TextBlock)
                .GetProperty("LineCount", BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.NonPublic)
                ?.GetValue(textBlock);
            if (count is int) return (int)count;
            return 0;
        }
    }
}
