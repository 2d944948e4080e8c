/*
 * Three slots numbered from 0, so Slot1 has value 0.
 */
namespace PCWidget.ViewModel
{
    public enum Slots
    {
        Slot1,
        Slot2,
        Slot3
    }
}
