using PCWidget.Properties;
using System.ComponentModel.DataAnnotations;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardAssign用定義クラス
    /// </summary>
    public class KeyboardAssign
    {
        /// <summary>
        /// 割当てタイプの定義
        /// The device values equal USER_KEY_TYPE (the value is read back as USER_KEY_TYPE when
        /// a key assignment is written). VOLUME and CUSTOM have no device value and no Display,
        /// so they stay out of the assign type list.
        /// </summary>
        public enum ASSIGN_TYPE : byte
        {
            /// <summary>
            /// キー入力
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_KEY", ResourceType = typeof(StringResources), Order = 1)]
            KEY = 0x00,

            /// <summary>
            /// マウス動作
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MOUSE", ResourceType = typeof(StringResources), Order = 2)]
            MOUSE = 0x02,

            /// <summary>
            /// メディアキー
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MEDIA", ResourceType = typeof(StringResources), Order = 5)]
            MEDIA = 0x03,

            /// <summary>
            /// ショートカット
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_SHORTCUT", ResourceType = typeof(StringResources), Order = 4)]
            SHORTCUT = 0x05,

            /// <summary>
            /// マクロ
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_MACRO", ResourceType = typeof(StringResources), Order = 3)]
            MACRO = 0x06,

            /// <summary>
            /// 無効
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_NONE", ResourceType = typeof(StringResources), Order = 6)]
            DISABLE = 0x0F,

            /// <summary>
            /// 基本機能を使用
            /// </summary>
            [Display(Name = "STR_KEY_ASSIGNMENT_ACTION_DEFAULT", ResourceType = typeof(StringResources), Order = 0)]
            DEFAULT = 0xF0,

            /// <summary>
            /// ボリューム (no device value)
            /// </summary>
            VOLUME = 0x10,

            /// <summary>
            /// カスタム (no device value)
            /// </summary>
            CUSTOM = 0x11,
        }

        /// <summary>
        /// 何が選択されているかを表す列挙型 (keyboard consumer key codes, CONSUMER_KEY)
        /// </summary>
        public enum MEDIA_SELECT_TYPE : byte
        {
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_PLAYPAUSE", ResourceType = typeof(StringResources), Order = 1)]
            PLAY_PAUSE = 0xB0,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_STOP", ResourceType = typeof(StringResources), Order = 2)]
            STOP = 0xB1,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_PREV", ResourceType = typeof(StringResources), Order = 3)]
            PRE_TRACK = 0xB2,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_NEXT", ResourceType = typeof(StringResources), Order = 4)]
            NEXT_TRACK = 0xB3,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_MUTE", ResourceType = typeof(StringResources), Order = 5)]
            MUTE = 0xB4,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_VOL_DOWN", ResourceType = typeof(StringResources), Order = 7)]
            VOL_DEC = 0xB5,
            [Display(Name = "STR_KEY_ASSIGNMENT_MEDIA_VOL_UP", ResourceType = typeof(StringResources), Order = 6)]
            VOL_INC = 0xB6,
        }

        /// <summary>
        /// マウス種別 (keyboard mouse button codes, MOUSE_BUTTON)
        /// </summary>
        public enum MOUSE_SELECT_TYPE : byte
        {
            [Display(Name = "STR_MOUSE_BUTTON_L", ResourceType = typeof(StringResources), Order = 1)]
            LEFT = 0x01,
            [Display(Name = "STR_MOUSE_BUTTON_R", ResourceType = typeof(StringResources), Order = 2)]
            RIGHT = 0x02,
            [Display(Name = "STR_MOUSE_BUTTON_SCLOLL", ResourceType = typeof(StringResources), Order = 3)]
            MIDDLE = 0x04,
            [Display(Name = "STR_MOUSE_BUTTON_4", ResourceType = typeof(StringResources), Order = 4)]
            SIDE1 = 0x08,
            [Display(Name = "STR_MOUSE_BUTTON_5", ResourceType = typeof(StringResources), Order = 5)]
            SIDE2 = 0x10,
        }
    }
}
