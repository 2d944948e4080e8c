/*
 * Two enums give a left/right audio channel and a connection state, each with -1 for UNKNOWN.
 */
namespace AirohaDeviceControl
{
    public enum AirohaAudioChannel
    {
        UNKNOWN = -1,
        LEFT,
        RIGHT
    }

    public enum AirohaConnectionStatus
    {
        UNKNOWN = -1,
        DISCONNECTED,
        CONNECTED
    }
}
