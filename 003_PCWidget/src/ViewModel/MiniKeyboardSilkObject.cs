/*
 * A silk object for a mini keyboard that also records its USB key location. It passes false, so
 * the base constructor does not register it with KeyboardMouseSilkObjects, and it keeps the
 * default language.
 */
using System;
using PCWidget.Communication;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// 外装ミニキーボード用の刻印オブジェクト
    /// </summary>
    public class MiniKeyboardSilkObject : KeyboardMouseSilkObject
    {
        /// <summary>
        /// 位置情報
        /// </summary>
        public USB_KEY_LOCATION_TABLE Location { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MiniKeyboardSilkObject(USB_KEY_LOCATION_TABLE location, Enum silkEnum, SILK_TYPES silkType)
            : base(silkEnum, silkType, false, null)
        {
            Location = location;
        }
    }
}
