/*
 * Replaces a received notify frame's generic payload with a typed payload chosen by its command
 * id.
 */
namespace EarbudsFwUpdate
{
    // switch fw update race
    public class RaceRxNotifyPacket : RaceRxCommandPacket
    {
        public RaceRxNotifyPacket(byte[] bytes) : base(bytes)
        {
            // Status-check and next-block replies get their field parsers, and every other command
            // gets only its response byte. An empty payload throws in every branch.
            switch (Data.CommandId)
            {
                case COMMAND_ID.FROM_BUDS_REQUEST_UPDATE_STATUS_CHECK:
                    Data.Payload = new RaceNotifyPayloadForUpdateStatusCheck(Data.Payload.ToArray());
                    break;
                case COMMAND_ID.FROM_BUDS_REQUEST_SEND_NEXT_BLOCK:
                    Data.Payload = new RaceNotifyPayloadForNextBlockSendRequest(Data.Payload.ToArray());
                    break;
                default:
                    Data.Payload = new RaceNotifyPayload(Data.Payload.ToArray());
                    break;
            }
        }
    }
}
