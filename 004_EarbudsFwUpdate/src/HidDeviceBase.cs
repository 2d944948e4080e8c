/*
 * Presents a Windows HID device interface as a simple byte port. Open builds a device path from
 * the port name, opens it for overlapped read and write, reads the report capabilities, lets the
 * subclass accept or reject the device, sizes native input and output buffers from those
 * capabilities, and starts the subclass's ReceiveThread on the thread pool. ReadByte and
 * BytesToRead work on a concurrent byte queue that subclasses can fill, and OnReceived raises
 * DataReceived. WriteFile sends one output report from the native output buffer. Close tears all
 * of this down in a background task, so IsOpen stays true until that task has released the handle.
 */
using FwUpdateSharedLib;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using static FwUpdateSharedLib.Win32API;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HIDデバイスの基底クラス。
    /// </summary>
    public abstract class HidDeviceBase : IDisposable
    {
        /// <summary>
        /// HIDのキャパシティ
        /// </summary>
        protected class HidCaps
        {
            /// <summary>
            /// Interface Caps
            /// </summary>
            public HIDP_CAPS Caps;

            /// <summary>
            /// Input Value Caps
            /// </summary>
            public HIDP_VALUE_CAPS[] InputValueCaps;

            /// <summary>
            /// Output Value Caps
            /// </summary>
            public HIDP_VALUE_CAPS[] OutputValueCaps;

            /// <summary>
            /// Feature Value Caps
            /// </summary>
            public HIDP_VALUE_CAPS[] FeatureValueCaps;
        }

        /// <summary>
        /// Nativeバッファ
        /// </summary>
        protected class NativeBuffer : SafeBuffer
        {
            /// <summary>
            /// コンストラクター
            /// </summary>
            /// <param name="capacity">バッファサイズ</param>
            public NativeBuffer(int capacity) : base(true)
            {
                // AllocHGlobal returns uninitialised memory of capacity bytes, and SetHandle hands
                // it to SafeBuffer (which owns it because of base(true)), so ReleaseHandle frees
                // it when the buffer is disposed or finalized.
                SetHandle(Marshal.AllocHGlobal(capacity));
                // SafeBuffer refuses Read and Write until Initialize sets its length, and from
                // then on every access is bounds-checked against capacity bytes.
                Initialize((ulong)capacity);
            }

            /// <summary>
            /// Releaseハンドル
            /// </summary>
            /// <returns>true</returns>
            protected override bool ReleaseHandle()
            {
                // Frees the block allocated in the constructor; returning true reports that the
                // release succeeded.
                Marshal.FreeHGlobal(handle);
                return true;
            }

            /// <summary>
            /// Nativeバッファのゼロクリア
            /// </summary>
            /// <param name="offset">オフセット</param>
            /// <param name="count">取得バイト数</param>
            public void ZeroMemory(int offset, int count)
            {
                // Clears one byte per pass, moving offset forward: offset 2 and count 3 clear
                // bytes 2, 3 and 4, while a count of zero or less clears nothing; a byte past
                // capacity makes Write throw.
                for (; count > 0; --count)
                {
                    Write<byte>((ulong)offset, 0);
                    ++offset;
                }
            }
        }

        /// <summary>
        /// 受信処理
        /// </summary>
        protected abstract void ReceiveThread();

        /// <summary>
        /// HIDデバイスの確認
        /// </summary>
        /// <param name="id">ポート名</param>
        /// <param name="caps">キャパシティ</param>
        /// <returns>判定結果</returns>
        protected abstract bool IsSupportedDevice(string id, HidCaps caps);

        /// <summary>
        /// 受信バッファ
        /// </summary>
        protected ConcurrentQueue<byte> queue = new ConcurrentQueue<byte>();

        /// <summary>
        /// 破棄済み状態
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// HIDのポート名称
        /// </summary>
        protected string portName;

        /// <summary>
        /// キャパシティ
        /// </summary>
        protected HidCaps caps;

        /// <summary>
        /// ストリームのタイムアウドをミリ秒であらわす値を取得または設定
        /// </summary>
        public int WriteTimeout { get; set; } = -1;

        /// <summary>
        /// 切断中
        /// </summary>
        public bool Closing = false;

        /// <summary>
        /// HIDの状態
        /// </summary>
        protected SafeFileHandle handle;

        /// <summary>
        /// Inputのバッファ
        /// </summary>
        protected NativeBuffer nativeInputBuffer;

        /// <summary>
        /// Outputのバッファ
        /// </summary>
        protected NativeBuffer nativeOutputBuffer;

        /// <summary>
        /// HIDのステータス状態
        /// </summary>
        protected ManualResetEvent cancelEvent;

        /// <summary>
        /// タスク情報
        /// </summary>
        protected Task receiveTask;

        /// <summary>
        /// 受信処理
        /// </summary>
        public event EventHandler DataReceived;

        /// <summary>
        /// Stand-in for the devices; null in the program. When set, every port opens the device it
        /// makes and the RACE port lookup lists its ports.
        /// </summary>
        public static IHidDeviceStandIn StandIn;

        /// <summary>
        /// ポートの名称指定と取得
        /// </summary>
        public string PortName
        {
            get { return portName; }
            set
            {
                // The name can only change while closed, because the open handle was created from
                // the old name.
                if (IsOpen)
                {
                    throw new InvalidOperationException();
                }
                portName = value;
            }
        }

        /// <summary>
        /// HIDの状態チェック
        /// </summary>
        public bool IsOpen
        {
            // Only the handle decides this; Close clears it inside a background task, so IsOpen
            // can still be true for a while after Close returns, with Closing set meanwhile.
            get { return (handle != null); }
        }

        /// <summary>
        /// バイト数の取得
        /// </summary>
        public int BytesToRead
        {
            // Number of bytes in the queue that ReadByte has not yet taken.
            get { return queue.Count; }
        }

        /// <summary>
        /// デストラクター
        /// </summary>
        ~HidDeviceBase()
        {
            // The finalizer passes false, so Close is not run from here and only the disposed flag
            // is set.
            Dispose(false);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal has already run Close, so the finalizer is not needed afterwards.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="disposing">処理状態</param>
        protected void Dispose(bool disposing)
        {
            // Close runs only on the first explicit Dispose; later calls, and the finalizer path,
            // only set the flag.
            if (!disposed)
            {
                if (disposing)
                {
                    Close();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// HIDの「Open」処理
        /// </summary>
        public virtual void Open()
        {
            // A second Open on an open device is rejected; the device has to be closed, and its
            // handle cleared, first.
            if (IsOpen)
            {
                throw new InvalidOperationException();
            }
            // If any step below fails, the catch calls Close to release whatever was already
            // created and then rethrows the original exception.
            try
            {
                // ファイルハンドル取得
                handle = CreateFile(portName);
                // The error code comes from the last Win32 error that CreateFile left behind.
                if (handle.IsInvalid)
                {
                    // 例外
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }

                // キャパシティ取得
                caps = GetCaps(handle);
                // GetCaps returns null when the preparsed data or the capabilities cannot be read.
                if (caps == null)
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }

                // IsSupportedDeviceによる判定
                if (!IsSupportedDevice(portName, caps))
                {
                    // A device that the subclass rejects ends as ArgumentException, and its handle
                    // is released by the catch below.
                    throw new ArgumentException();
                }

                // Nativeバッファ作成
                nativeInputBuffer = new NativeBuffer(caps.Caps.InputReportByteLength);
                // Both buffers are exactly one report long; WriteFile always passes the full
                // OutputReportByteLength as the write size.
                nativeOutputBuffer = new NativeBuffer(caps.Caps.OutputReportByteLength);

                // HIDステータスの初期化
                cancelEvent = new ManualResetEvent(false);

                // タスク開始
                receiveTask = Task.Run(ReceiveThread);
            }
            catch
            {
                // Close works asynchronously, so the caller can see the exception before the
                // handle has actually been released.
                Close();
                throw;
            }
        }

        /// <summary>
        /// HIDの「Close」処理
        /// </summary>
        protected void Close()
        {
            // Closing stays true from here until the background task has freed everything.
            Closing = true;
            // Teardown runs on a pool task so the caller does not block on the receive thread. The
            // order matters: cancelEvent is set first so that ReceiveThread and any pending
            // WriteFile wait can stop, the task is awaited next, and only then are the handle and
            // buffers freed, so no running code touches freed memory.
            Task.Run(() =>
            {
                // ステータスのキャンセル
                cancelEvent?.Set();

                // タスクの完了
                receiveTask?.Wait();
                receiveTask?.Dispose();
                receiveTask = null;

                // ファイルハンドルの初期化
                handle?.Dispose();
                // Clearing the handle is what makes IsOpen false.
                handle = null;

                // Nativeバッファの初期化
                nativeInputBuffer?.Dispose();
                // The native buffers are freed only after the receive task has ended, since that
                // task may still be using them.
                nativeInputBuffer = null;
                nativeOutputBuffer?.Dispose();
                nativeOutputBuffer = null;

                // ステータスの初期化
                cancelEvent?.Dispose();
                // The event is disposed last, after nothing can wait on it any more.
                cancelEvent = null;

                // 受信バッファのクリア
                queue.Clear();
                // The log line says HCI when the runtime type is named HciHidDevice and Race for
                // any other type.
                CallBackMessageLog.OutputLogExcute((GetType().Name == "HciHidDevice" ? "HCI" : "Race") + " HID closed.");
                // Closing is reset only after every resource has been released and the queue
                // cleared.
                Closing = false;
            });
        }

        /// <summary>
        /// HIDのバイトデータの書込み
        /// </summary>
        /// <param name="buffer">書込みデータ</param>
        /// <param name="offset">オフセット</param>
        /// <param name="count">取得バイト数</param>
        public virtual void Write(byte[] buffer, int offset, int count)
        {
            // This method only checks its arguments and sends nothing itself: the device must be
            // open, buffer non-null and offset not negative.
            if (!IsOpen)
            {
                throw new InvalidOperationException();
            }
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
        }

        /// <summary>
        /// HIDの受信バッファの取得
        /// </summary>
        /// <returns>バッファ数</returns>
        public int ReadByte()
        {
            // ReadByte does not wait: when the queue is empty it throws TimeoutException at once;
            // otherwise it returns the oldest byte as 0 to 255.
            if (!IsOpen)
            {
                throw new InvalidOperationException();
            }
            byte buffer;
            if (queue.TryDequeue(out buffer))
            {
                return buffer;
            }
            throw new TimeoutException();
        }

        /// <summary>
        /// HID受信処理
        /// </summary>
        protected void OnReceived()
        {
            // Handlers run synchronously on whichever thread calls OnReceived.
            DataReceived?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// ファイルハンドルの生成
        /// </summary>
        /// <param name="deviceID">デバイスID</param>
        /// <returns>SafeFileHandle</returns>
        protected static SafeFileHandle CreateFile(string deviceID)
        {
            // \\?\{DEVID}#{GUID}
            return Win32API.CreateFile(@"\\?\" + deviceID.Replace(@"\", "#") + "#{" + Win32API.GUID_DEVINTERFACE_HID + "}",
                DesiredAccess.GENERIC_WRITE | DesiredAccess.GENERIC_READ,
                ShareMode.FILE_SHARE_READ | ShareMode.FILE_SHARE_WRITE,
                IntPtr.Zero,
                CreationDisposition.OPEN_EXISTING,
                FlagsAndAttributes.FILE_FLAG_OVERLAPPED,
                IntPtr.Zero);
        }

        /// <summary>
        /// HIDのファイル書込み
        /// </summary>
        protected void WriteFile()
        {
            uint numberOfBytesWritten;
            // A new event for each call is signalled when the overlapped write completes; the
            // using block disposes it only after the write has finished or been cancelled and
            // waited for.
            using (var ev = new AutoResetEvent(false))
            {
                // The overlapped structure has zero offsets and stays valid because this method
                // does not return while the I/O is still pending.
                NativeOverlapped overlaped = new NativeOverlapped
                {
                    EventHandle = ev.SafeWaitHandle.DangerousGetHandle(), // Windows API で Overlapped IO を使用する場合は非同期に read/write を行う
                };
                // Sends one full output report from nativeOutputBuffer, so the caller must fill
                // that buffer before calling. A true return means the write completed at once and
                // nothing more is done.
                if (!Win32API.WriteFile(handle, nativeOutputBuffer, (uint)caps.Caps.OutputReportByteLength, out numberOfBytesWritten, ref overlaped))
                {
                    int err = Marshal.GetLastWin32Error();
                    // ERROR_IO_PENDING only means that the write was queued; any other error is
                    // logged and thrown.
                    if (err != Win32API.ERROR_IO_PENDING)
                    {
                        CallBackMessageLog.OutputLogExcute($"WriteFile win32 error:{err}");
                        throw new System.ComponentModel.Win32Exception(err);
                    }
                    // Waits up to WriteTimeout milliseconds (-1, the default, waits without
                    // limit). WaitAny returns 0 for completion, 1 for cancelEvent and
                    // WaitHandle.WaitTimeout when the time runs out.
                    int nWaitResult = WaitHandle.WaitAny(new WaitHandle[] { ev, cancelEvent }, WriteTimeout);
                    if (nWaitResult == 0)
                    {
                        // With bWait set to true this collects the final result of the completed
                        // write and throws if the write failed.
                        if (!Win32API.GetOverlappedResult(handle, ref overlaped, out numberOfBytesWritten, true))
                        {
                            err = Marshal.GetLastWin32Error();
                            CallBackMessageLog.OutputLogExcute($"GetOverlappedResult win32 error:{err}");
                            throw new System.ComponentModel.Win32Exception(err);
                        }
                    }
                    else
                    {
                        // Both a cancel (1) and a timeout reach this branch. The pending I/O is
                        // cancelled and then awaited so that the overlapped structure and the
                        // event are no longer in use, and TimeoutException is thrown in both
                        // cases.
                        CallBackMessageLog.OutputLogExcute($"WaitHandle.WaitAny return:{nWaitResult}");
                        Win32API.CancelIo(handle);
                        Win32API.GetOverlappedResult(handle, ref overlaped, out numberOfBytesWritten, true);
                        throw new TimeoutException();
                    }
                }
            }
        }

        /// <summary>
        /// HIDの「キャパシティ」取得
        /// </summary>
        /// <param name="handle">SafeFileHandle</param>
        /// <returns>HidCaps</returns>
        protected static HidCaps GetCaps(SafeFileHandle handle)
        {
            // Stays null on any failure, which Open treats as an error.
            HidCaps result = null;
            IntPtr preparsedData;
            // The preparsed data is allocated by the HID library and is freed below once the
            // capability query has run.
            if (Win32API.HidD_GetPreparsedData(handle, out preparsedData))
            {
                HIDP_CAPS caps = new HIDP_CAPS();
                if (Win32API.HidP_GetCaps(preparsedData, caps) == NTSTATUS.HIDP_STATUS_SUCCESS)
                {
                    // Each value-caps array is read with the count that HidP_GetCaps reported for
                    // its report type.
                    result = new HidCaps
                    {
                        Caps = caps,
                        InputValueCaps = GetValueCaps(HIDP_REPORT_TYPE.HidP_Input, caps.NumberInputValueCaps, preparsedData),
                        OutputValueCaps = GetValueCaps(HIDP_REPORT_TYPE.HidP_Output, caps.NumberOutputValueCaps, preparsedData),
                        FeatureValueCaps = GetValueCaps(HIDP_REPORT_TYPE.HidP_Feature, caps.NumberFeatureValueCaps, preparsedData)
                    };
                }
                // Freed only after all three value-caps arrays have been copied out, because
                // GetValueCaps reads from it.
                Win32API.HidD_FreePreparsedData(preparsedData);
            }
            return result;
        }

        /// <summary>
        /// HIDの「ValueCaps」取得
        /// </summary>
        /// <param name="reportType">HIDPReport型</param>
        /// <param name="length">サイズ</param>
        /// <param name="preparsedData">前処理</param>
        /// <returns>HidValueCaps</returns>
        protected static HIDP_VALUE_CAPS[] GetValueCaps(HIDP_REPORT_TYPE reportType, ushort length, IntPtr preparsedData)
        {
            HIDP_VALUE_CAPS[] result = null;
            // A count of zero skips the native call and leads to an empty array.
            if (length > 0)
            {
                var elementSize = Marshal.SizeOf<HIDP_VALUE_CAPS>();
                // Room for length structures; length is passed by ref, and HidP_GetValueCaps sets
                // it to the number actually returned.
                var buffer = Marshal.AllocCoTaskMem(elementSize * length);
                if (Win32API.HidP_GetValueCaps(reportType, buffer, ref length, preparsedData) == NTSTATUS.HIDP_STATUS_SUCCESS)
                {
                    result = new HIDP_VALUE_CAPS[length];
                    for (int i = 0; i < length; i++)
                    {
                        // Element i is copied from byte offset size×i; with 3 elements of size s,
                        // the offsets are 0, s and 2s.
                        result[i] = Marshal.PtrToStructure<HIDP_VALUE_CAPS>(buffer + (elementSize * i));
                    }
                }
                // Freed on both success and failure, once the managed copies exist.
                Marshal.FreeCoTaskMem(buffer);
            }
            // The result is never null: a failed query or a zero count gives an empty array.
            return result ?? new HIDP_VALUE_CAPS[0];
        }
    }
}
