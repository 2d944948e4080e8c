/*
 * Keeps three deep copies of a keyboard or mouse parameter, for the default, last-saved and
 * current value. It answers whether the current value differs from the saved one (unsaved) or from
 * the default (changed). Later updates copy values into these same objects with SetParam instead
 * of replacing them, so the object returned by GetCurrentParam keeps reflecting current edits.
 */
using System;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class KeyboardMouseButtonStatusManagement<ParamType> : IKeyboardMouseButtonStatus
        where ParamType : KeyboardMouseParamElementBase<ParamType>, IKeyboardMouseParamElement
    {
        protected ParamType DefaultParam { get; set; }
        protected ParamType SavedParam { get; set; }
        protected ParamType CurrentParam { get; }

        public KeyboardMouseButtonStatusManagement(ParamType defaultParam, ParamType savedParam, ParamType currentParam)
        {
            this.DefaultParam = defaultParam.DeepCopy();
            this.SavedParam = savedParam.DeepCopy();
            this.CurrentParam = currentParam.DeepCopy();
        }

        /// <summary>
        /// The null-conditional makes a null SavedParam yield null, which is not equal to false, so
        /// it reports not unsaved; GetIsChanged treats DefaultParam the same way.
        /// </summary>
        public virtual bool GetIsUnsaved() => SavedParam?.Equals(CurrentParam) == false;

        public virtual bool GetIsChanged() => DefaultParam?.Equals(CurrentParam) == false;

        public virtual bool GetIsValidParam() => true;
        public object GetCurrentParam(object? target = null) => CurrentParam;

        public object GetDefaultParam(object? target = null) => DefaultParam;

        /// <summary>
        /// source is cast with as, so an argument of another type reaches SetParam as null.
        /// </summary>
        public void SetDefaultParam(object source, object? exParam = null)
            => this.DefaultParam.SetParam(source as ParamType);

        public void SetSavedParam(object source, object? exParam = null)
            => this.SavedParam.SetParam(source as ParamType);

        public void SetCurrentParam(object source, object? exParam = null)
            => this.CurrentParam.SetParam(source as ParamType);

        public void SetCurrentParamFromDefault(object? exParam = null) => CurrentParam.SetParam(DefaultParam);
        public void SetCurrentParamFromSaved(object? exParam = null) => CurrentParam.SetParam(SavedParam);

        public void SetSavedParamFromCurrent(object? exParam = null) => SavedParam.SetParam(CurrentParam);

        public virtual void SetParam(IKeyboardMouseButtonStatus source)
        {
            // Copies all three values only when source manages the same ParamType; any other
            // status is ignored.
            if (source is KeyboardMouseButtonStatusManagement<ParamType> sourceParam)
            {
                CurrentParam.SetParam(sourceParam.CurrentParam);
                SavedParam.SetParam(sourceParam.SavedParam);
                DefaultParam.SetParam(sourceParam.DefaultParam);
            }
        }
    }
}
