/*
 * Result codes handed to dialog callbacks, numbered 0 to 11; the download-cancel prompt reports
 * Yes or No.
 */
namespace PCWidget.ViewModel
{
    public enum DialogCallbackParam
    {
        Back = 0,
        Next = 1,
        Open = 2,
        Close = 3,
        OK = 4,
        Cancel = 5,
        Yes = 6,
        No = 7,
        CreateInstanceFailed = 8,
        OtherError = 9,
        NetworkError = 10,
        NotFound = 11,
    }
}
