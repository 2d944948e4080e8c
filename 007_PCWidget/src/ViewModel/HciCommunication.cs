/*
 * Base class for talking to a headset over a serial port with HCI packets. It owns the SerialPort,
 * which OpenPort and ClosePort open and close. It exposes events that this class or its subclasses
 * raise through the protected On methods when packets are sent, received or enumerated, and when
 * the link or the headset reports an error. The eventTable maps each event ID to its headset
 * address, supported event type, auto-reply parameters and per-type sending counters, which
 * ClearSendingNumber empties.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace PCWidget.ViewModel
{
  internal class HciDataEventArgs : EventArgs
  {
    public HciPacketBase Packet { get; set; }
  }

  internal class HciErrorEventArgs : EventArgs
  {
    public RESULT Result { get; set; }
  }

  internal class HciCommunication
  {
    #region Member

    //受信データ最大バイト数
    protected const int RECEIVE_DATA_MAX = 511;
    //Industrial Control Header Length (PC->Headset)
    protected const int PC_HEADER_LENGTH = 4;
    //Min Industrial Control Data Length (PC->Headset)
    protected const int PC_DATA_LENGTH_MIN = 8;
    //Industrial Control Header Length (Headset->PC)
    protected const int HEADSET_HEADER_LENGTH = 3;
    //Min Industrial Control Data Length (Headset->PC)
    protected const int HEADSET_DATA_LENGTH_MIN = 9;
    //パケットタイプのインデックス
    protected const byte HCI_PACKET_TYPE_INDEX = 0;

    //-------------------- 受信処理単位 --------------------
    private enum RECEIVE_PHASE : int
    {
      /// <summary>
      /// Receive steps run in this order: first the packet type byte, then the parameter length,
      /// then the remaining parameters together with the checksum.
      /// </summary>
      WAIT_HCI_PACKET_TYPE = 0,   //パケットタイプ待ち
      WAIT_PARAM_LENGTH = 1,      //パラメータ長さ待ち
      WAIT_LAST_DATA = 2,          //残りのパラメータ＋CheckSum待ち
    }

    //送信ファンクションテーブル
    protected class HciEventInfo
    {
      //アドレス
      public ADDRESS HeadsetAddress;
      //サポート対象
      public EVENT_TYPE SupportedEventType;
      //自動応答用
      public IHeadsetParam Param;
      //送受信識別用
      public Dictionary<EVENT_TYPE, UInt16> SendingNumber;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// ヘッドセットパラメータ
    /// </summary>
    public HeadsetParam headsetParam;

    #endregion   // Public Properties

    #region Event

    public event EventHandler<HciDataEventArgs> HciDataSend;
    public event EventHandler<HciDataEventArgs> HciDataReceived;
    public event EventHandler<HciDataEventArgs> HciEnumeration;
    public event EventHandler<HciErrorEventArgs> HciError;
    public event EventHandler<HciErrorEventArgs> HciHeadsetError;

    #endregion   // Event

    #region Fields

    /// <summary>
    /// Keyed by EVENT_ID. The table may be null, and ClearSendingNumber allows for that.
    /// </summary>
    protected Dictionary<EVENT_ID, HciEventInfo> eventTable;

    #endregion   // Fields

    #region Protected Properties

    protected SerialPort _serialPort;

    #endregion   // Protected Properties

    #region Public Method

    public bool IsOpen => _serialPort != null && _serialPort.IsOpen;
    public void ClearSendingNumber()
    {
      // A null table makes this a no-op. When the table exists, each entry's SendingNumber
      // dictionary must be non-null.
      if (eventTable != null)
      {
        foreach (HciEventInfo eDat in eventTable.Values)
        {
          eDat.SendingNumber.Clear();
        }
      }
    }

    /// <summary>
    /// The port is created only on the first call, with baud rate, parity, stop bits and encoding
    /// taken from Def. Later calls reopen that same port and ignore portName. Open throws if the
    /// port is already open or cannot be opened.
    /// </summary>
    public void OpenPort(string portName)
    {
      if (_serialPort == null)
      {
        _serialPort = new SerialPort(portName, Def.HciBaudRate);
        _serialPort.Parity = Def.HciParity;
        _serialPort.StopBits = Def.HciStopBits;
        _serialPort.Encoding = Def.HciEncode;
        // With a threshold of 9, the DataReceived event fires only once at least nine bytes are
        // buffered, the minimum length of a headset-to-PC packet.
        _serialPort.ReceivedBytesThreshold = HEADSET_DATA_LENGTH_MIN;
      }
      _serialPort.Open();
    }

    /// <summary>
    /// The SerialPort object is kept after closing, so a later OpenPort call reopens it.
    /// </summary>
    public void ClosePort()
    {
      if (_serialPort != null)
      {
        _serialPort.Close();
      }
    }
    #endregion   // Public Method

    #region Protected Method


    /// <summary>
    /// Send通知イベント実行
    /// </summary>
    /// <param name="packet">Sendパケットクラス</param>
    protected virtual void OnHciDataSend(HciPacketBase packet)
    {
      // Handlers run synchronously on the thread that calls this method. With no subscribers
      // nothing happens.
      if (this.HciDataSend != null)
      {
        var args = new HciDataEventArgs { Packet = packet };
        this.HciDataSend(this, args);
      }
    }

    
    /// <summary>
    /// Receive通知イベント実行
    /// </summary>
    /// <param name="packet">Receiveパケットクラス</param>
    protected virtual void OnHciDataReceived(HciPacketBase packet)
    {
      if (this.HciDataReceived != null)
      {
        var args = new HciDataEventArgs { Packet = packet };
        this.HciDataReceived(this, args);
      }
    }

    /// <summary>
    /// Connection Opening(Enumeration) イベント実行
    /// </summary>
    /// <param name="packet">Receiveパケットクラス</param>
    protected void OnHciEnumeration(HciPacketBase packet)
    {
      if (this.HciEnumeration != null)
      {
        var args = new HciDataEventArgs { Packet = packet };
        this.HciEnumeration(this, args);
      }
    }

    /// <summary>
    /// HCI起因のエラーを通知
    /// </summary>
    /// <param name="result"></param>
    protected virtual void OnHciError(RESULT result)
    {
      if (this.HciError != null)
      {
        var args = new HciErrorEventArgs { Result = result };
        this.HciError(this, args);
      }
    }

    /// <summary>
    /// Industrial Control のReceiveデータから、ヘッドセットからのエラーを通知
    /// </summary>
    /// <param name="result"></param>
    protected virtual void OnHciHeadsetError(RESULT result)
    {
      if (this.HciHeadsetError != null)
      {
        var args = new HciErrorEventArgs { Result = result };
        this.HciHeadsetError(this, args);
      }
    }

    /// <summary>
    /// The first argument becomes the high byte and the second the low byte; for example, 0x12 and
    /// 0x34 give 0x1234.
    /// </summary>
    protected ushort GetSonyKeyId(byte sonyKeyIdHighByte, byte protectionId)
    {
      return (ushort)((sonyKeyIdHighByte << 8) + protectionId);
    }
    #endregion   // Protected Method
  }
}
