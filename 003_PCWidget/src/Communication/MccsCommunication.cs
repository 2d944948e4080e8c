/*
 * Queues monitor control (VCP) commands per target device and sends them from one background loop,
 * with completion callbacks delivered on a dedicated dispatcher thread. SendCommand appends to the
 * device's queue and signals the loop. Each pass takes at most one command per device, collapsing
 * repeats of the same type and VCP code into the latest one, sends them in parallel with retries,
 * then sleeps for a computed interval. Callbacks of duplicates are parked in
 * pendingCallbackCommands while a matching command is still queued, and are released with the last
 * matching result. CancelAllCommand and Dispose stop the loop and report Canceled to callbacks
 * still queued or parked.
 */
using PCWidget.Model;
using PCWidget.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PCWidget.Communication
{
    public abstract class MccsCommunication : IDisposable
    {
        /// <summary>
        /// Default pause after a pass when no sent command carries its own interval.
        /// </summary>
        public static int COMMAND_INTERVAL { get; set; } = 0;
        /// <summary>
        /// Pause between retries in SendWrapper; cancelEvent cuts it short.
        /// </summary>
        public static int RETRY_COMMAND_INTERVAL { get; set; } = 300;
        private static int RETRY_COUNT => MonitorDeviceEnumerator.RETRY_OPEN_COUNT;

        /// <summary>
        /// Task running SendThread; it is awaited by Dispose and replaced by Initialize.
        /// </summary>
        private Task sendThread;
        /// <summary>
        /// Dispatcher of the callback thread created in the constructor; callbacks from SendTask
        /// and Dispose, and every change to pendingCallbackCommands, run through it.
        /// </summary>
        private Dispatcher callbackThreadDispatcher;

        /// <summary>
        /// Per-device queues of unsent commands; after a send, a device's queue is replaced
        /// wholesale rather than dequeued.
        /// </summary>
        private ConcurrentDictionary<MonitorDeviceTab, ConcurrentQueue<MccsCommand>> commandQueue
            = new ConcurrentDictionary<MonitorDeviceTab, ConcurrentQueue<MccsCommand>>();

        /// <summary>
        /// Commands whose callbacks are held back because a matching command was still queued when
        /// a send finished.
        /// </summary>
        private ConcurrentDictionary<MonitorDeviceTab, ConcurrentQueue<MccsCommand>> pendingCallbackCommands
            = new ConcurrentDictionary<MonitorDeviceTab, ConcurrentQueue<MccsCommand>>();

        /// <summary>
        /// Set to stop the send loop and abort retries; Initialize resets it.
        /// </summary>
        private readonly ManualResetEventSlim cancelEvent = new ManualResetEventSlim(false);
        /// <summary>
        /// Signalled by SendCommand when work arrives; the loop resets it under lockObject after
        /// each pass.
        /// </summary>
        ManualResetEventSlim commandWaitingEvent = new ManualResetEventSlim(true);
        /// <summary>
        /// Lets Initialize block until SendThread is actually running.
        /// </summary>
        private ManualResetEventSlim sendThreadLaunchedEvent = new ManualResetEventSlim();

        private bool disposedValue;
        /// <summary>
        /// Guards disposedValue and the commandQueue updates made by SendCommand, the send loop and
        /// SendTask.
        /// </summary>
        private object lockObject = new object();

        // ライフサイクル制御専用ロック。
        private readonly object lifecycleLock = new object();

        protected MccsCommunication()
        {
            Initialize();

            var dispatcherReady = new ManualResetEventSlim(false);
            new Thread(() =>
            {
                // The dispatcher is captured once this thread has started; the constructor waits
                // for it so callbacks never see a null dispatcher.
                callbackThreadDispatcher = Dispatcher.CurrentDispatcher;
                dispatcherReady.Set();
                // Shuts the callback dispatcher down when the application dispatcher begins
                // shutting down, which lets Dispatcher.Run below return.
                Application.Current.Dispatcher.ShutdownStarted += (o, e) =>
                {
                    callbackThreadDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                };
                Dispatcher.Run();
            })
            { Name = "MccsCommunicationCallbackThread", IsBackground = true }.Start();
            dispatcherReady.Wait();
        }

        private void Initialize()
        {
            // Also reached from CancelAllCommand after Dispose, so every flag is reset here to
            // make the instance accept commands again.
            commandWaitingEvent.Reset();
            disposedValue = false;
            cancelEvent.Reset();

            sendThreadLaunchedEvent.Reset();
            sendThread = Task.Run(SendThread);

            // SendThreadの起動完了を待機
            sendThreadLaunchedEvent.Wait();
        }

        public void CancelAllCommand()
        {
            // ライフサイクル更新を専用ロックで直列化する。
            lock (lifecycleLock)
            {
                // Tears down and restarts the same instance: queued commands get Canceled
                // callbacks, a fresh send loop starts, and later SendCommand calls are accepted
                // again. The callback thread keeps running.
                Dispose();
                Initialize();
            }
        }
        // このメソッドは、カスタムの破棄ロジックを実行するため、またはオプションでマネージド リソースを解放するために使用されます。
        protected virtual void Dispose(bool disposing)
        {
            lock (lockObject)
            {
                // A second call does nothing. SendCommand also reads the flag to reject new work.
                if (disposedValue) return;
                disposedValue = true;
            }

            if (disposing) // 削除する必要のある、追加のマネージドリソースを破棄する。
            {
                // Makes WaitAny in SendThread return index 0 and makes SendWrapper give up its
                // retries.
                cancelEvent.Set();
                if (sendThread != null)
                {
                    try
                    {
                        // Blocks until SendThread returns. The inner loop keeps draining queued
                        // commands, each failing fast as Canceled, before WaitAny sees the cancel.
                        sendThread.Wait();
                    }
                    catch (Exception ex)
                    {
                        Logger.Current.Exception(ex);
                    }
                    sendThread = null;
                }

                // キューに残っているコマンドのコールバックを呼び出し、
                // キューをクリアしてコールバック参照を解放する。
                // コレクションの Clear() も callbackThreadDispatcher（コールバックスレッド）で実行し、
                // pendingCallbackCommands への並行アクセスを防ぐ（SendTask の Invoke との競合回避）。
                callbackThreadDispatcher.Invoke(() =>
                {
                    // Parked callbacks are handled first, then those of never-sent commands, and
                    // all of them receive Canceled.
                    foreach (var kv in pendingCallbackCommands)
                    {
                        foreach (var command in kv.Value)
                        {
                            command.Callback?.Invoke(MccsCommandResult.Canceled, command);
                        }
                        kv.Value.Clear();
                    }
                    pendingCallbackCommands.Clear();

                    foreach (var q in commandQueue)
                    {
                        foreach (var command in q.Value)
                        {
                            command.Callback?.Invoke(MccsCommandResult.Canceled, command);
                        }
                        q.Value.Clear();
                    }
                    commandQueue.Clear();
                });
            }
        }
        public void Dispose()
        {
            // CancelAllCommand 以外の呼び出し（MonitorDeviceEnumerator.Dispose() 等）も
            // lifecycleLock を経由させ、CancelAllCommand とのライフサイクル更新の競合を防ぐ。
            lock (lifecycleLock)
            {
                Dispose(true);
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Enqueues under lockObject. After disposal, the callback is instead invoked at once with
        /// Canceled on the caller's thread.
        /// </summary>
        protected void SendCommand(MccsCommand command)
        {
            lock (lockObject)
            {
                if (disposedValue)
                {
                    command.Callback?.Invoke(MccsCommandResult.Canceled, command);
                    return;
                }

                // TargetDeviceに対してのキューに追加
                commandQueue.AddOrUpdate(command.TargetDevice, f =>
                {
                    ConcurrentQueue<MccsCommand> q = new ConcurrentQueue<MccsCommand>();
                    q.Enqueue(command);
                    return q;
                }, (f, q) =>
                {
                    q.Enqueue(command);
                    return q;
                });

                // Set inside the lock so it cannot interleave with the loop's Reset. A command
                // added before the Reset is still found by the inner while check, and one added
                // after it re-signals the event.
                commandWaitingEvent.Set();
            }
        }

        // バックグラウンドスレッドを作成する
        private void SendThread()
        {
            try
            {
                sendThreadLaunchedEvent.Set();
                // WaitAny returns 0 for cancelEvent, which ends the loop; any other index means
                // commands may be waiting.
                while (WaitHandle.WaitAny(new WaitHandle[] { cancelEvent.WaitHandle, commandWaitingEvent.WaitHandle }) != 0)
                {
                    // Each iteration is one pass: at most one command per device, sent
                    // concurrently across devices.
                    while (commandQueue.Any(q => !q.Value.IsEmpty))
                    {
                        ConcurrentBag<MccsCommand> sendCommands = new ConcurrentBag<MccsCommand>();
                        ConcurrentBag<Task> sendTasks = new ConcurrentBag<Task>();
                        try
                        {
                            lock (lockObject)
                            {
                                // コマンド発火
                                Parallel.ForEach(commandQueue, (q) =>
                                {
                                    // mccs-windows.cでget_vcp_and_max((aa->addr), &val, ®_max);は
                                    // max値取得をしていないため、キューを結合せず圧縮する
                                    var queue = new Queue<MccsCommand>(commandQueue[q.Key]
                                        .GroupBy(x => new { x.CommandType, x.VcpCodeEnumString })
                                        .Select(x => x.Last()));

                                    // Groups keep first-appearance order but hold their last
                                    // command. For example, [SET A=10, GET B, SET A=20] compresses
                                    // to [SET A=20, GET B], so SET A=20 is sent in this pass.
                                    if (queue.TryDequeue(out MccsCommand command))
                                    {
                                        // 同じ対象デバイスの同じコマンドのキューをすべて取得
                                        var sameCommands = commandQueue[q.Key]
                                            .Where(g => IsSameCommand(g, command));

                                        // sameCommands is a deferred filter over the queue
                                        // instance read here. That instance is replaced below but
                                        // not emptied, so SendTask later still enumerates both SET
                                        // A entries from the example.
                                        sendTasks.Add(SendTask(command, sameCommands));

                                        // 同じ対象デバイスの同じコマンドのキューをすべて削除
                                        commandQueue[q.Key] =
                                            new ConcurrentQueue<MccsCommand>(commandQueue[q.Key].Except(sameCommands));

                                        sendCommands.Add(command);
                                    }
                                });
                            }
                        }
                        finally
                        {
                            // Waits for every send and its callback handoff before pausing, even
                            // if dispatching threw; exceptions from the tasks are only logged.
                            WaitAllSendTasks(sendTasks);
                        }
                        // Takes the largest explicit interval, or COMMAND_INTERVAL when no sent
                        // command has one. For example, intervals 500 and forced 200 give 500
                        // here.
                        var delay = sendCommands
                            .Where(c => c.CommandInterval != null).Select(c => c.CommandInterval)
                            .DefaultIfEmpty(COMMAND_INTERVAL).Max().GetValueOrDefault();
                        // Forced intervals then override: the result is the largest forced value
                        // even when it is smaller, so the example sleeps 200 ms. Without forced
                        // commands, the first value stands.
                        delay = sendCommands.Where(c => c.IntervalForcely && c.CommandInterval != null)
                            .Select(c => c.CommandInterval.GetValueOrDefault()).DefaultIfEmpty(delay).Max();
                        Thread.Sleep(delay);
                        lock (lockObject)
                        {
                            // キューが全てなくなるおそれがあるため
                            // 送信し終わったらループ終了でなく、コマンドWaiting待機へ移行
                            commandWaitingEvent.Reset();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the send loop; only Initialize, via CancelAllCommand, starts
                // a new one.
                Logger.Current.Exception(ex);
            }
        }

        /// <summary>
        /// Exceptions from individual tasks are logged one by one rather than propagated, so one
        /// failing device does not stop the loop.
        /// </summary>
        private static void WaitAllSendTasks(ConcurrentBag<Task> sendTasks)
        {
            var tasks = sendTasks.ToArray();
            if (tasks.Length == 0) return;
            try
            {
                Task.WaitAll(tasks);
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.InnerExceptions)
                {
                    Logger.Current.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Sends one command and decides where the callbacks of its duplicates go. If the device
        /// queue still holds a matching command, per IsSameCommandForCallback, the callbacks are
        /// parked. Otherwise they fire with this result, together with any parked callbacks of the
        /// same type and code. For example, if SET A=10 is sending while SET A=20 is queued, SET
        /// A=10's callbacks park. When SET A=20 completes with nothing left queued, both callbacks
        /// receive its result.
        /// </summary>
        private Task SendTask(MccsCommand command, IEnumerable<MccsCommand> sameCommands)
        {
            return Task.Run(() =>
            {
                bool isCancel = false;

                MccsCommandResult result = SendWrapper(command);

                lock (lockObject)
                {
                    // isCancel becomes true when no matching command is waiting, which is the case
                    // that fires callbacks now.
                    if (!commandQueue.TryGetValue(command.TargetDevice, out var q)
                        || !q.Any(g => IsSameCommandForCallback(g, command)))
                    {
                        isCancel = true;
                    }
                }
                if (isCancel)
                {
                    callbackThreadDispatcher.InvokeAsync(() =>
                    {
                        if (pendingCallbackCommands
                                .Any(p => p.Key.Equals(command.TargetDevice)))
                        {
                            var c = pendingCallbackCommands[command.TargetDevice]
                                .Where(g => IsSameCommand(g, command));

                            // Parked commands are merged in and then removed from the pending
                            // queue, so each parked callback fires once.
                            sameCommands = c.Concat(sameCommands);

                            pendingCallbackCommands[command.TargetDevice] =
                                new ConcurrentQueue<MccsCommand>(
                                    pendingCallbackCommands[command.TargetDevice].Except(sameCommands));
                        }

                        // Each callback receives a new command carrying the sent command's type,
                        // code, device and value, with its own callback and ExParam. Callers that
                        // queued an older value therefore see the value actually sent.
                        sameCommands.ToList()
                            .ForEach(s => s.Callback?.Invoke(result,
                                    new MccsCommand(command.CommandType, command.VcpCodeEnumString,
                                        command.TargetDevice, s.Callback, command.Value.Field, command.IsGrayoutCheckGet, s.ExParam)));
                    });

                    return;
                }

                // キューのロック下から切り離されているため、直接コレクション参照を使用する
                callbackThreadDispatcher.Invoke(() =>
                {
                    pendingCallbackCommands.AddOrUpdate(command.TargetDevice, f =>
                    {
                        return new ConcurrentQueue<MccsCommand>(sameCommands);
                    }, (f, q) =>
                    {
                        foreach (var cmds in sameCommands)
                        {
                            q.Enqueue(cmds);
                        }
                        return q;
                    });
                });
            });
        }

        /// <summary>
        /// Tries Send up to RETRY_COUNT times, waiting RETRY_COMMAND_INTERVAL between attempts. A
        /// set cancel event, a display that is off or a disconnected target ends the attempts at
        /// once. The result is Canceled if cancelEvent is set, else CommunicationError, which also
        /// applies when RETRY_COUNT is zero.
        /// </summary>
        private MccsCommandResult SendWrapper(MccsCommand command)
        {
            for (int i = 0; i < RETRY_COUNT; i++)
            {
                if (cancelEvent?.IsSet != false) break;
                if (!MonitorDeviceEnumerator.IsDisplayOn) break; // ディスプレイOFF時は通信を行わない
                if (!(command.TargetDevice?.IsConnected ?? false)) break; // 切断済みデバイスへの通信を行わない
                try
                {
                    Send(command);
                    return MccsCommandResult.Success;
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    Logger.Current.Win32Error(ex.Message, ex.NativeErrorCode);
                    // ダメなのでリトライしない
                    if (ex.NativeErrorCode == unchecked((int)0xC0262584)) break;
                }
                catch (NotSupportedException ex)
                {
                    Logger.Current.Exception(ex);
                    break;
                }
                catch (Exception ex)
                {
                    // Other exceptions end the retries unless the target's monitor-type flag
                    // checked below is true.
                    Logger.Current.Exception(ex);
                    // PCPDコントローラからのコマンドだった場合は、HDMI変板切り替え時のリトライを行わず続行する
                    if (!command.TargetDevice.IsINZONEMonitor) break;
                }
                // Wait returns true as soon as cancel is set, ending the retries.
                if (cancelEvent?.Wait(RETRY_COMMAND_INTERVAL) ?? true)
                {
                    break;
                }
            }
            return cancelEvent?.IsSet != false ? MccsCommandResult.Canceled : MccsCommandResult.CommunicationError;
        }

        /// <summary>
        /// In demo mode, a GET is answered from the device's stored Params without hardware.
        /// Otherwise the physical monitors behind the target's handle are opened and the command is
        /// sent. A false result becomes a Win32Exception built from the last error, so SendWrapper
        /// can classify it. DestroyPhysicalMonitors runs in finally on the hardware path, even when
        /// opening returned null.
        /// </summary>
        private void Send(MccsCommand command)
        {
            Win32API.PHYSICAL_MONITOR[] physicalMonitors = null;
            // [FOR_DEMO_MODEL]
            if (MonitorDeviceEnumerator.DEMO_MODEL.Count > 0)
            {
                if (command.CommandType == MccsCommandType.GET)
                {
                    command.Value = command.TargetDevice.Params[command.VcpCodeEnumString];
                }
                OnMccsSend(command);
                return;
            }
            try
            {
                physicalMonitors = PhysicalMonitorDeviceControl.GetPhysicalMonitorsFromHMONITOR(command.TargetDevice.Handle);

                if (physicalMonitors != null && PhysicalMonitorDeviceControl.Send(command, physicalMonitors))
                {
                    OnMccsSend(command);
                    return;
                }

                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            finally
            {
                if (!PhysicalMonitorDeviceControl.DestroyPhysicalMonitors(physicalMonitors))
                {
                    Logger.Current.Win32Error("DestroyPhysicalMonitors failed.", Marshal.GetLastWin32Error());
                }

            }
        }

        /// <summary>
        /// Called after each successful send, on the send task's thread rather than the callback
        /// thread.
        /// </summary>
        protected abstract void OnMccsSend(MccsCommand command);

        /// <summary>
        /// Matches on command type and VCP code only; values, devices and callbacks are ignored.
        /// </summary>
        private static bool IsSameCommand(MccsCommand command1, MccsCommand command2)
        {
            return command1.CommandType == command2.CommandType &&
                   command1.VcpCodeEnumString == command2.VcpCodeEnumString;
        }

        /// <summary>
        /// Also pairs a grayout-check GET with a SET of the same code, in either order, so that a
        /// queued counterpart keeps the callbacks parked.
        /// </summary>
        private static bool IsSameCommandForCallback(MccsCommand command1, MccsCommand command2)
        {
            if (command1.VcpCodeEnumString == command2.VcpCodeEnumString)
            {
                if (command1.CommandType == command2.CommandType)
                {
                    return true;
                }

                // 現象……輝度をグレーアウトした後、同コントロールから他画質の操作（[プリセットモード][拡張画質設定]等）を繰り返すと
                // 　　　　最終的に一致しなかったデバイスにて輝度グレーアウトによる停止が解除されない
                // 原因……輝度コマンド送信前に一部Enableの他画質コマンドが実行完了時に
                // 　　　　先にキューに入ったペンディング中の輝度コマンド（GET→SET）を実行完了として
                // 　　　　pendingCallbackCommandsから送信積みを削除してしまうため
                // 対応……送信積みの削除対象をGET→設定中のSET、SET→設定中のGETのみに絞り、
                // 　　　　送信積み待ちの別コマンドは送信実行を行うと変更する
                if (command1.CommandType == MccsCommandType.GET &&
                    command2.CommandType == MccsCommandType.SET &&
                    command1.IsGrayoutCheckGet)
                {
                    return true;
                }
                if (command1.CommandType == MccsCommandType.SET &&
                    command2.CommandType == MccsCommandType.GET &&
                    command2.IsGrayoutCheckGet)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
