/*
 * Holds the value edited in a bottom-area panel and raises notifications around changes to it. The
 * constructor sets the value from a factory without any notification. Every assignment first calls
 * OnCurrentValueContentChanging, then raises PropertyChanged and calls
 * OnCurrentValueContentChanged if the value changed. IsLazyContentChangedCallback decides whether
 * that callback runs at once or is queued on the application dispatcher.
 */
using System;
using System.Windows;

namespace PCWidget.ViewModel
{
    public abstract class KeyboardMouseBottomAreaContentBase<T> : ViewModelBase
    {
        private T currentValueContent;
        public T CurrentValueContent
        {
            get
            {
                return currentValueContent;
            }
            set
            {
                // 入れ替えることで、プロパティが異なっても未保存判定される。
                var isChanged = false;

                // Called for every assignment, even when the value then turns out to be unchanged.
                OnCurrentValueContentChanging(currentValueContent, value);
                if (SetProperty(ref currentValueContent, value))
                {
                    isChanged = true;
                }
                else if(!ReferenceEquals(currentValueContent, value))
                {
                    currentValueContent = value;
                    RaisePropertyChanged();
                    isChanged = true;
                }

                if(isChanged)
                {
                    // コレクションの中のプロパティが変更され、そのプロパティをTextBox.TextBindingで
                    // バインディングし、TextBoxが展開時入力フォーカスが当たると、
                    // UIスレッド処理の後、BindingExpressionが実行される(Docs#89801)

                    // そのため、プロパティ変更通知をUIスレッドを挟んでディスパッチしている。
                    if(IsLazyContentChangedCallback())
                    {
                        // InvokeAsync queues the callback behind UI work already pending on the
                        // dispatcher, so it does not run inside this setter.
                        Application.Current.Dispatcher.InvokeAsync(OnCurrentValueContentChanged);
                    }
                    else
                    {
                        OnCurrentValueContentChanged();
                    }
                }
            }
        }

        public KeyboardMouseBottomAreaContentBase(Func<T> makeCurrentValueContent) : base()
        {
            currentValueContent = makeCurrentValueContent();
        }

        /// <summary>
        /// プロパティ変更前に呼ばれる。
        /// 値が入ることより、値変更前に呼ばれる。
        /// </summary>
        /// <param name="prevousValue">変更前の値</param>
        /// <param name="newValue">変更後の値</param>
        protected virtual void OnCurrentValueContentChanging(T prevousValue, T newValue) { }

        /// <summary>
        /// プロパティ変更後に呼ばれる。
        /// </summary>
        protected virtual void OnCurrentValueContentChanged() { }

        /// <summary>
        /// CurrentValueContentを未選択状態にする
        /// </summary>
        protected void ResetCurrentValueContent()
        {
            // Clears the value without calling the changing or changed callbacks; only
            // PropertyChanged is raised.
            currentValueContent = default;
            RaisePropertyChanged(nameof(CurrentValueContent));
        }

        protected virtual bool IsLazyContentChangedCallback() { return false; }
    }
}
