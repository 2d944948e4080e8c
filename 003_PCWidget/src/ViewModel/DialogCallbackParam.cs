/*
 * Dialog results and reasons numbered by position, from Back 0 to Update 18; inserting one shifts
 * all later values.
 */
namespace PCWidget.ViewModel
{
    public enum DialogCallbackParam
    {
        Back,
        Next,
        Open,
        Close,
        OK,
        Cancel,
        Yes,
        No,
        CreateInstanceFailed,
        OtherError,
        NetworkError,
        NotFound,
        Failed,
        Skip,
        DeviceDisconnected,
        ConnectionDestinationModeBT,
        DeviceTabChanged,
        Download,
        Update
    }
}
