/*
 * Holds a payload's raw bytes, starting as an empty array; derived payloads either keep these
 * bytes or override ToArray to serialize their own fields.
 */
namespace EarbudsFwUpdate
{
    public class RacePayloadBase
    {
        protected byte[] Payload { get; set; }

        public RacePayloadBase()
        {
            Payload = new byte[] { };
        }

        public RacePayloadBase(byte[] payload) : this()
        {
            Payload = payload;
        }

        public virtual byte[] ToArray()
        {
            return Payload;
        }
    }
}
