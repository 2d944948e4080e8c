/*
 * Base class for keybind editors shown in the bottom area. It builds the first CurrentValueContent
 * by passing the status and the type's default value to the supplied factory, and it keeps the
 * status and the button action. IsOKButtonEnabled is true only when the status is both unsaved and
 * valid. It asks for the change callback to run lazily.
 */
using System;
using PCWidget.Communication;
using PCWidget.Utility;
using PCWidget.Model;
using PCWidget.View;
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public abstract class KeybindContentBase<T> : KeyboardMouseBottomAreaContentBase<T>
    {
        private Action<DialogCallbackParam> buttonCommandActon { get; }
        public IKeyboardMouseButtonStatus Status { get; }
        public bool IsOKButtonEnabled => Status.GetIsUnsaved() && Status.GetIsValidParam();

        private RelayCommand bottomAreaButtonCommand;
        public RelayCommand BottomAreaButtonCommand => bottomAreaButtonCommand ?? (bottomAreaButtonCommand = new RelayCommand(o =>
        {
            // Only DialogCallbackParam arguments reach the constructor's action; any other
            // argument is ignored.
            if (o is DialogCallbackParam)
            {
                DialogCallbackParam button = (DialogCallbackParam)o;
                buttonCommandActon(button);
            }
        }));

        public KeybindContentBase(IKeyboardMouseButtonStatus status, Func<IKeyboardMouseButtonStatus, T, T> makeCurrentValueContent, Action<DialogCallbackParam> action) :
            base(() => makeCurrentValueContent(status, default)) { Status = status; buttonCommandActon = action; }

        /// <summary>
        /// 可能なとき, プロパティ変更直後のUI処理後に呼ぶ
        /// </summary>
        /// <returns></returns>
        protected override bool IsLazyContentChangedCallback() { return true; }
    }
}
