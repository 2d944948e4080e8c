/*
 * Defines the base key layout record and the label items drawn on a key. KeyLayoutInfo holds a
 * key's numeric code, the name of the enum type it came from, its display sizes, its target device
 * and an observable list of KeyLabelInfo. Its JSON attributes let System.Text.Json round-trip the
 * base, keyboard and mouse types with a type discriminator. SetParam copies one layout into
 * another in place, and ToString joins the labels, which also supplies NarratorName. KeyLabelInfo
 * pairs label text with an optional frozen image loaded from application resources and a top
 * margin.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// キーボードのレイアウト情報
    /// </summary>
    [System.Text.Json.Serialization.JsonDerivedType(typeof(KeyLayoutInfo), "base")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(KeyboardLayoutInfo), "keyboardKeyLayoutInfo")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(MouseLayoutInfo), "mouseLayoutInfo")]
    public class KeyLayoutInfo : Utility.ObservableObject
    {
        /// <summary>
        /// Records which enum type KeyCode was converted from, since KeyCode holds only the number.
        /// </summary>
        private string _valueTypeName;
        private KEYSIZE _keySize;
        private KEYSIZE _assignKeySize;
        private KeybindDeviceType _targetDevice;

        /// <summary>
        /// Starts with an empty label list, so ToString and SetParam have a collection to work on.
        /// </summary>
        public KeyLayoutInfo()
        {
            KeyLabels = new BulkObservableCollection<KeyLabelInfo>();
        }


        /// <summary>
        /// ラベルを指定するコンストラクタ
        /// </summary>
        /// <param name="keyLabels">キーボードのラベル</param>
        public KeyLayoutInfo(IEnumerable<KeyLabelInfo> keyLabels)
        {
            KeyLabels = new BulkObservableCollection<KeyLabelInfo>(keyLabels);
        }

        public KeyLayoutInfo(Enum keycode, IEnumerable<KeyLabelInfo> keyLabels, KeybindDeviceType targetDevice,
            KEYSIZE keySize = KEYSIZE.KEY36, KEYSIZE assignKeySize = KEYSIZE.KEY_E28,
            Orientation labelOrientation = Orientation.Horizontal) : this(keyLabels)
        {
            #region キーの大きさ
            // Stores the namespace-qualified type name, for example that of STANDARD_KEY for a
            // standard key.
            ValueTypeName = keycode.GetType().FullName;
            // Convert.ToUInt16 keeps codes above 255, which one byte could not hold, so KeyCode
            // is a ushort.
            KeyCode = Convert.ToUInt16(keycode);
            KeySize = keySize;
            AssignKeySize = assignKeySize;
            KeyLabelOrientation = labelOrientation;
            TargetDevice = targetDevice;
            #endregion
        }

        /// <summary>
        /// キーボードの型
        /// </summary>
        public string ValueTypeName
        {
            get => _valueTypeName;
            set => SetProperty(ref _valueTypeName, value);
        }

        /// <summary>
        /// キーボードキーコード
        /// </summary>
        /// <remarks>1バイトじゃ足りなかったのでushort</remarks>
        public ushort KeyCode { set; get; }

        /// <summary>
        /// キーの大きさ
        /// </summary>
        /// <remarks>個別のキーの大きさ -> KEY36等</remarks>
        public KEYSIZE KeySize
        {
            get => _keySize;
            set => SetProperty(ref _keySize, value);
        }

        /// <summary>
        /// アサイン用キーの大きさ
        /// </summary>
        /// <remarks>個別のキーの大きさ -> KEY_E28等</remarks>
        public KEYSIZE AssignKeySize
        {
            get => _assignKeySize;
            set => SetProperty(ref _assignKeySize, value);
        }

        /// <summary>
        /// ターゲットとなるデバイス
        /// </summary>
        public KeybindDeviceType TargetDevice
        {
            get => _targetDevice;
            set => SetProperty(ref _targetDevice, value);
        }

        /// <summary>
        /// 簡易レイアウト情報(キートップまで)
        /// </summary>
        public BulkObservableCollection<KeyLabelInfo> KeyLabels { get; set; }

        public Orientation KeyLabelOrientation { get; set; }

        public string NarratorName => ToString();

        /// <summary>
        /// Copies into this instance instead of replacing it, and refills the existing label
        /// collection through ReplaceRange. KeyCode and KeyLabelOrientation are plain
        /// auto-properties, so their new values raise no change notification.
        /// </summary>
        public void SetParam(KeyLayoutInfo source)
        {
            ValueTypeName = source.ValueTypeName;
            KeyCode = source.KeyCode;
            KeySize = source.KeySize;
            AssignKeySize = source.AssignKeySize;
            TargetDevice = source.TargetDevice;
            KeyLabelOrientation = source.KeyLabelOrientation;
            KeyLabels.ReplaceRange(source.KeyLabels);
        }

        /// <summary>
        /// Converts an assign key size to a length: KEY_E28 gives 24 rather than 28, and the others
        /// match their suffix, such as KEY_E60 giving 60. Any size not listed, including KEY36 used
        /// as a default KeySize, returns 0.
        /// </summary>
        public static double GetAssignKeySize(KEYSIZE assignKeySize)
        {
            var result = 0d;
            switch (assignKeySize)
            {
                case View.KEYSIZE.KEY_E28:
                    result = 24d;
                    break;
                case View.KEYSIZE.KEY_E32:
                    result = 32d;
                    break;
                case View.KEYSIZE.KEY_E36:
                    result = 36d;
                    break;
                case View.KEYSIZE.KEY_E38:
                    result = 38d;
                    break;
                case View.KEYSIZE.KEY_E40:
                    result = 40d;
                    break;
                case View.KEYSIZE.KEY_E48:
                    result = 48d;
                    break;
                case View.KEYSIZE.KEY_E60:
                    result = 60d;
                    break;
                case View.KEYSIZE.KEY_E196:
                    result = 196d;
                    break;
            }

            return result;
        }

        public override string ToString()
        {
            // Joins each label's ToString with single spaces, so a null label text adds an empty
            // string; for example, labels "Ctrl" and "C" give "Ctrl C".
            return KeyLabels == null ? String.Empty : string.Join(' ', KeyLabels);
        }
    }

    public class KeyLabelInfo : Utility.ObservableObject
    {
        #region フィールド
        private string _label;
        private System.Windows.Media.ImageSource _source;
        #endregion

        #region 静的メソッド
        /// <summary>
        /// OnLoad reads the whole image at EndInit instead of keeping the source open, and Freeze
        /// makes the bitmap read-only and usable from other threads.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage GetImage(Uri uri)
        {
            var d = new System.Windows.Media.Imaging.BitmapImage();
            d.BeginInit();
            d.UriSource = uri;
            d.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            d.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat;
            d.EndInit();
            d.Freeze();
            return d;
        }

        /// <summary>
        /// Only the top edge is set; left, right and bottom are always 0.
        /// </summary>
        private static System.Windows.Thickness CreateMargin(double topMargin)
        {
            return new System.Windows.Thickness(0, topMargin, 0, 0);
        }

        #endregion
        public KeyLabelInfo()
        {
        }

        /// <summary>
        /// Every parameter is optional, so new KeyLabelInfo(String.Empty), as used for
        /// placeholders, gives an empty label, no image and a zero margin.
        /// </summary>
        public KeyLabelInfo(string label = null,
            string source = null, bool isDefaultView = false,
            double topMargin = 0.0)
        {
            Label = label;
            IsDefaultView = isDefaultView;
            Margin = CreateMargin(topMargin);
            if (!string.IsNullOrEmpty(source))
            {
                Source = GetImage(new Uri("pack://application:,,,/Resources/" + source + ".png"));
            }
        }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        /// <summary>
        /// Excluded from JSON, so a deserialized label has no image and IsImageItem stays false
        /// until Source is set again.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public System.Windows.Media.ImageSource Source
        {
            get => _source;
            set => SetProperty(ref _source, value);
        }

        ///  画像を所有しているか否か
        public bool IsImageItem => Source != null;
        
        public bool IsDefaultView { get; set; }

        public System.Windows.Thickness Margin { get; set; }

        public override string ToString()
        {
            return Label ?? String.Empty;
        }
    }
}
