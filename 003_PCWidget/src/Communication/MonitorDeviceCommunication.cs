/*
 * Reads and writes monitor feature values by VCP code string, with each request sent as an
 * MccsCommand whose completion callback drives the next step. SetFeature does not write at once:
 * it first issues a GET flagged as a grayout check, and CheckGrayout decides whether to follow
 * with SetFeatureForce or to report Grayout or NotChangeValue. The page and group readers walk a
 * list of VCP codes one GET at a time through StartGetFeatureContinuous and GetFeatureContinuous,
 * so the caller's callback runs once at the end. InternalCallbackArg carries the caller's
 * callback, its own extra value and any internal state across these hops. TaskFlashMonitor reads
 * brightness and then alternates it between a shifted and the original value, while OnMccsSend
 * stores each GET or SET value in the tab's Params and logs it.
 */
using System;
using System.Collections.Generic;
using PCWidget.Model;
using PCWidget.Utility;

namespace PCWidget.Communication
{
    /// <summary>
    /// MCCS over ディスプレイ通信のクラス
    /// </summary>
    public class MonitorDeviceCommunication : MccsCommunication
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal MonitorDeviceCommunication()
        {
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// フィーチャ値を取得する
        /// </summary>
        /// <param name="vcp">VCPコード</param>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        public void GetFeature(string vcp, MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback = null, object ex = null,
            int? commandInterval = null, bool intervalForcely = false)
        {
            // A plain read sends value 0 with the grayout-check flag off, so OnMccsSend logs it
            // unconditionally, and the caller's ex comes back as ExParam.
            SendCommand(new MccsCommand(MccsCommandType.GET, vcp, target, callback, 0, false, ex, commandInterval, intervalForcely));
        }

        /// <summary>
        /// 現時点の最新の情報を元に、フィーチャ値を強制更新する
        /// </summary>
        /// <param name="vcp">VCPコード</param>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="val">強制設定するフィーチャ値</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        /// <param name="commandInterval">コマンド実行後、待機する時間（ミリ秒）</param>
        /// <param name="intervalForcely">コマンドインターバルが0でも、強制的にインターバルを取る</param>
        public void SetFeatureForce(string vcp, MonitorDeviceTab target, object val, Action<MccsCommandResult, MccsCommand> callback = null, object ex = null,
            int? commandInterval = null, bool intervalForcely = false)
        {
            // Writes without comparing against the current value or checking grayout;
            // Convert.ToUInt16 throws if val is not convertible or lies outside 0 to 65535.
            SendCommand(new MccsCommand(MccsCommandType.SET, vcp, target, callback, Convert.ToUInt16(val), false, ex, commandInterval, intervalForcely));
        }

