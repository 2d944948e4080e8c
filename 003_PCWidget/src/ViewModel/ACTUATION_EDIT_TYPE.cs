/*
 * Edit target: Actuation 0, RapidTriggerReset 1, RapidTriggerRestart 2.
 */
namespace PCWidget.ViewModel
{
    public enum ACTUATION_EDIT_TYPE
    {
        Actuation = 0,
        RapidTriggerReset,
        RapidTriggerRestart,
    }
}
