/*
 * Base for keyboard and mouse profiles that lifts changes made deep inside a profile's values up
 * to the profile itself. Values assigned through SetProfileProperty are walked recursively:
 * observable objects get a PropertyChanged handler, observable collections get a handler for added
 * items plus a walk of current items, and dictionaries have their values walked. A nested change
 * then raises PropertyChanged and ProfileValueChanged under the name of the top-level property.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.Model
{
    public class KeyboardMouseProfileBase : ObservableObject, IEquatable<KeyboardMouseProfileBase>
    {
        public const string EXPORTED_BY = "Desktop";

        [JsonIgnore] public PROFILE Profile { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }
        public string ExportedBy { get; set; }

        [JsonIgnore] public bool IsRead { get; set; }
        public event EventHandler<KeyboardMouseParamValueChangedEventArgs> ProfileValueChanged;

        public KeyboardMouseProfileBase() { }

        protected void SetProfileProperty<T>(ref T val1, T val2, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Handlers are attached only when SetProperty returns true, so assigning a value that
            // counts as unchanged adds no second handler.
            if (SetProperty(ref val1, val2, propertyName))
            {
                SetProfileValueImpl(val1, propertyName);
            }
        }

        /// <summary>
        /// param이 컬랙션 클래스인 경우 재귀함수로 컬랙션의 내부 객체가 ObservableObject 타입이 될때까지 수행됨
        /// param이 ObservableObject 타입일 경우 해당 Element의 PropertyChanged 이벤트에 대한 핸들러 지정됨
        /// </summary>
        /// <param name="val">List&lt;T&gt;, Dictionary&lt;T,T&gt;, CustomClass : ObservableObject</param>
        /// <param name="propertyName">이벤트 핸들러에 전달할 프로퍼티 이름</param>
        void SetProfileValueImpl(object val, string propertyName)
        {
            switch (val)
            {
                // Case order matters: a value that is both an ObservableObject and a collection
                // only gets the element handler.
                case ObservableObject ent:
                    {
                        SetValueChangedHandler(ent, propertyName);
                        break;
                    }
                // Hooks items present now and, through the CollectionChanged handler, items added
                // later; a collection that also implements IDictionary takes this branch rather
                // than the dictionary one.
                case System.Collections.Specialized.INotifyCollectionChanged col:
                    {
                        SetCollectionValueChangedHandler(col, propertyName);
                        if (col is System.Collections.IEnumerable existing)
                        {
                            foreach (object item in existing)
                            {
                                SetProfileValueImpl(item, propertyName);
                            }
                        }
                        break;
                    }
                // A plain dictionary sends no change events, so only the values present at
                // assignment are hooked; keys are not walked.
                case System.Collections.IDictionary col2:
                    {
                        foreach (object item in col2.Values)
                        {
                            SetProfileValueImpl(item, propertyName);
                        }

                        break;
                    }
                // Strings, numbers and null need no hook.
                default:
                    {
                        break;
                    }
            }
        }

        void SetCollectionValueChangedHandler(System.Collections.Specialized.INotifyCollectionChanged collection, string propertyName)
        {
            collection.CollectionChanged += (o, a) =>
            {
                // Removal and reset events can carry no new items, leaving nothing to hook.
                if (a.NewItems == null)
                {
                    return;
                }

                foreach (object item in a.NewItems)
                {
                    SetProfileValueImpl(item, propertyName);
                }
            };
        }

        void SetValueChangedHandler(ObservableObject paramBase, string propertyName)
        {
            // Re-raises under the profile's property name rather than the element's, and passes
            // the element and its original event args to ProfileValueChanged.
            paramBase.PropertyChanged += (o, a) =>
            {
                RaisePropertyChanged(propertyName);
                RaiseProfileValueChanged(paramBase, propertyName, a);
            };
        }

        /// <summary>
        /// ProfileValueChanged 이벤트를 발생시킴
        /// </summary>
        /// <param name="val">갱신 대상 파라미터 또는 상위 클래스</param>
        /// <param name="propertyName">갱신 대상 속성 이름</param>
        protected void RaiseProfileValueChanged<T>(T val, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null, PropertyChangedEventArgs e = null)
        {
            // The profile is the sender, so listeners on ProfileValueChanged get the profile
            // itself, not the nested element.
            ProfileValueChanged?.Invoke(this,
                new KeyboardMouseParamValueChangedEventArgs(val, propertyName, e));
        }
        /// <summary>
        /// Only Profile and Model decide equality; Version and ExportedBy are ignored, and a null
        /// Model on this side throws.
        /// </summary>
        public virtual bool Equals(KeyboardMouseProfileBase other)
        {
            return other != null &&
                Profile.Equals(other.Profile) &&
                Model.Equals(other.Model);
        }
    }
}