        /// <summary>
        /// フィーチャ値を更新する
        /// </summary>
        /// <param name="vcp">VCPコード</param>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="val">設定するフィーチャ値</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        public void SetFeature(string vcp, MonitorDeviceTab target, object val, Action<MccsCommandResult, MccsCommand> callback = null, object ex = null,
            int? commandInterval = null, bool intervalForcely = false)
        {
            // Sends a grayout-check GET routed to CheckGrayout rather than a SET; the requested
            // value, the caller's ex and the caller's callback are packed into InternalCallbackArg
            // so the write can be decided once the current value is known.
            SendCommand(new MccsCommand(MccsCommandType.GET, vcp, target, CheckGrayout, 0, true, new InternalCallbackArg(null, ex, Convert.ToUInt16(val), callback), commandInterval, intervalForcely));
        }

        /// <summary>
        /// Flash機能
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        public void TaskFlashMonitor(MonitorDeviceTab target)
        {
            // The wait after this read is WaitMsecBeforeStart, forced even when it is zero; the
            // caller gets no callback from the flash.
            GetFeature("BRIGHTNESS", target, (MccsCommandResult r, MccsCommand c) =>
            {
                if (r != MccsCommandResult.Success)
                {
                    return;
                }

                // The current brightness as OnMccsSend stored it in the tab's Params for this GET.
                byte b1 = c.TargetDevice.Params["BRIGHTNESS"].LowByte;
                byte b2;
                // Shifts up while the result stays at or below 100, otherwise down; with a step of
                // 20, b1 = 90 exceeds 80 and gives b2 = 70, while b1 = 30 gives 50.
                if (b1 <= 100 - MonitorDeviceConfig.MonitorFlash.Brightness)
                {
                    b2 = Convert.ToByte(b1 + MonitorDeviceConfig.MonitorFlash.Brightness);
                }
                else
                {
                    b2 = Convert.ToByte(b1 - MonitorDeviceConfig.MonitorFlash.Brightness);
                }

                // The flash is dropped entirely if the shifted brightness would be grayed out.
                if (c.Value.IsGrayout(c, Convert.ToByte(b2)))
                {
                    return;
                }

                // The first write goes to b2; the tuple holds (shifted, original, step count 1),
                // and the wait is WaitMsec[0].
                SetFeatureForce(c.VcpCodeEnumString, c.TargetDevice, b2, TaskFlashMonitorCallback, Tuple.Create(b2, b1, 1), MonitorDeviceConfig.MonitorFlash.WaitMsec[0], true);
            },
            null, MonitorDeviceConfig.MonitorFlash.WaitMsecBeforeStart, true);
        }

        /// <summary>
        /// Each completed SET schedules the next one, so the flash is a chain of callbacks rather
        /// than a loop.
        /// </summary>
        private void TaskFlashMonitorCallback(MccsCommandResult result, MccsCommand command)
        {
            var ex = command.ExParam as Tuple<byte, byte, int>;
            if (ex == null)
            {
                return;
            }

            // A failed write or a count reaching twice the WaitMsec length ends the chain; with
            // two waits, the writes are b2, b1, b2, b1, and the count then hits 4, leaving the
            // original brightness in place.
            if (result != MccsCommandResult.Success || ex.Item3 >= MonitorDeviceConfig.MonitorFlash.WaitMsec.Length * 2)
            {
                return;
            }

            // Odd counts restore the original value and even counts reapply the shifted one, with
            // the wait alternating between WaitMsec[1] and WaitMsec[0].
            var b = (ex.Item3 % 2 == 0) ? ex.Item1 : ex.Item2;
            var ct = ex.Item3 + 1;

            SetFeatureForce(command.VcpCodeEnumString, command.TargetDevice, b, TaskFlashMonitorCallback,
                Tuple.Create(ex.Item1, ex.Item2, ct), MonitorDeviceConfig.MonitorFlash.WaitMsec[ex.Item3 % 2], true);
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// ユーザー設定画面（ピクチャーモード設定ページ）の全取得を開始します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        public void GetPictureModeSettingPage(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback)
        {
            // Both flags are set because this page also reads the picture adjustment group.
            target.ReadPagePictureModeSettings = true;
            target.ReadPictureAdjustmentSettings = true;

            var VcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, OSDMenuCommandTree.GetPictureModeSettingPage());

            // Passes no ex, so the final callback sees a null RawExParam.
            StartGetFeatureContinuous(target, callback, VcpList, null);
        }

        /// <summary>
        /// モニターメニュー設定画面（モニターメニューページ）の全取得を開始します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        public void GetMonitorSettingPage(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback)
        {
            target.ReadPageMonitorSettings = true;

            var VcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, OSDMenuCommandTree.GetMonitorSettingPageCommands());

            StartGetFeatureContinuous(target, callback, VcpList, null);
        }

        /// <summary>
        /// 画質調整を取得します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        public void GetPictureAdjustment(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback, object ex = null)
        {
            target.ReadPictureAdjustmentSettings = true;

            var VcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, new string[][] { OSDMenuCommandTree.pictureAdjustment });

            StartGetFeatureContinuous(target, callback, VcpList, ex);
        }

        /// <summary>
        /// ゲーミングアシスト機能を取得します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        public void GetGamingAssist(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback, object ex = null)
        {
            var VcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, new string[][] { OSDMenuCommandTree.gamingAssist });

            StartGetFeatureContinuous(target, callback, VcpList, ex);
        }

        /// <summary>
        /// PresetModes変更後のゲーミングアシスト機能を取得します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        /// <param name="ex">コールバックに渡す任意の型の値</param>
        public void GetGamingAssistAfterPresetModeChenged(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback, object ex = null)
        {
            // The list comes straight from MonitorDeviceConfig for the tab, rather than from a
            // group in OSDMenuCommandTree.
            var VcpList = MonitorDeviceConfig.GetGameAssistAfterPresetmodeChanged(target);

            StartGetFeatureContinuous(target, callback, VcpList, ex);
        }

        /// <summary>
        /// バージョン情報取得します
        /// </summary>
        /// <param name="target">取得対象の設定タブ</param>
        /// <param name="callback">コールバック関数</param>
        public void GetVersion(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback)
        {
            var VcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, new string[][] { OSDMenuCommandTree.version });

            StartGetFeatureContinuous(target, callback, VcpList, null);
        }

        public void GetColorTemperatures(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback)
        {
            // These are the same three codes that the picture adjustment group also contains.
            var vcpList = MonitorDeviceConfig.GetSupportedVcpCodes(target.Model, MccsCommandType.GET, new string[][]
            {
                new string[]
                {
                    "COLOR_TEMPERATURE_R",
                    "COLOR_TEMPERATURE_G",
                    "COLOR_TEMPERATURE_B"
                }
            });

            StartGetFeatureContinuous(target, callback, vcpList, null);
        }
        #endregion

        #region プライベートメソッド

        private void StartGetFeatureContinuous(MonitorDeviceTab target, Action<MccsCommandResult, MccsCommand> callback, IEnumerable<string> vcpCodes, object rawEx)
        {
            // One queue is shared by the whole chain, and each step dequeues a single code.
            var q = new Queue<string>(vcpCodes);
            if (q.TryDequeue(out var vcpCode))
            {
                // The internal tuple starts at Success; value 0 is only a placeholder, because a
                // GET carries no value to write.
                this.GetFeature(vcpCode, target, GetFeatureContinuous,
                    new InternalCallbackArg(Tuple.Create(q, MccsCommandResult.Success), rawEx, 0, callback));
            }
            else
            {
                // An empty list still calls back once, at once, with Success and an empty VCP
                // string.
                callback?.Invoke(MccsCommandResult.Success, new MccsCommand(MccsCommandType.GET, string.Empty, target, callback, 0, false, rawEx));
            }
        }

        private void GetFeatureContinuous(MccsCommandResult result, MccsCommand command)
        {
            var ex = command.ExParam as InternalCallbackArg;
            if (ex == null)
            {
                return;
            }

            var ex2 = ex.InternalExParam as Tuple<Queue<string>, MccsCommandResult>;
            if (ex2 == null)
            {
                return;
            }

            var currentResult = result;
            // The first non-success result sticks, so later successes cannot hide an earlier
            // failure in the final report.
            if (ex2.Item2 != MccsCommandResult.Success)
            {
                currentResult = ex2.Item2;
            }
            if (ex2.Item1.TryDequeue(out string vcpCode))
            {
                // The same queue object is passed on, together with the caller's raw ex and
                // callback.
                var npex = new InternalCallbackArg(Tuple.Create(ex2.Item1, currentResult), ex.RawExParam, ex.Value.Field, ex.Callback);
                this.GetFeature(vcpCode, command.TargetDevice, GetFeatureContinuous, npex);
            }
            else
            {
                // The final callback is rebuilt so the caller sees its own callback and ex, not
                // this internal wrapper.
                ex.Callback?.Invoke(currentResult, new MccsCommand(command.CommandType, command.VcpCodeEnumString, command.TargetDevice, ex.Callback, command.Value.Field, command.IsGrayoutCheckGet, ex.RawExParam));
            }
        }

        private void CheckGrayout(MccsCommandResult result, MccsCommand command)
        {
            var ex = command.ExParam as InternalCallbackArg;
            if (result == MccsCommandResult.Success)
            {
                if (ex != null)
                {
                    // Grayout is checked against the requested low byte first; if the value is not
                    // grayed out, a request equal to the current low byte becomes NotChangeValue,
                    // and any other value triggers the SET.
                    if (command.Value.IsGrayout(command, ex.Value.LowByte))
                    {
                        result = MccsCommandResult.Grayout;
                    }
                    else if (ex.Value.LowByte == command.Value.LowByte)
                    {
                        // 現在の値と一緒だよ
                        result = MccsCommandResult.NotChangeValue;
                    }
                    else
                    {
                        // フィーチャを更新
                        SetFeatureForce(command.VcpCodeEnumString, command.TargetDevice, ex.Value.Field, SetFeaturForceCallback, ex);
                        // The caller is notified from SetFeaturForceCallback once the write
                        // completes, so there is no callback here.
                        return;
                    }
                }
                else
                {
                    // A successful GET without its InternalCallbackArg cannot be finished and is
                    // reported as a communication error.
                    result = MccsCommandResult.CommunicationError;
                }
            }
            // Non-success GET results pass through unchanged, and the reported value is the
            // requested one, with the grayout flag set.
            ex?.Callback?.Invoke(result, new MccsCommand(command.CommandType, command.VcpCodeEnumString, command.TargetDevice, ex.Callback, ex.Value.Field, true, ex.RawExParam));
        }

        private void SetFeaturForceCallback(MccsCommandResult result, MccsCommand command)
        {
            var ex = command.ExParam as InternalCallbackArg;
            // Unwraps the InternalCallbackArg passed through SetFeatureForce, so the caller gets
            // its own callback and ex with the written value.
            ex?.Callback?.Invoke(result, new MccsCommand(command.CommandType, command.VcpCodeEnumString, command.TargetDevice, ex.Callback, command.Value.Field, command.IsGrayoutCheckGet, ex.RawExParam));
        }

        #endregion

        #region オーバーライドメソッド

        protected override void OnMccsSend(MccsCommand command)
        {
            switch (command.CommandType)
            {
                case MccsCommandType.GET:
                    // Every GET, including a grayout check, stores its value under the VCP code
                    // string before any logging decision is made.
                    command.TargetDevice.Params.AddOrUpdate(command.VcpCodeEnumString, new MonitorValueUnion(command.Value.Field));
                    if (command.IsGrayoutCheckGet == true)
                    {
                        var ex = command.ExParam as InternalCallbackArg;
                        // A grayout-check GET is logged here only when the requested value is
                        // grayed out.
                        if (ex == null || command.Value.IsGrayout(command, ex.Value.LowByte) == false)
                        {
                            // Grayoutしてなかった場合は後続処理でログを記録
                            break;
                        }
                    }
                    Logger.Current.VCPCode(command);
                    break;

                case MccsCommandType.SET:
                    command.TargetDevice.Params.AddOrUpdate(command.VcpCodeEnumString, new MonitorValueUnion(command.Value.Field));
                    Logger.Current.VCPCode(command);
                    break;
            }
        }
        #endregion


        /// <summary>
        /// コールバックに渡す拡張情報
        /// </summary>
        private class InternalCallbackArg
        {
            /// <summary>
            /// The chain's own state, such as the remaining queue and sticky result tuple, or null
            /// for SetFeature.
            /// </summary>
            public object InternalExParam { get; }
            /// <summary>
            /// The caller's ex, which is handed back as ExParam in the final callback.
            /// </summary>
            public object RawExParam { get; }
            /// <summary>
            /// The value to write for SetFeature, or the placeholder 0 for continuous reads.
            /// </summary>
            public MonitorValueUnion Value { get; }
            /// <summary>
            /// The caller's callback, invoked once when the chain or the check finishes.
            /// </summary>
            public Action<MccsCommandResult, MccsCommand> Callback { get; }

            public InternalCallbackArg(object internalEx, object rawEx, ushort value, Action<MccsCommandResult, MccsCommand> callback)
            {
                this.InternalExParam = internalEx;
                this.RawExParam = rawEx;
                this.Value = new MonitorValueUnion(value);
                this.Callback = callback;
            }
        }

    }
}
