using PCWidget.Properties;
using PCWidget.ViewModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace PCWidget.View
{
    /// <summary>
    /// MouseAssign用定義クラス
    /// </summary>
    public class MouseAssign
    {
        /// <summary>
        /// 割当てタイプの定義
        /// </summary>
        [Flags]
        public enum ASSIGN_TYPE
        {
            /// <summary>
            /// 公開情報上の初期値は「基本機能を使用」だが実装上DEFAULT値を持つのはMOUSEであるためこの値となる
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_NONE", ResourceType = typeof(StringResources), Order = 4)]
            DISABLE = 0xF,

            /// <summary>
            /// 基本機能を使用
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MOUSE", ResourceType = typeof(StringResources), GroupName = "None", Order = 0)]
            DEFAULT = 0xF0,

            /// <summary>
            /// マウス動作
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MOUSE", ResourceType = typeof(StringResources), GroupName = "Mouse", Order = 1)]
            MOUSE = 0x00,

            /// <summary>
            /// キー入力
            /// </summary>
            [Display(Name = "STR_KEY_BUTTON_ASSIGNMENT_KEY", ResourceType = typeof(StringResources), GroupName = "Mouse", Order = 2)]
            KEYBOARD = 0x01,

            /// <summary>
            /// メディアキー
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MEDIA", ResourceType = typeof(StringResources), GroupName = "Mouse", Order = 3)]
            MEDIA = 0x02
        }
        /// <summary>
        /// 何が選択されているかを表す列挙型
        /// </summary>
        public enum MEDIA_SELECT_TYPE
        {
            /// <summary>
            /// 再生/一時停止
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE", ResourceType = typeof(StringResources), Order = 1)]
            PLAY_PAUSE = 0xCD,
            /// <summary>
            /// 停止
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_STOP", ResourceType = typeof(StringResources), Order = 2)]
            STOP = 0xB7,
            /// <summary>
            /// 前の曲
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_PREV", ResourceType = typeof(StringResources), Order = 3)]
            PRE_TRACK = 0xB6,
            /// <summary>
            /// 次の曲
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_NEXT", ResourceType = typeof(StringResources), Order = 4)]
            NEXT_TRACK = 0xB5,
            /// <summary>
            /// ミュート
            /// </summary>
			[Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_MUTE", ResourceType = typeof(StringResources), Order = 5)]
			MUTE = 0xE2,
            /// <summary>
            /// ボリューム上げ
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_VOL_UP", ResourceType = typeof(StringResources), Order = 6)]
            VOL_DEC = 0xE9,
            /// <summary>
            /// ボリューム下げ
            /// </summary>
			[Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN", ResourceType = typeof(StringResources), Order = 7)]
			VOL_NC = 0xEA,
        }

        /// <summary>
        /// マウス種別
        /// </summary>
        public enum MOUSE_SELECT_TYPE
        {
            /// <summary>
            /// 左クリック
            /// </summary>
            [Display(Name = "STR_MOUSE_BUTTON_L", ResourceType = typeof(StringResources), Order = 1)]
            LEFT = 0x01,
			/// <summary>
			/// 右クリック
			/// </summary>
			[Display(Name = "STR_MOUSE_BUTTON_R", ResourceType = typeof(StringResources), Order = 2)]
			RIGHT = 0x02,
            /// <summary>
            /// ホイールボタンクリック
            /// </summary>
			[Display(Name = "STR_MOUSE_BUTTON_SCLOLL", ResourceType = typeof(StringResources), Order = 3)]
			MIDDLE = 0x03,
            /// <summary>
            /// 拡張１ボタンクリック
            /// </summary>
			[Display(Name = "STR_MOUSE_BUTTON_4", ResourceType = typeof(StringResources), Order = 4)]
			SIDE1 = 0x04,
            /// <summary>
            /// 拡張2ボタンクリック
            /// </summary>
			[Display(Name = "STR_MOUSE_BUTTON_5", ResourceType = typeof(StringResources), Order = 5)]
			SIDE2 = 0x05,
        }
    }
}
