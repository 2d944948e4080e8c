/*
 * Per-element parameter access: GetParam writes into a caller's List<byte>, SetParam reads from a
 * ByteReader.
 */
using PCWidget.Utility;

namespace PCWidget.Communication;

public interface IKeyboardMouseParamElement
{
    public void GetParam(List<byte> param, ushort commandIndex, KeyboardMousePacketValue packet);
    public void SetParam(ByteReader reader, ushort commandIndex, KeyboardMousePacketValue packet);
}
