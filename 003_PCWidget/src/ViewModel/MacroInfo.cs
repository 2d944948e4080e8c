/*
 * Describes one macro key as a selectable keyboard entry. The constructor keeps the original enum,
 * its byte value and a label from MacroAssignKeyItem, and fixes the target to the keyboard.
 * IsEmpty is the only property writable from outside and the only one that raises change
 * notifications.
 */
using System;
using PCWidget.Communication;
using PCWidget.View;

namespace PCWidget.ViewModel
{
    public class MacroInfo : Utility.ObservableObject
    {
        // コンストラクタ
        public MacroInfo(MACRO_KEY macro)
        {
            BaseValue   = macro;
            // Convert.ToByte throws OverflowException for a macro value above 255.
            Value       = Convert.ToByte(macro);
            Label       = MacroAssignKeyItem.GetKeyLabel(macro);
            TargetType  = View.KeybindDeviceType.Keyboard;
        }

        // 文字列変換
        public override string ToString()
        {
            return Label;
        }
        public string Label { get; private set; }
        public byte Value { get; private set; }
        private Enum _baseValue;
        public Enum BaseValue
        {
            get => _baseValue;
            private set => _baseValue = value;
        }
        
        // 対象のデバイス(キーボード/マウス)
        public View.KeybindDeviceType TargetType { get; private set; }

        private bool isEmpty;

        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }
    }
}
