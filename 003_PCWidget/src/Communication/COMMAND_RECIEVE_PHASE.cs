/*
 * Int-backed receive phases, declared in order: length, all data, packet end, invalid packet end.
 */
namespace PCWidget.Communication;

public enum COMMAND_RECIEVE_PHASE
{
    WAIT_LENGTH,
    WAIT_ALL_DATA,
    WAIT_PACKET_END,
    WAIT_INVALID_PACKET_END,
}
