/*
 * Defines shared parameter types: change-notification arguments that carry the new value, the
 * property name and optional original arguments, and an observable base whose subclasses copy
 * their state from a source element.
 */
using System;
using System.ComponentModel;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    class KeyboardMouseParam
    {
        public KeyboardMouseParam()
        {

        }
    }

    public class KeyboardMouseParamValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 値
        /// </summary>
        public object Value { get; }

        /// <summary>
        ///  プロパティ名
        /// </summary>
        public string PropertyName { get; }

        /// <summary>
        /// 元の変更通知時の引数
        /// </summary>
        public PropertyChangedEventArgs OriginalArgs { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value">        値</param>
        /// <param name="propertyName"> プロパティ名</param>
        /// <param name="origin">       変更通知時の引数(default is null)</param>
        public KeyboardMouseParamValueChangedEventArgs(object value, string propertyName, PropertyChangedEventArgs origin = null)
        {
            this.Value = value;
            this.PropertyName = propertyName;
            this.OriginalArgs = origin;
        }
    }

    /// <summary>
    /// SetParam copies from another element of type T, unlike the byte-based SetParam overloads on
    /// the elements themselves.
    /// </summary>
    public abstract class KeyboardMouseParamElementBase<T> : ObservableObject where T : IKeyboardMouseParamElement
    {
        public abstract void SetParam(T source);
    }
}
