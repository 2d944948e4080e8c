/*
 * Change flag as a number: NoChaned 0, Changed 1.
 */
namespace PCWidget.ViewModel
{
    public enum ACTUATION_VALUE_ISCHANGED
    {
        NoChaned = 0,
        Changed = 1,
    }
}
