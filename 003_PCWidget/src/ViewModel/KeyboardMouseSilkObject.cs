/*
 * Holds what is drawn for one key or mouse button: an identifying enum, a silk type, an image or
 * mouse button image, up to four text parts, alternate text and a language. Property setters raise
 * change notifications, and a changed SilkEnum also raises SilkEnumChanged with the new value.
 * SilkLabel joins the text parts for display and ToString. The constructor can register the object
 * with KeyboardMouseSilkObjects under its enum and language.
 */
using System;
using System.Windows;
using System.Windows.Media;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// キーボードやマウスの刻印オブジェクト
    /// </summary>
    /// <example>
    /// キーボード画像に配置する表示オブジェクトとして使います。
    /// コントローラ画像に配置する表示オブジェクトとしても使います。
    /// </example>
    public class KeyboardMouseSilkObject : ObservableObject
    {
        /// <summary>
        /// キーの列挙型と2コードキーの列挙型
        /// </summary>
        private Enum silkEnum;
        /// <summary>
        /// キーの列挙型と2コードキーの列挙型へのゲッター
        /// </summary>
        public Enum SilkEnum
        {
            get => silkEnum;
            set
            {
                // SilkEnumChanged fires only when SetProperty reports a change, so assigning the
                // same enum again raises nothing.
                if (SetProperty(ref silkEnum, value))
                {
                    SilkEnumChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// キーの列挙型と2コードキーの列挙型が変わった事を通知する
        /// </summary>
        public event EventHandler<Enum>? SilkEnumChanged;

        /// <summary>
        /// 刻印の種類
        /// </summary>
        private SILK_TYPES silkType;
        /// <summary>
        /// 刻印の種類（マウスコントローラ利用）
        /// </summary>
        public SILK_TYPES SilkType
        {
            get => silkType;
            // The setter is protected, so outside code fixes the type only through the
            // constructor.
            protected set => SetProperty(ref this.silkType, value);
        }

        /// <summary>
        /// 刻印の画像
        /// </summary>
        private ImageSource? silkImage;
        /// <summary>
        /// 刻印の画像へのゲッターとセッター
        /// </summary>
        public ImageSource? SilkImage
        {
            get => silkImage;
            set => SetProperty(ref silkImage, value);
        }

        /// <summary>
        /// 刻印の文字列
        /// </summary>
        private string? silkString;
        /// <summary>
        /// 刻印の文字列へのゲッターとセッター
        /// </summary>
        public string? SilkString
        {
            get => silkString;
            set => SetProperty(ref silkString, value);
        }
        /// <summary>
        /// 刻印の文字列1
        /// </summary>
        private string? silkString1;
        /// <summary>
        /// 刻印の文字列1へのゲッターとセッター
        /// </summary>
        public string? SilkString1
        {
            get => silkString1;
            set => SetProperty(ref silkString1, value);
        }
        /// <summary>
        /// 刻印の文字列2
        /// </summary>
        private string? silkString2;
        /// <summary>
        /// 刻印の文字列2へのゲッターとセッター
        /// </summary>
        public string? SilkString2
        {
            get => silkString2;
            set => SetProperty(ref silkString2, value);
        }
        /// <summary>
        /// 刻印の文字列3
        /// </summary>
        private string? silkString3;
        /// <summary>
        /// 刻印の文字列3へのゲッターとセッター
        /// </summary>
        public string? SilkString3
        {
            get => silkString3;
            set => SetProperty(ref silkString3, value);
        }

        /// <summary>
        /// マウスボタンの画像
        /// </summary>
        private MouseButtonImageContents? imageContents;
        /// <summary>
        /// マウスボタンの画像へのゲッターとセッター
        /// </summary>
        /// <remarks>
        /// キーボードでは利用しない
        /// </remarks>
        public MouseButtonImageContents? ImageContents
        {
            get => imageContents;
            set => SetProperty(ref imageContents, value);
        }

        /// <summary>
        /// 画像の代替文字列
        /// </summary>
        private string? imageAlt;
        /// <summary>
        /// 画像の代替文字列へのゲッターとセッター
        /// </summary>
        /// <remarks>
        /// アクセシビリティとIMEコントローラ用に設置
        /// </remarks>
        public string? ImageAlt
        {
            get => imageAlt;
            set => SetProperty(ref imageAlt, value);
        }

        /// <summary>
        /// 言語
        /// </summary>
        private MULTI_LANGUAGE multiLanguage;
        /// <summary>
        /// 言語へのゲッターとセッター
        /// </summary>
        public MULTI_LANGUAGE MultiLanguage {
            get => multiLanguage;
            set => SetProperty(ref multiLanguage, value);
        }

        /// <summary>
        /// 刻印表示文字列
        /// </summary>
        public string? SilkLabel
        {
            // Computed on every read; none of the setters here raises a change for SilkLabel
            // itself.
            get
            {
                // When any of SilkString1 to SilkString3 has text, all four strings are joined in
                // order. For example, "Fn" with "A" and two empty parts gives "FnA"; null parts
                // join as empty.
                if (!(string.IsNullOrEmpty(SilkString1) && string.IsNullOrEmpty(SilkString2) && string.IsNullOrEmpty(SilkString3)))
                {
                    return SilkString + SilkString1 + SilkString2 + SilkString3;
                }
                // With only SilkString set, it stands alone unless an image or button image
                // exists, in which case the alternate text is appended, e.g. empty plus "Volume"
                // gives "Volume".
                return ImageContents == null && SilkImage == null ? SilkString : SilkString + imageAlt;
            }
        }

        /// <summary>
        /// キーボードに表示するオブジェクトを作成する
        /// </summary>
        /// <param name="silkEnum">表示オブジェクトの一意となる列挙型のメンバ</param>
        /// <param name="silkType">刻印表示の種類</param>
        /// <param name="imageContents">マウスボタン刻印の画像</param>
        /// <returns>キーボードの表示オブジェクトのインスタンス</returns>
        public KeyboardMouseSilkObject(Enum silkEnum, SILK_TYPES silkType, bool isSetSilkObject = true, MouseButtonImageContents? imageContents = null, MULTI_LANGUAGE language = MULTI_LANGUAGE.US)
        {
            // Fields are assigned directly so no change notifications fire during construction.
            this.silkType = silkType;
            this.silkEnum = silkEnum;
            this.imageContents = imageContents;
            this.multiLanguage = language;
            // Passing false leaves the object unregistered, as MiniKeyboardSilkObject does.
            if (isSetSilkObject)
            {
                KeyboardMouseSilkObjects.SetSilkObject(silkEnum, this, language);
            }
        }

        /// <summary>
        /// 刻印表示文字列（ToString上書き用）
        /// </summary>
        public override string? ToString() => SilkLabel;
    }
}
