/*
 * Implements the host side of a command/response protocol with a keyboard or mouse over HID
 * reports, on top of UsbCommunication. Send posts each command to a dedicated dispatcher thread,
 * which feeds an Rx Subject; the Subject batches commands into 20 ms windows, and SendImpl writes
 * them one at a time, waits for a matching reply, retries, and rebuilds the queue when retries run
 * out. Incoming bytes go through a phase state machine in OnReceiveSizeCompleted: a 4-byte header
 * first, then the payload length it implies, then the rest of the report. AnalyzeReceiveCommand
 * classifies each packet against lastSendCommand and the eventTable entry, which must be populated
 * before OpenPort or any send; multi-packet payloads collect in that entry's ReceivePackets and
 * are joined by OnReceiveCompleted. SaveProfile and ImportProfile raise isSaving and hold
 * paramSettingEvent, so queued batches wait while parameters are applied; public events are raised
 * asynchronously on the application dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Windows.Threading;
using PCWidget.Model;

using Application = System.Windows.Application;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace PCWidget.Communication
{
    /// <summary>
    /// キーボード＆マウスとの通信インターフェース定義クラス
    /// </summary>
    public abstract class KeyboardMouseCommunicationBase<T> : UsbCommunication where T : KeyboardMouseProfile
    {
        private const bool IS_ALL_GET_PROFILE = false;

        /// <summary>
        /// パラメータ設定待タイムアウト
        /// </summary>
        private static readonly int PARAM_SET_TIMEOUT = 5000;

        /// <summary>
        /// 送信間隔
        /// </summary>
        private static readonly TimeSpan SEND_INTERVAL = TimeSpan.FromMilliseconds(20);

        /// <summary>
        /// コマンドリトライ最大回数
        /// </summary>
        private static readonly int SET_RETRY_MAX_COUNT = 3;

        /// <summary>
        /// コマンド定義テーブル
        /// </summary>
        protected Dictionary<ushort, KeyboardMouseCommandInfo> eventTable;

        /// <summary>
        /// 受信処理フェーズ
        /// </summary>
        private COMMAND_RECIEVE_PHASE phase;

        /// <summary>
        /// 送信コマンド
        /// </summary>
        private KeyboardMousePacket lastSendCommand;

        /// <summary>
        /// コマンド保管用
        /// </summary>
        private KeyboardMousePacket lastSendGetCommand;

        /// <summary>
        /// Keeps the constructor blocked until the send thread has captured its dispatcher and
        /// created commandSubject; without it, an early Send could touch a null dispatcher.
        /// </summary>
        private ManualResetEventSlim sendTaskLaunchedEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// コマンド受信通知
        /// </summary>
        private ManualResetEventSlim recievedEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// パラメータ設定待機
        /// </summary>
        private ManualResetEventSlim paramSettingEvent = new ManualResetEventSlim(true);

        /// <summary>
        /// コマンド送信通知
        /// </summary>
        private Subject<KeyboardMouseSendCommandArgs> commandSubject;

        /// <summary>
        /// Dispatcher of the send thread created in the constructor. Send and the queue rebuild in
        /// SendImpl post work here, so the Subject is fed and replaced only on that one thread.
        /// </summary>
        private Dispatcher dispatcher;

        /// <summary>
        /// プロファイル保存中フラグ
        /// </summary>
        private bool isSaving = false;

        /// <summary>
        /// 取得中のプロファイル
        /// </summary>
        private PROFILE gettingProfile;

        /// <summary>
        /// Reads the profile number live from Params, so it reflects a change made while a profile
        /// read is running; OnHidGetProfileCompleted compares it with gettingProfile for that
        /// reason.
        /// </summary>
        public PROFILE CurrentProfile { get => Params.Profile; }

        /// <summary>
        /// 製品パラメータ
        /// </summary>
        public IKeyboardMouseParamators Params { get; }

        /// <summary>
        /// 受信可
        /// </summary>
        protected override bool InEnable { get => true; }

        /// <summary>
        /// 送信可
        /// </summary>
        protected override bool OutEnable { get => true; }

        /// <summary>
        /// 受信レポート長
        /// </summary>
        protected override ushort InReportLength { get => REPORT_LENGTH_KEYBOARD_MOUSE; }

        /// <summary>
        /// 送信レポート長
        /// </summary>
        protected override ushort OutReportLength { get => REPORT_LENGTH_KEYBOARD_MOUSE; }

        /// <summary>
        /// 受信レポートID
        /// </summary>
        protected override byte InReportID { get => REPORT_ID_KEYBOARD_MOUSE; }

        /// <summary>
        /// 送信レポートID
        /// </summary>
        protected override byte OutReportID { get => REPORT_ID_KEYBOARD_MOUSE; }

        /// <summary>
        /// レポートヘッダにデータ長を含めるか
        /// </summary>
        protected override bool IsIncludedDataLengthInReportHeader { get => UsbCommunication.NOT_INCLUDED; }

        /// <summary>
        /// 使用機器ごとのJSONモデル名
        /// </summary>
        public string JsonModelString { get { return this.ProfileModelString + GetJsonModelNameSuffix(); } }

        /// <summary>
        /// Maps the device Pid to a model string; the normal and bootloader PIDs of each device
        /// share one name, and any other Pid falls back to its value formatted as hexadecimal.
        /// </summary>
        public string ModelName
        {
            get
            {
                switch (Params.Pid)
                {
                    case PID.HDX_2991_MOUSE:
                    case PID.HDX_2991_DONGLE:   // HDXドングルそのものの場合
                    case PID.HDX_2991_MOUSE_BOOTLOADER:
                    case PID.HDX_2991_DONGLE_BOOTLOADER:   // HDX ドングルの場合
                        return "YY2991";
                    case PID.HDX_2992:
                    case PID.HDX_2992_BOOTLOADER:
                        return "YY2992";
                    default:
                        return $"{Params.Pid:X}";
                }
            }
        }

        /// <summary>
        /// 使用機器ごとのプロファイル用モデル名
        /// </summary>
        public string ProfileModelString
        {
            // Uses the same Pid grouping as ModelName but yields the name used for profiles;
            // JsonModelString appends the subclass suffix to it.
            get
            {
                switch (Params.Pid)
                {
                    case PID.HDX_2991_MOUSE:
                    case PID.HDX_2991_DONGLE:  // HDXドングルそのものの場合
                    case PID.HDX_2991_MOUSE_BOOTLOADER:
                    case PID.HDX_2991_DONGLE_BOOTLOADER:   // HDX ドングルの場合
                        return "INZONE Mouse-A";
                    case PID.HDX_2992:
                    case PID.HDX_2992_BOOTLOADER:
                        return "INZONE KBD-H75";
                    default:
                        return $"{Params.Pid:X}";
                }
            }
        }

        /// <summary>
        /// 使用機器ごとのプロファイル用モデル名(別名)
        /// </summary>
        public string ProfileModelString2nd
        {
            get
            {
                switch (Params.Pid)
                {
                    case PID.HDX_2991_MOUSE:
                    case PID.HDX_2991_DONGLE:  // HDXドングルそのものの場合
                    case PID.HDX_2991_MOUSE_BOOTLOADER:
                    case PID.HDX_2991_DONGLE_BOOTLOADER:   // HDX ドングルの場合
                        return "INZONE Mouse-A";
                    case PID.HDX_2992:
                    case PID.HDX_2992_BOOTLOADER:
                        return "INZONE KBD-H75";
                    default:
                        return $"{Params.Pid:X}";
                }
            }
        }

        /// <summary>
        /// 送信通知イベント
        /// </summary>
        public event EventHandler<HidDataEventArgs> HidDataSend;

        /// <summary>
        /// 受信通知イベント
        /// </summary>
        public event EventHandler<HidDataEventArgs> HidDataReceived;

        /// <summary>
        /// プロファイル保存中通知イベント
        /// </summary>
        public event EventHandler<HidDataEventArgs> HidSaving;

        /// <summary>
        /// プロファイル取得完了通知イベント
        /// </summary>
        public event EventHandler<HidGetProfileCompletedArgs> HidGetProfileCompleted;

        /// <summary>
        /// 通信エラー通知イベント
        /// </summary>
        public event EventHandler<HidErrorEventArgs> HidError;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param"></param>
        protected KeyboardMouseCommunicationBase(IKeyboardMouseParamators param)
        {
            Params = param;
            sendTaskLaunchedEvent.Reset();
            // Creates a background thread that runs its own WPF dispatcher; work posted through
            // this.dispatcher runs there in order, apart from the UI thread.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                // With a DispatcherSynchronizationContext installed, async continuations started
                // on this thread return to the same dispatcher.
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
                // Needs a WPF Application to exist when the constructor runs. When the application
                // dispatcher starts shutting down, the send dispatcher is asked to shut down at
                // idle priority, which ends Dispatcher.Run and lets the thread finish.
                Application.Current.Dispatcher.ShutdownStarted += (sender, args) =>
                {
                    dispatcher.BeginInvokeShutdown(DispatcherPriority.ApplicationIdle);
                };

                this.commandSubject = new Subject<KeyboardMouseSendCommandArgs>();
                // Groups commands into 20 ms windows and drops empty windows, so SendImpl runs
                // only when something was queued.
                this.commandSubject.Buffer(SEND_INTERVAL)
                                   .Where(x => x.Any())
                                   .Subscribe(this.SendImpl);
                // Signals the constructor only after the Subject and its subscription exist.
                sendTaskLaunchedEvent.Set();
                // Runs the message loop; the call blocks until the dispatcher shuts down.
                Dispatcher.Run();
            })
            {
                // The thread name includes the concrete type name, so each derived communicator's
                // sender can be told apart; as a background thread it does not keep the process
                // alive.
                Name = this.GetType().Name + "SendCommandThread",
                IsBackground = true,
            };
            thread.Start();
            // Blocks the caller until the send thread is ready.
            sendTaskLaunchedEvent.Wait();
        }

        /// <summary>
        /// 現在プロファイル番号設定コマンドか判定
        /// </summary>
        public abstract bool IsSetCurrentProfileNumberCommand(byte[] data);

        /// <summary>
        /// 全取得コマンド送信開始
        /// </summary>
        public abstract void StartAllGetCommand();

        /// <summary>
        /// 保存用パラメータ設定
        /// </summary>
        protected abstract bool SetSavingParam(PropertyInfo sourceProperty, T sourceProfile, T compareProfile, object obj);

        /// <summary>
        /// プロファイル保存コマンド送信
        /// </summary>
        protected abstract void SaveProfileCommand(PROFILE profile);

        /// <summary>
        /// 現在プロファイル番号設定
        /// </summary>
        protected abstract void SetCurrentProfileNumber(PROFILE profile);

        /// <summary>
        /// 次のGetコマンド送信
        /// </summary>
        protected abstract void SendNextGetCommand(KeyboardMousePacket packet);

        /// <summary>
        /// 保存コマンドか判定
        /// </summary>
        protected abstract bool IsSaveCommand(KeyboardMousePacket packet);

        /// <summary>
        /// モデル比較
        /// </summary>
        public abstract ImportExportResult CompareModel(string model1, string model2);

        /// <summary>
        /// JSONモデル名の接尾辞
        /// </summary>
        protected abstract string GetJsonModelNameSuffix();

        /// <summary>
        /// 指定VidPidのデバイスを捜して通信を確立する
        /// </summary>
        /// <param name="e"></param>
        public override void OpenPort(UsbDeviceChangedEventArgs e)
        {
            // Clears send state left from any earlier connection before the port opens.
            SendRetryNum = 0;
            isSaving = false;

            // Discards partly assembled multi-packet payloads, so a new connection never merges
            // stale parts into its first response.
            foreach (var info in eventTable.Select((b) => b.Value).Reverse())
            {
                info.ReceivePackets.Clear();
            }
            // The receive parser restarts, expecting a 4-byte header.
            this.SetReceivePhase(COMMAND_RECIEVE_PHASE.WAIT_LENGTH);

            // The base open comes last, so reports that arrive after it find the parser already
            // reset.
            base.OpenPort(e);
        }

        /// <summary>
        /// コマンド送信
        /// </summary>
        /// <param name="commandIndex">コマンド種別</param>
        /// <param name="profile">プロファイル番号</param>
        /// <param name="packetLowByte">送信パケット番号</param>
        /// <param name="location">ロケーションテーブルの位置</param>
        /// <returns></returns>
        public RESULT Send(ushort commandIndex, byte profile, byte packetLowByte = 0, byte location = 0, IKeyboardMouseLocationTableElement locationTable = null, bool isRetry = false)
        {
            // Only enqueues. The args are posted to the send thread, which feeds them to the
            // buffered Subject; the write, retries and any error report happen later in SendImpl,
            // so the OK returned here says nothing about delivery.
            this.dispatcher.InvokeAsync(() =>
            {
                // After SendImpl disposes the Subject on a retry failure, commands posted before
                // it is rebuilt are dropped here instead of throwing.
                if (!commandSubject.IsDisposed)
                {
                    this.commandSubject.OnNext(new KeyboardMouseSendCommandArgs(commandIndex, profile, packetLowByte, location, locationTable, isRetry));
                }
            });
            return RESULT.OK;
        }

        /// <summary>
        /// 現在のプロファイルに対して値をリセットする
        /// </summary>
        public void ResetProfile(object sender, T sourceProfile, T compareProfile, string targetProfileProperty = null)
        {
            // Acts only when the edited object belongs to the device's current profile; otherwise
            // the call does nothing. If the OnResettingProfile hook agrees, the current profile
            // number is set again.
            if (this.Params.Profile == sourceProfile.Profile)
            {
                // 編集イベント通知
                if (OnResettingProfile(sender, sourceProfile, compareProfile, targetProfileProperty))
                {
                    this.SetCurrentProfileNumber(sourceProfile.Profile);
                }
            }
        }

        /// <summary>
        /// プロファイル保存
        /// </summary>
        /// <param name="sourceProfile">保存対象</param>
        public void SaveProfile(object sender, T sourceProfile, T compareProfile, string targetProfileProperty = null)
        {
            // 編集イベント通知
            if (OnSavingProfile(sender, sourceProfile, compareProfile, targetProfileProperty))
            {
                // Records whether any SetSavingParam call reported a command; if none did, the
                // save command is skipped.
                bool isAnySendCommand = false;

                // With isSaving set and paramSettingEvent reset, SendImpl holds a batch for up to
                // 5000 ms until every property has been processed, so a batch is not sent while
                // the parameter set is half applied.
                isSaving = true;
                paramSettingEvent.Reset();
                // Walks every public property of the concrete profile type via reflection. A
                // non-empty targetProfileProperty narrows this to the property with exactly that
                // name; a name that matches nothing yields no command and therefore no save.
                foreach (var property in sourceProfile.GetType().GetProperties())
                {
                    // プロパティ指定された場合は、その項目のみ対象をする、指定されていなければ全て
                    if (string.IsNullOrEmpty(targetProfileProperty) ||
                        property.Name == targetProfileProperty)
                    {
                        isAnySendCommand |= this.SetSavingParam(property, sourceProfile, compareProfile, null);
                    }
                }
                // Releases any waiting SendImpl batch before the save command is issued.
                paramSettingEvent.Set();

                if (isAnySendCommand)
                {
                    // プロファイル保存コマンド送信
                    this.SaveProfileCommand(sourceProfile.Profile);
                }

                isSaving = false;
            }
        }

        /// <summary>
        /// インポートしたプロファイル情報をデバイスへ書込み
        /// </summary>
        /// <param name="importProfile"></param>
        public void ImportProfile(T importProfile, IEnumerable<string> notImportProperty, object obj)
        {
            // プロファイル編集イベント通知
            OnImportingProfile(importProfile.Profile);
            // Unlike SaveProfile, no compare profile is passed, and the save command is always
            // sent, whether or not any property produced a command.
            isSaving = true;
            paramSettingEvent.Reset();

            // 除外項目を取り除いたリストからコマンドを発行する
            foreach (var property in importProfile.GetType().GetProperties().
                Where(i => notImportProperty != null ? !(notImportProperty?.Contains(i.Name)) ?? false : true))
            {
                // Skips properties whose names appear in notImportProperty; a null list imports
                // every property. obj is passed through to SetSavingParam unchanged.
                this.SetSavingParam(property, importProfile, null, obj);
            }

            paramSettingEvent.Set();

            // プロファイル保存コマンド送信
            this.SaveProfileCommand(importProfile.Profile);

            isSaving = false;
        }

        /// <summary>
        /// The base version only records which profile is being read: the given one when
        /// isCurrentRead is true, otherwise the device's current profile. OnHidGetProfileCompleted
        /// later checks this against CurrentProfile.
        /// </summary>
        public virtual void StartGetProfile(PROFILE profile, bool isCurrentRead = true)
        {
            if (isCurrentRead)
            {
                this.gettingProfile = profile;
            }
            else
            {
                this.gettingProfile = CurrentProfile;
            }
        }

        /// <summary>
        /// プロファイル保存前処理
        /// </summary>
        /// <param name="sourceProfile"></param>
        /// <param name="compareProfile"></param>
        /// <returns></returns>
        protected virtual bool OnSavingProfile(object sender, T sourceProfile, T compareProfile, string targetProfileProperty = null)
        {
            // By default every save proceeds; an override can return false to cancel SaveProfile
            // entirely.
            return true;
        }

        /// <summary>
        /// Same default for ResetProfile; returning false skips setting the profile number again.
        /// </summary>
        protected virtual bool OnResettingProfile(object sender, T sourceProfile, T compareProfile, string targetProfileProperty = null)
        {
            return true;
        }

        /// <summary>
        /// プロファイルインポート前処理
        /// </summary>
        /// <param name="profile"></param>
        protected virtual void OnImportingProfile(PROFILE profile)
        {
        }

        /// <summary>
        /// 同一トランザクションのコマンドか判定
        /// </summary>
        /// <param name="packet1"></param>
        /// <param name="packet2"></param>
        /// <returns></returns>
        protected virtual bool IsSameTransactionCommand(
                    ushort commandIndex, 
                    KeyboardMousePacketValue packet1, 
                    KeyboardMousePacketValue packet2)
        {
            // The low byte of commandIndex carries the command type; for example 0x0102 & 0x00ff
            // gives 0x02, which is then cast to COMMAND.
            var cmd = (COMMAND)Convert.ToByte(commandIndex & 0x00ff);
            switch (cmd)
            {
                case COMMAND.NOTIFY:
                    // NOTIFY replies match when the high byte, which MakeSendPacket fills with the
                    // profile, is the same; the packet counter in the low byte may differ as
                    // packets advance.
                    return packet1?.HighByte == packet2?.HighByte;
                case COMMAND.SET:
                    // SET replies must match both bytes, which ties each acknowledgment to the
                    // exact packet sent; a null packet1 counts as no match.
                    return packet1?.Equals(packet2) ?? false;
                case COMMAND.GET:
                    return packet1?.HighByte == packet2?.HighByte;
            }

            // Any other command type never counts as the same transaction.
            return false;
        }

        /// <summary>
        /// 同一トランザクションのコマンドか判定
        /// </summary>
        /// <param name="packet1"></param>
        /// <param name="packet2"></param>
        /// <returns></returns>
        private bool IsSameTransactionCommand(
                    KeyboardMousePacket packet1, 
                    KeyboardMousePacket packet2)
        {
            // Compares the packet values only when a sent packet is pending and both full command
            // indexes are equal. With lastSendCommand null this returns false, so
            // AnalyzeReceiveCommand ignores set acknowledgments and GET replies that are not
            // marked AlwaysReceive.
            if (packet1 != null && packet1.CommandIndex == packet2?.CommandIndex)
            {
                return IsSameTransactionCommand(packet1.CommandIndex, packet1.Packet, packet2?.Packet);
            }

            return false;
        }

        /// <summary>
        /// コマンド送信処理
        /// </summary>
        /// <param name="commandIndex"></param>
        /// <param name="packetLowByte"></param>
        protected void StartGetCommand(ushort commandIndex, PROFILE profile = 0, byte packetLowByte = 0)
        {
            // Queues a request with the profile as the high byte, the packet number as the low
            // byte, location 0 and no location table.
            this.Send(commandIndex, (byte)profile, packetLowByte, 0, null);
        }

        /// <summary>
        /// コマンド送信確認イベント
        /// </summary>
        /// <param name="packet"></param>
        protected override void OnDataSend(UsbPacket packet)
        {
            base.OnDataSend(packet);
            // The cast yields null for a packet that is not a KeyboardMousePacket, and HidDataSend
            // then carries null.
            this.OnHidDataSend(packet as KeyboardMousePacket);
        }

        /// <summary>
        /// コマンド送信確認
        /// </summary>
        /// <param name="packet"></param>
        protected virtual void OnHidDataSend(KeyboardMousePacket packet)
        {
            // Handlers run later on the application dispatcher, not on the calling thread; with no
            // Application, the event is not raised.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                this.HidDataSend?.Invoke(this, new HidDataEventArgs(packet));
            });
        }

        /// <summary>
        /// 受信処理
        /// </summary>
        protected override void OnReceiveSizeCompleted()
        {
            // The base calls this each time ReceiveSize bytes have arrived; the phase says what
            // those bytes were and how many to read next. One report runs WAIT_LENGTH, then
            // WAIT_ALL_DATA and WAIT_PACKET_END, or WAIT_INVALID_PACKET_END for an unknown
            // command, then back to WAIT_LENGTH.
            switch (phase)
            {
                case COMMAND_RECIEVE_PHASE.WAIT_LENGTH:

                    KeyboardMousePacket packet;
                    KeyboardMouseCommandInfo info;
                    // Only the header is present here. The result is discarded; packet and info
                    // are used only to learn the expected payload length.
                    this.AnalyzeReceiveCommand(ReceiveData.ToArray(), out packet, out info);

                    // The default payload length is the header's length byte, data[3].
                    int length = ReceiveData[3];
                    COMMAND_RECIEVE_PHASE nextPhase = COMMAND_RECIEVE_PHASE.WAIT_ALL_DATA;

                    if (info != null && info.GetLength != null)
                    {
                        // A command with its own GetLength computes the payload size from the
                        // parsed header instead of data[3].
                        length = info.GetLength(packet.CommandIndex, packet.Packet, packet.Length, false);
                    }
                    else if (info == null)
                    {
                        // For an unknown command type or index, the rest of the report is skipped
                        // without parsing; that phase ignores the length passed.
                        nextPhase = COMMAND_RECIEVE_PHASE.WAIT_INVALID_PACKET_END;
                    }

                    // For example, a header length of 10 makes SetReceivePhase read bytes 4
                    // through 13, so ReceiveSize becomes 14.
                    this.SetReceivePhase(nextPhase, length);
                    break;

                case COMMAND_RECIEVE_PHASE.WAIT_ALL_DATA:
                    {
                        // The full packet is now available. Its classification decides whether it
                        // completes a response, triggers the next outgoing packet, is one more
                        // part to store, or is dropped.
                        RESULT result = this.AnalyzeReceiveCommand(ReceiveData.ToArray(), out packet, out info);
                        switch (result)
                        {
                            case RESULT.OK:
                                // The last part is stored before OnReceiveCompleted, so the joined
                                // payload includes it.
                                info.ReceivePackets.Add(packet.Packet, packet.Data);
                                this.OnReceiveCompleted(packet, info);
                                break;

                            case RESULT.SEND_NEXT_PACKET:
                                // The device acknowledged SET packet N and more packets remain, so
                                // packet N+1, with the same command index and high byte, is built
                                // and written at once from the receive path, outside the batched
                                // queue.
                                KeyboardMousePacket sendCommand = this.MakeSendPacket(
                                        packet.CommandIndex, packet.Packet.HighByte, (byte)(packet.Packet.LowByte + 1));

                                // Updating lastSendCommand first lets the next acknowledgment
                                // match this packet in IsSameTransactionCommand.
                                this.lastSendCommand = sendCommand;
                                result = this.Write(sendCommand);
                                if (result == RESULT.OK)
                                {
                                    // The acknowledged part is stored only after the write
                                    // succeeded; progress of a save command is also reported
                                    // through HidSaving.
                                    info.ReceivePackets.Add(packet.Packet, packet.Data);
                                    if (IsSaveCommand(packet))
                                    {
                                        this.OnHidSaving(packet);
                                    }
                                }
                                else
                                {
                                    // A failed write discards the partial payload and raises an
                                    // error that also clears the pending commands.
                                    this.RemoveReceivePackets(info);
                                    this.OnHidError(result, ReceiveData.ToArray());
                                }
                                break;

                            case RESULT.RECV_NEXT_PACKET:
                                // An intermediate GET part is kept until the final part arrives.
                                info.ReceivePackets.Add(packet.Packet, packet.Data);
                                break;

                            case RESULT.IGNORE_PACKET:
                                // A dropped packet leaves the stored parts untouched.
                                break;

                            default:
                                // Any error result discards the partial payload. doStopTimer is
                                // false, so lastSendCommand and lastSendGetCommand stay set;
                                // SendImpl keeps waiting and retries after its timeout.
                                this.RemoveReceivePackets(info);
                                this.OnHidError(result, ReceiveData.ToArray(), false);
                                break;
                        }
                    }
                    // Every path ends by skipping to the end of the report.
                    this.SetReceivePhase(COMMAND_RECIEVE_PHASE.WAIT_PACKET_END);
                    break;

                case COMMAND_RECIEVE_PHASE.WAIT_PACKET_END:
                case COMMAND_RECIEVE_PHASE.WAIT_INVALID_PACKET_END:
                    // The report is fully consumed; the parser resets for the next header.
                    this.SetReceivePhase(COMMAND_RECIEVE_PHASE.WAIT_LENGTH);
                    break;
            }
        }

        /// <summary>
        /// Logging hook for packets whose payload was applied with SetParam; the base version does
        /// nothing.
        /// </summary>
        protected virtual void OutputLog(KeyboardMousePacket packet)
        {
            
        }

        /// <summary>
        /// コマンド受信通知
        /// </summary>
        /// <param name="packet"></param>
        protected virtual void OnHidDataReceived(KeyboardMousePacket packet)
        {
            // Get応答 or Set応答なら受信済みにする
            if (this.lastSendCommand?.CommandIndex == packet.CommandIndex
                && (packet.Command == COMMAND.GET || packet is KeyboardMouseSetResponsePacket))
            {
                // A GET reply, or a set acknowledgment, for the pending command index ends the
                // wait in SendImpl. Clearing lastSendCommand makes later replies count as other
                // transactions, and setting recievedEvent releases the sender. NOTIFY packets
                // never release it.
                this.lastSendCommand = null;
                this.recievedEvent.Set();
            }
            // Raised asynchronously on the application dispatcher, after the wait above has been
            // released.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                this.HidDataReceived?.Invoke(this, new HidDataEventArgs(packet));
            });
        }

        /// <summary>
        /// 通信エラー通知
        /// </summary>
        /// <param name="result"></param>
        protected virtual void OnHidError(RESULT result, byte[] packet = null, bool doStopTimer = true)
        {
            // When doStopTimer is true, the pending command is dropped, so later replies are
            // ignored and GET chaining stops; the receive path passes false for errors the device
            // reports.
            if (doStopTimer)
            {
                this.lastSendCommand = null;
                this.lastSendGetCommand = null;
            }
            // HidError handlers run later on the application dispatcher.
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                this.HidError?.Invoke(this, new HidErrorEventArgs(result, packet));
            });
        }

        /// <summary>
        /// プロファイル保存中確認
        /// </summary>
        /// <param name="packet"></param>
        protected virtual void OnHidSaving(KeyboardMousePacket packet)
        {
            Application.Current?.Dispatcher?.InvokeAsync(() =>
            {
                this.HidSaving?.Invoke(this, new HidDataEventArgs(packet));
            });
        }

        /// <summary>
        /// プロファイル取得完了
        /// </summary>
        /// <param name="packet"></param>
        protected virtual void OnHidGetProfileCompleted(KeyboardMousePacket packet)
        {
            // The device profile may change during a multi-command read. Completion is raised only
            // if it still equals the profile recorded by StartGetProfile; otherwise the read
            // restarts for the new profile.
            if (this.CurrentProfile == this.gettingProfile)
            {
                // Clearing pending state stops OnReceiveCompleted from chaining further GET
                // commands.
                this.lastSendCommand = null;
                this.lastSendGetCommand = null;
                Application.Current?.Dispatcher?.InvokeAsync(() =>
                {
                    this.HidGetProfileCompleted?.Invoke(this, new HidGetProfileCompletedArgs(packet));
                });
            }
            else
            {
                // 変更されていたら、新しいプロファイルで取得しなおし
                this.StartGetProfile(this.CurrentProfile, true);
            }
        }

        /// <summary>
        /// 受信済みデータを全解除
        /// </summary>
        /// <param name="info"></param>
        private void RemoveReceivePackets(
            KeyboardMouseCommandInfo info, 
            Action<byte[]> removingAction = null)
        {
            // Iterates a snapshot so entries can be removed from the live collection;
            // removingAction gets each payload only if its removal succeeded.
            foreach (var item in info.ReceivePackets.ToList())
            {
                if (info.ReceivePackets.Remove(item.Key))
                {
                    removingAction?.Invoke(item.Value);
                }
            }
        }

        /// <summary>
        /// コマンド送信
        /// </summary>
        private void SendImpl(IList<KeyboardMouseSendCommandArgs> args)
        {
            // 保存中は、コマンド送信を待機
            if (isSaving)
            {
                // While SaveProfile or ImportProfile is applying parameters, the batch waits for
                // paramSettingEvent for at most 5000 ms. The wait result is ignored, so the batch
                // goes ahead after the timeout either way.
                paramSettingEvent.Wait(PARAM_SET_TIMEOUT);
            }

            // 重複を除いて送信
            foreach (var arg in args.Distinct())
            {
                // ポートが閉じていた場合は、コマンド送信を中断
                if (!this.IsOpen)
                {
                    // Each distinct command in the batch is sent once, using the args type's
                    // equality. A closed port stops the batch, and the remaining commands are
                    // dropped, not requeued.
                    break;
                }
                // デバイスがいなくなったら処理を抜ける
                if (commandSubject.IsDisposed)
                {
                    // The Subject was disposed after an earlier retry failure, so the rest of the
                    // batch is abandoned.
                    return;
                }
                // ロケーションテーブルの位置を設定
                if (arg.LocationTable != null) { 
                    // Sets the location on the shared table right before the packet for this
                    // command is built.
                    arg.LocationTable.Location = arg.Location;
                }

                // SET data is read from the parameter object now, at send time, not when Send was
                // called.
                var sendCommand = this.MakeSendPacket(arg.CommandIndex, arg.Profile, arg.PacketLowByte);

                // Set-retry commands get 3 attempts; all others get up to 60.
                var maxRetryNum = arg.IsSetRetry ? SET_RETRY_MAX_COUNT : 60;

                SendRetryNum = 0;

                // Each attempt rewrites the same packet and waits for its reply. The loop ends on
                // a reply, on a write failure, or right after one write for a command that is
                // neither GET nor set-retry, because nothing waits for it. A write failure is
                // reported and leaves the counter below the limit, so no teardown follows.
                while ( SendRetryNum < maxRetryNum)
                {
                    // Set only for GET commands; OnReceiveCompleted uses it to chain the next GET.
                    lastSendGetCommand = (arg.CommandIndex & 0x00ff) == (byte)COMMAND.GET ? sendCommand : null;
                    this.lastSendCommand = sendCommand;
                    // Reset before writing, so only a reply that arrives after this write releases
                    // the wait.
                    recievedEvent.Reset();
                    var result = this.Write(sendCommand);
                    if (result != RESULT.OK)
                    {
                        this.OnHidError(result, sendCommand.ToArray());

                        // 送信失敗時はリトライしないのでループを抜けて次のコマンド送信へ
                        break;
                    }

                    // 応答待ち
                    if (recievedEvent.Wait(GetRecieveTimeout()) || (lastSendGetCommand == null && !arg.IsSetRetry))
                    {
                        // 受信完了, または、応答を待たないコマンドであれば、ループを抜ける
                        break;
                    }

                    // Counts attempts that timed out; reaching maxRetryNum triggers the teardown
                    // below. For example, a GET that never gets a reply is written 60 times, each
                    // followed by a full receive timeout.
                    SendRetryNum++;
                }

                // リトライ失敗時は、コマンド送出以降全て中断する
                if (SendRetryNum == maxRetryNum)
                {
                    // Disposing stops the current subscription and makes Send drop new commands;
                    // the rest of this batch is abandoned.
                    commandSubject.Dispose();

                    // The rebuild is posted to the send thread, so the new Subject and its 20 ms
                    // buffer are created there, as in the constructor; commands that arrive before
                    // then are dropped by the IsDisposed check in Send.
                    dispatcher.InvokeAsync(() =>
                    {
                        // 送信キューを作り直す
                        commandSubject = null;
                        commandSubject = new Subject<KeyboardMouseSendCommandArgs>();
                        this.commandSubject.Buffer(SEND_INTERVAL)
                                           .Where(x => x.Any())
                                           .Subscribe(this.SendImpl);
                    });

                    // リトライ失敗を通知
                    this.OnHidError(
                        arg.IsSetRetry ? RESULT.SET_RETRY_FAILED : RESULT.GET_RECIEVE_TIMEOUT, 
                        sendCommand.ToArray());

                    // Returns after reporting SET_RETRY_FAILED for set-retry commands, or
                    // GET_RECIEVE_TIMEOUT otherwise, so no later command in this batch is sent.
                    return;
                }
            }
        }

        /// <summary>
        /// 送信コマンドパケット生成
        /// </summary>
        /// <param name="commandIndex"></param>
        /// <param name="profile"></param>
        /// <param name="packetLowByte"></param>
        /// <returns></returns>
        private KeyboardMousePacket MakeSendPacket(ushort commandIndex, byte profile, byte packetLowByte = 0)
        {
            KeyboardMouseCommandInfo info;
            // An index missing from eventTable is reported as INVALID_INDEX and yields null.
            if (!this.eventTable.TryGetValue(commandIndex, out info))
            {
                this.OnHidError(RESULT.INVALID_INDEX);
                return null;
            }

            // The high byte carries the profile and the low byte the packet number; the receive
            // side compares these in IsSameTransactionCommand.
            var sendPacket = new KeyboardMousePacketValue()
            {
                HighByte = profile,
                LowByte = packetLowByte,
            };

            byte[] data = null;
            byte length = 0;
            // Only SET packets carry data; GET and other commands go out with null data and length
            // 0.
            switch ((COMMAND)(byte)(commandIndex & 0x00ff))
            {
                case COMMAND.SET:
                    data = info.Param.GetParam(commandIndex, sendPacket);
                    if (info.GetLength != null)
                    {
                        // A command-specific GetLength can declare a length that differs from the
                        // raw data size.
                        length = info.GetLength(commandIndex, sendPacket, (byte)data.Length, true);
                        break;
                    }
                    // Otherwise the length is the data size cast to a byte.
                    length = (byte)data.Length;
                    break;
            }

            return new KeyboardMousePacket(commandIndex, sendPacket, length, data);
        }

        /// <summary>
        /// 受信フェーズ設定
        /// </summary>
        /// <param name="p"></param>
        /// <param name="length"></param>
        private void SetReceivePhase(COMMAND_RECIEVE_PHASE p, int length = 0)
        {
            // Sets how many bytes the base collects before it calls OnReceiveSizeCompleted again:
            // ReceiveIndex is where the next bytes go, and ReceiveSize is the total to gather.
            this.phase = p;
            switch (p)
            {
                case COMMAND_RECIEVE_PHASE.WAIT_LENGTH:
                    this.ReceiveIndex = 0;
                    // The header is always 4 bytes: command, index low byte, index high byte, then
                    // length.
                    this.ReceiveSize = 4;
                    this.ReceiveData.Clear();
                    break;
                case COMMAND_RECIEVE_PHASE.WAIT_ALL_DATA:
                    this.ReceiveIndex = this.ReceiveSize;
                    // Extends the target past the header by the payload length.
                    this.ReceiveSize += length;
                    break;
                case COMMAND_RECIEVE_PHASE.WAIT_PACKET_END:
                case COMMAND_RECIEVE_PHASE.WAIT_INVALID_PACKET_END:
                    this.ReceiveIndex = this.ReceiveSize;
                    // Reads up to the full report length, so the next header starts at a report
                    // boundary.
                    this.ReceiveSize = InReportDataLength;
                    break;
            }
        }

        /// <summary>
        /// 受信完了
        /// </summary>
        /// <param name="packet"></param>
        private void OnReceiveCompleted(
            KeyboardMousePacket packet, 
            KeyboardMouseCommandInfo info)
        {
            // Joins every stored part of this command into one payload and empties ReceivePackets;
            // parts with null data add nothing.
            List<byte> recvParamData = new List<byte>();
            this.RemoveReceivePackets(info, (byte[] data) =>
            {
                if (data != null)
                {
                    recvParamData.AddRange(data);
                }
            });

            try
            {
                // Notifications, GET replies and SET packets that carry data are applied to the
                // parameter object; plain set acknowledgments are not.
                if (packet.Command == COMMAND.NOTIFY
                    || packet.Command == COMMAND.GET
                    || (packet.Command == COMMAND.SET && !(packet is KeyboardMouseSetResponsePacket)))
                {
                    info.Param.SetParam(recvParamData.ToArray(), packet.CommandIndex, packet.Packet);
                    // プロファイル変わる前に取る
                    OutputLog(packet);
                }
                // Always raised, and may release the wait in SendImpl.
                this.OnHidDataReceived(packet);

                // During a GET sequence, the derived class decides on and sends the next GET.
                if (this.lastSendGetCommand != null)
                {
                    SendNextGetCommand(packet);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from SetParam, the handlers or the chaining are logged and swallowed,
                // so the receive state machine keeps running.
                Logger.Current.Exception(ex);
            }
        }

        /// <summary>
        /// 受信コマンド解析
        /// </summary>
        /// <param name="data"></param>
        /// <param name="packet"></param>
        /// <returns></returns>
        private RESULT AnalyzeReceiveCommand(byte[] data, out KeyboardMousePacket packet, out KeyboardMouseCommandInfo info)
        {
            // Besides OK, the result tells the caller what to do next: SEND_NEXT_PACKET,
            // RECV_NEXT_PACKET, IGNORE_PACKET, or an error. info is null when the command type or
            // index is unknown.
            RESULT result = RESULT.OK;

            // レポートから値を取り出す
            //   data[0] - コマンド
            //   data[1] - コマンドインデックス下位
            //   data[2] - コマンドインデックス上位
            //   data[3] - データ長
            //   data[4] - パラメータ1
            byte[] recvParam = data.Length > 4 ? data[4..] : null;

            // recvParam holds the bytes after the header, or null when only the header has
            // arrived; the command byte selects the parser.
            switch (data[0])
            {
                case (byte)(COMMAND.SET | COMMAND.OPTION_RESULT):
                    // A result-flagged SET whose length byte equals OK or NG is an acknowledgment.
                    // Otherwise it is parsed as a packet that carries data, which stays OK without
                    // any transaction check.
                    if (data[3] == unchecked((byte)RECEIVE_STATUS.OK) || data[3] == unchecked((byte)RECEIVE_STATUS.NG))
                    {
                        // Set応答
                        packet = new KeyboardMouseSetResponsePacket(data);
                    } else
                    {
                        packet = new KeyboardMousePacket(data);
                    }

                    if (!this.eventTable.TryGetValue(packet.CommandIndex, out info))
                    {
                        result = RESULT.INVALID_INDEX;
                        break;
                    }

                    if (packet is KeyboardMouseSetResponsePacket res)
                    {
                        switch (res.Status)
                        {
                            case RECEIVE_STATUS.OK:
                                var sendPacket = packet as KeyboardMouseSetResponsePacket;

                                // An acknowledged packet number below the command's maximum means
                                // more packets remain to be sent.
                                if (sendPacket.Packet.LowByte < info.Param.GetMaxPacketOfLength(sendPacket.CommandIndex, sendPacket.Packet, sendPacket.Length, false, recvParam))
                                {
                                    // Only an acknowledgment for the next expected packet number
                                    // advances the send; duplicate or out-of-order acknowledgments
                                    // are ignored.
                                    if (info.GetNextReceivePacketNo(packet.Packet) == packet.Packet.LowByte)
                                    {
                                        result = RESULT.SEND_NEXT_PACKET;
                                    }
                                    else
                                    {
                                        result = RESULT.IGNORE_PACKET;
                                    }
                                    break;
                                }

                                // 送信完了
                                break;

                            // NG maps each device error code to a RESULT; unknown codes become
                            // INVALID_ERROR_CODE.
                            case RECEIVE_STATUS.NG:
                                switch (res.ErrorCode)
                                {
                                    case ERROR_CODE.COMMAND_CONTENT_ERROR:
                                        result = RESULT.COMMAND_CONTENT_ERROR;
                                        break;

                                    case ERROR_CODE.KEY_CONTENT_ERROR:
                                        result = RESULT.KEY_CONTENT_ERROR;
                                        break;

                                    case ERROR_CODE.INDEX_CONTENT_ERROR:
                                        result = RESULT.INDEX_CONTENT_ERROR;
                                        break;
                                        
                                    case ERROR_CODE.LENGTH_CONTENT_ERROR:
                                        result = RESULT.LENGTH_CONTENT_ERROR;
                                        break;

                                    case ERROR_CODE.DATA_CONTENT_ERROR:
                                        result = RESULT.DATA_CONTENT_ERROR;
                                        break;

                                    default:
                                        result = RESULT.INVALID_ERROR_CODE;
                                        break;
                                }
                                break;

                            default:
                                result = RESULT.INVALID_RECEIVE_STATUS;
                                break;
                        }

                        // 送信コマンドと同一トランザクションでなければ読み飛ばす
                        if (!this.IsSameTransactionCommand(this.lastSendCommand, packet))
                        {
                            // Overrides every earlier result, errors included, when the
                            // acknowledgment does not match the pending packet.
                            result = RESULT.IGNORE_PACKET;
                        }
                    }

                    break;

                case (byte)COMMAND.NOTIFY:
                    packet = new KeyboardMousePacket(data);
                    // NOTIFY packets are accepted whenever their index is known, without any
                    // transaction check.
                    if (!this.eventTable.TryGetValue(packet.CommandIndex, out info))
                    {
                        result = RESULT.INVALID_INDEX;
                    }
                    break;

                case (byte)COMMAND.GET:
                    packet = new KeyboardMousePacket(data);

                    if (!this.eventTable.TryGetValue(packet.CommandIndex, out info))
                    {
                        result = RESULT.INVALID_INDEX;
                        break;
                    }

                    // The highest packet number for this reply, computed from the header length
                    // and the payload.
                    var maxNum = info.Param.GetMaxPacketOfLength(packet.CommandIndex, packet.Packet, data[3], false, recvParam);
                    // For example, with maxNum 3 and SmallValueOK, packets 0, 1 and 2 arriving in
                    // order return RECV_NEXT_PACKET and are stored; packet 3 keeps OK and
                    // completes the reply. An out-of-order packet is ignored.
                    if (packet.Packet.LowByte < maxNum)
                    {
                        if (info.CheckPacketLowBit.HasFlag(KeyboardMousePacketLowBitCheckProtocol.SmallValueIgnore))
                        {
                            result = RESULT.IGNORE_PACKET;
                        }
                        else if (info.CheckPacketLowBit.HasFlag(KeyboardMousePacketLowBitCheckProtocol.SmallValueOK))
                        {
                            if (info.GetNextReceivePacketNo(packet.Packet) == packet.Packet.LowByte)
                            {
                                result = RESULT.RECV_NEXT_PACKET;
                            }
                            else
                            {
                                result = RESULT.IGNORE_PACKET;
                            }
                        }
                        else
                        {
                            result = RESULT.UNEXPECTED_PACKET;
                        }

                    } else if (packet.Packet.LowByte > maxNum)
                    {
                        // Above maxNum, the flags decide: ignore the packet, accept it as OK, or
                        // report UNEXPECTED_PACKET.
                        if (info.CheckPacketLowBit.HasFlag(KeyboardMousePacketLowBitCheckProtocol.LargeValueIgnore))
                        {
                            result = RESULT.IGNORE_PACKET;
                        }
                        else if (info.CheckPacketLowBit.HasFlag(KeyboardMousePacketLowBitCheckProtocol.LargeValueOK))
                        {
                            // ここでは次のコマンドが受信できるかの判定はできないのでパス
                        }
                        else
                        {
                            result = RESULT.UNEXPECTED_PACKET;
                        }
                    }

                    // 送信コマンドと同一トランザクションでなく、常時受信対象でもなければ読み飛ばす
                    if (!this.IsSameTransactionCommand(this.lastSendCommand, packet) && !info.AlwaysReceive)
                    {
                        // Overrides earlier results unless the reply matches the pending request
                        // or the command is marked AlwaysReceive.
                        result = RESULT.IGNORE_PACKET;
                    }

                    break;

                // An unknown command byte gives no packet and no info, so OnReceiveSizeCompleted
                // skips the rest of the report.
                default:
                    packet = null;
                    info = null;
                    result = RESULT.INVALID_COMMAND;
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// ２バイト単位で扱う型
    /// </summary>
    public class KeyboardMousePacketValue : ValueUnionBase, IComparable<KeyboardMousePacketValue>
    {
        protected override int SeparateBit => 4;

        public KeyboardMousePacketValue()
        { }

        public KeyboardMousePacketValue(ushort field) : base(field)
        { }

        /// <summary>
        /// 上位・下位バイトの値に対して大小比較
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns>比較結果</returns>
        public int CompareTo(KeyboardMousePacketValue other)
        {
            // Orders by high byte first, then low byte. For example, (1,5) against (1,2) falls
            // through to the low bytes and returns a positive value, while (0,9) against (1,0) is
            // negative. other must not be null.
            var r = this.HighByte.CompareTo(other.HighByte);
            if (r == 0)
            {
                return this.LowByte.CompareTo(other.LowByte);
            }
            return r;
        }
    }
}
