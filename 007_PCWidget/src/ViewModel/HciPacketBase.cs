/*
 * Defines HCI packets that convert to and from bytes. HciPacket has two layouts, chosen by
 * HciPacketType: ADDRESS packets carry source and destination addresses and an event type, and
 * other packets do not. The byte-list constructor parses a received header, and ToArray builds the
 * bytes to send and appends a checksum from the abstract GetCheckSum that each concrete packet
 * supplies.
 */
using System;
using System.Collections.Generic;

namespace PCWidget.ViewModel
{
  /// <summary>
  /// パケットクラスの基底クラス
  /// </summary>
  public abstract class HciPacketBase
  {
    public HCI_PACKET_TYPE HciPacketType { get; set; }
    public byte ParamLength { get; set; }
    public byte[] Param { get; set; }
    public abstract byte[] ToArray();
  }

  /// <summary>
  /// HCIパケット用の基底クラス
  /// </summary>
  public abstract class HciPacket : HciPacketBase
  {
    /// <summary>
    /// Puts the protocol type in the high byte and the fixed value 0xE6 in the low byte. Outgoing
    /// packets built with the parameterless constructor start with this key.
    /// </summary>
    public static readonly ushort SONY_KEY_ID_VALUE = (ushort)((((int)PROTOCOL_TYPE.INDUSTRIAL_CONTROL) << 8) + 0xe6);
    public ushort SonyKeyID { get; set; }
    public EVENT_ID EventID { get; set; }
    public EVENT_TYPE EventType { get; set; }
    public ushort TransactionID { get; set; }
    public byte CheckSum { get; set; }
    public ADDRESS SrcID { get; set; }
    public ADDRESS DstID { get; set; }

    /// <summary>
    /// Outgoing packets default to the ADDRESS layout aimed at the headset. SrcID, EventID,
    /// EventType and TransactionID keep their default values until set.
    /// </summary>
    public HciPacket()
    {
      HciPacketType = HCI_PACKET_TYPE.ADDRESS;
      SonyKeyID = SONY_KEY_ID_VALUE;
      DstID = ADDRESS.ADDRESS_HEADSET;
    }

    /// <summary>
    /// Expects at least nine bytes for ADDRESS packets and six for others. The non-ADDRESS layout
    /// has no address or event-type bytes, so those properties keep their defaults. Param,
    /// ParamLength and CheckSum are not read here.
    /// </summary>
    public HciPacket(IReadOnlyList<byte> data)
    {

      this.HciPacketType = (HCI_PACKET_TYPE)data[0];
      if (this.HciPacketType == HCI_PACKET_TYPE.ADDRESS)
      {
        this.SrcID = (ADDRESS)data[1];
        this.DstID = (ADDRESS)data[2];
        this.SonyKeyID = (ushort)((data[3] << 8) | data[4]);
        this.EventID = (EVENT_ID)data[5];
        this.EventType = (EVENT_TYPE)data[6];
        this.TransactionID = (ushort)((data[7] << 8) | data[8]);
      }
      else
      {
        this.SonyKeyID = (ushort)((data[1] << 8) | data[2]);
        this.EventID = (EVENT_ID)data[3];
        this.TransactionID = (ushort)((data[4] << 8) | data[5]);
      }
    }

    /// <summary>
    /// Adds up the 16-bit key and transaction IDs as whole values, the event ID, the packet type,
    /// the addresses when present, every parameter byte, headerLength and the event type. It then
    /// keeps the low byte of the bitwise complement, so a total of 0x1234 gives 0xCB. Param must be
    /// non-null.
    /// </summary>
    protected byte GetCheckSum(int headerLength)
    {
      var result = (int)this.SonyKeyID
                     + (int)this.EventID
                     + (int)this.TransactionID
                     + ((int)this.HciPacketType);

      if ((HciPacketType == HCI_PACKET_TYPE.ADDRESS))
        result += (int)this.SrcID + (int)this.DstID;

      for (var i = 0; i < this.Param.Length; i++)
      {
        result += this.Param[i];
      }
      result += headerLength;
      result += (int)this.EventType;
      result += (int)0;

      return (byte)~result;
    }
    

    /// <summary>
    /// ParamLength must equal Param.Length: the array is sized from ParamLength but filled from
    /// Param, and the checksum goes right after the copied bytes. The ADDRESS layout is type,
    /// source, destination, key high and low, event ID, event type, transaction high and low,
    /// length, parameters, checksum.
    /// </summary>
    public override byte[] ToArray()
    {
      var result = (byte[])null;

      if (HciPacketType == HCI_PACKET_TYPE.ADDRESS)
      {
        result = new byte[11 + (int)this.ParamLength];
        result[0] = (byte)this.HciPacketType;
        result[1] = (byte)((ushort)this.SrcID);
        result[2] = (byte)((ushort)this.DstID);
        result[3] = (byte)((ushort)this.SonyKeyID >> 8);
        result[4] = (byte)((ushort)this.SonyKeyID);
        result[5] = (byte)((ushort)this.EventID);
        result[6] = (byte)((ushort)this.EventType);
        result[7] = (byte)((ushort)this.TransactionID >> 8);
        result[8] = (byte)((ushort)this.TransactionID);

      }
      else
      {
        result = new byte[8 + (int)this.ParamLength];
        result[0] = (byte)this.HciPacketType;
        result[1] = (byte)((ushort)this.SonyKeyID >> 8);
        result[2] = (byte)((ushort)this.SonyKeyID);
        result[3] = (byte)((ushort)this.EventID);
        result[4] = (byte)((ushort)this.TransactionID >> 8);
        result[5] = (byte)((ushort)this.TransactionID);
      }

      // The subclass's GetCheckSum runs before the checksum byte is placed, and its result is also
      // stored in CheckSum, so ToArray changes the packet's state.
      this.CheckSum = this.GetCheckSum();

      if (HciPacketType == HCI_PACKET_TYPE.ADDRESS)
      {
        result[9] = this.ParamLength;
        Array.Copy(this.Param, 0, result, 10, this.Param.Length);
        result[10 + this.Param.Length] = this.CheckSum;
      }
      else
      {
        result[6] = this.ParamLength;
        Array.Copy(this.Param, 0, result, 7, this.Param.Length);
        result[7 + this.Param.Length] = this.CheckSum;
      }
      return result;
    }

    public abstract byte GetCheckSum();
  }
}
