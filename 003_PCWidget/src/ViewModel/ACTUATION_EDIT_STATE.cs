/*
 * States start at 1, so a default 0 matches none of them.
 */
namespace PCWidget.ViewModel
{
    public enum ACTUATION_EDIT_STATE
    {
        Active = 1,
        Inertness = 2,
        HideAndStandby = 3,
        CantOperate = 4
    }
}
