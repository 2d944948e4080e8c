/*
 * Hook called, with no arguments, on a selection change.
 */
namespace PCWidget.ViewModel
{
    public interface IMultipleSelectingDataContext
    {
        void OnSelectingChanged();
    }
}
