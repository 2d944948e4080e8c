/*
 * Button setting contract over three copies, default, saved and current. It has setters for each,
 * copies into current from default or saved and from current to saved, validity and change
 * queries, and SetParam taking another instance as its source.
 */
namespace PCWidget.ViewModel
{
    public interface IKeyboardMouseButtonStatus
    {
        bool GetIsUnsaved();
        bool GetIsChanged();
        bool GetIsValidParam();
        object GetCurrentParam(object target = null);
        object GetDefaultParam(object target = null);
        void SetDefaultParam(object source, object exParam = null);
        void SetSavedParam(object source, object exParam = null);
        void SetCurrentParam(object source, object exParam = null);
        void SetCurrentParamFromDefault(object exParam = null);
        void SetCurrentParamFromSaved(object exParam = null);
        void SetSavedParamFromCurrent(object exParam = null);
        void SetParam(IKeyboardMouseButtonStatus source);
    }
}
