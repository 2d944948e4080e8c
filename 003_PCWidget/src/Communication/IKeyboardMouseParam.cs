/*
 * Moves parameter bytes for a command index and packet: GetParam returns an array, SetParam takes
 * one; GetMaxPacketOfLength returns a byte from length and direction.
 */
namespace PCWidget.Communication;

public interface IKeyboardMouseParam
{
    public byte GetMaxPacketOfLength(UInt16 commandIndex, KeyboardMousePacketValue packet, byte length, bool isOut, byte[]? param = null);
    public byte[] GetParam(UInt16 commandIndex, KeyboardMousePacketValue packet);
    public void SetParam(byte[] param, UInt16 commandIndex, KeyboardMousePacketValue packet);
}
