/*
 * A byte choice between Connect (0) and SoundQuality (1); the default is Connect.
 */
namespace PCWidget.ViewModel
{
    public enum MODE_BT_SOUND : byte
    {
        Connect = 0x00,
        SoundQuality = 0x01
    }
}
