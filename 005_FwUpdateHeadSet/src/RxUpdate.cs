/*
 * Drives a firmware update of the RX device over the dongle link. UpDate opens the port, checks
 * the TX–RX link, switches TX and then RX into OTA boot, and reads the RX update status. When a
 * transfer is due, RxUpdateCore sends each RX-targeted image in CRC-checked chunks and then
 * requests wrap-up. Both sides then return to normal boot, and the RX firmware version is checked
 * against the image header. All traffic goes through the rxUdObj field, which device resets
 * replace with a reopened instance. Every step returns 0 or an error code that is passed straight
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace FwUpdate_HeadSet
{
    public class RxUpdate : NoticeBase
    {
        #region 定数
        // TX再起動待ち時間
        private const int TX_REBOOT_WAIT_TIME = 30 * 1000;
        // RX再起動待ち時間
        private const int RX_REBOOT_WAIT_TIME = 10 * 1000;
        // 失敗リトライ回数
        private const int RETRY_MODE_CHANGE_NUM = 2;

        //接続待機時間
        private const int CONNECTION_WAIT_TIME = 3000;

        // OTAブートモード
        private const byte OTA_BOOT_MODE = 1;
        #endregion

        #region メンバー変数
        //RXのポート名一覧
        private List<string> usbDevicePortList;
        /// <summary>
        /// Replaced by DongleReboot and by the reopen loop in ChangeTxMode, so the cancel delegate
        /// has to be assigned again on each new instance.
        /// </summary>
        private RxUpdateCommunication rxUdObj = new();
        #endregion

        #region メンバー関数
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RxUpdate()
        {

        }

        /// <summary>
        /// 使用するポート名
        /// </summary>
        /// <param name="name">RXのポート名</param>
        public void SetPortName(string name)
        {
            // Stored in a static member. DongleReboot opens this name when the port is closed,
            // while RxPortOpen ignores it and opens the last listed port.
            HciCommunication.TargetPortName = name;
        }

        /// <summary>
        /// 実更新
        /// </summary>
        /// <param name="imgInfo">（in）きめとなっているファイル構造体</param>
        /// <param name="imgBuf">（in）読みこんだファイル</param>
        /// <returns>0:成功</returns>
        public int UpDate(ImageInfoManage imgInfo, byte[] imgBuf)
        {
            // Reply buffer. Calls that take it by ref may hand back a different array, so its
            // bytes are read only after the call that fills them.
            var rcvDataParam = new byte[22];
            var hciParam = new List<byte>();

            int ret = 0;
            uint imgPosi = 0;
            bool bootFlg = false;
            bool isConnected = false;
            bool doWrapUp = false;
            // Always 0 here, so RxUpdateCore walks every entry.
            int dbgStNum = 0; //デバッグ用の更新開始Noを
            try
            {
                // RxPortOpen swallows its own exceptions, so the port may still be closed after
                // this call.
                RxPortOpen();
                // Hands the communication object this class's cancel check as a delegate.
                rxUdObj.CancelCheck = GetIsCancelled;
                // A nonzero code and a missing link both end with ERROR_NO_CONNECTION, not with
                // the code ConnectCheck returned.
                ret = ConnectCheck(ref isConnected);//Dongle側のネゴ確認
                if (ret != 0 || !isConnected)
                {
                    return CommunicationErrorCode.ERROR_NO_CONNECTION;
                }
                // TX is switched before RX. Each call returns 0 at once when the device already
                // reports the requested mode.
                ret = ChangeTxMode(OTA_BOOT_MODE, false);

                if (ret != 0)
                {
                    return ret;
                }
                ret = ChangeRxMode(OTA_BOOT_MODE, false);
                if (ret != 0)
                {
                    return ret;
                }

                //更新可能状態か確認
                hciParam.Clear();
                // The first two reply bytes select one of the branches below; any pair not listed
                // falls through to ERROR_OBJ_STATUS_CHK.
                ret = rxUdObj.RxCommandSendReceive1ShotForUpdStat(ref rcvDataParam); //get_update_status
                if (ret != 0)
                {
                    return ret;
                }

                if ((rcvDataParam[0] == 0x00 && rcvDataParam[1] == 0x00))
                {
                    bootFlg = true;         // RXモード切替える
                }
                else if ((rcvDataParam[0] == 0x00 && rcvDataParam[1] == 0x01))//Recoveryかどうか
                {
                    bootFlg = true;
                }
                else if ((rcvDataParam[0] == 0x00 && rcvDataParam[1] == 0x02))
                {
                    bootFlg = false;
                    // For 00 02 no image is sent. The code only waits for wrap-up and then goes on
                    // to return both sides to normal mode.
                    ret = rxUdObj.WrapUpWait(ref rcvDataParam);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }
                else if ((rcvDataParam[0] == 0x00 && rcvDataParam[1] == 0x03))
                {
                    // For 00 03 the images are sent, and wrap-up is requested even if every image
                    // is skipped.
                    bootFlg = true;
                    doWrapUp = true;
                }
                else if ((rcvDataParam[0] == 0xFF && rcvDataParam[1] == 0x80))
                {
                    // For FF 80 both mode changes are repeated before the transfer.
                    ret = ChangeTxMode(OTA_BOOT_MODE, false);
                    if (ret != 0)
                    {
                        return ret;
                    }
                    ret = ChangeRxMode(OTA_BOOT_MODE, false);
                    if (ret != 0)
                    {
                        return ret;
                    }

                    bootFlg = true;
                }
                else if ((rcvDataParam[0] == 0xFF && rcvDataParam[1] == 0xFF))
                {
                    return CommunicationErrorCode.ERROR_OBJ_STATUS_CHK_OTHER;
                }
                else
                {
                    return CommunicationErrorCode.ERROR_OBJ_STATUS_CHK;
                }
                // False only on the 00 02 path.
                if (bootFlg)
                {
                    ret = RxUpdateCore(imgInfo, dbgStNum, doWrapUp);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }

                System.Threading.Thread.Sleep(2000);////update終わったらResetが必要なのだが時間がかかっていて, 実機と照合するにはこの時間を足さないといけない
                CallBackMessageLog.Message("++++++++++ : RX change to normal mode. ++++++++++");
                // RX returns to normal boot before TX, the reverse of the order used to enter OTA
                // mode.
                ret = ChangeRxMode(BootMode.NormalBoot, false);
                if (ret != 0)
                {
                    return ret;
                }

                CallBackMessageLog.Message("++++++++++ : TX change to normal mode. (in RX process)++++++++++");
                ret = ChangeTxMode(BootMode.NormalBoot, false);
                if (ret != 0)
                {
                    return ret;
                }

                //バージョン確認
                ret = rxUdObj.HciCommandSendReceive(EVENT_TYPE.GET, EVENT_ID.FW_VERSION, ref rcvDataParam);
                if (ret != 0)
                {
                    return ret;
                }
                // The version is rebuilt from 4 reply bytes as major(8 bits) : q1(12 bits) : q2(12
                // bits). For example, bytes 01 34 12 05 give q1 = 0x234, q2 = 0x051, and ver =
                // 0x01234051. This must equal the header version exactly.
                byte major = rcvDataParam[0];

                uint q1 = rcvDataParam[1];
                q1 = q1 + ((uint)((rcvDataParam[2] & 0xF) << 8));
                uint q2 = (uint)rcvDataParam[3] << 4;
                q2 = q2 + (uint)(rcvDataParam[2] >> 4);
                uint minorMicor = (q1 << 12) + q2;

                // The full 32-bit value is compared, so any difference in major, q1 or q2 fails
                // with ERROR_CHECK_VER_RX.
                uint ver = (uint)(((int)major << 24) + (int)minorMicor);
                if (ver != imgInfo.Header.version)
                {
                    return ErrorCode.ERROR_CHECK_VER_RX;
                }
            }
            catch (Exception)
            {
                // Any exception from the steps above becomes this code; the finally block still
                // closes the port.
                return ErrorCode.ERROR_EXCEPTION;

            }
            finally
            {
                // A reset during the mode changes may have replaced rxUdObj, so this closes
                // whichever instance is current.
                if (rxUdObj.IsOpen)
                {
                    rxUdObj.ClosePort();
                }
            }

            return ret;
        }


        /// <summary>
        /// 実更新ログ出力などなしの最低限処理
        /// </summary>
        /// <param name="imgInfo">（in）きめとなっているファイル構造体</param>
        /// <param name="dbgStNum">（in）更新開始No</param>
        /// <param name="DoWrapup">（in）WrapUpを行うか</param>
        /// <returns>0:成功</returns>
        private int RxUpdateCore(ImageInfoManage imgInfo, int dbgStNum, bool DoWrapup)
        {
            int ret;
            var rcvDataParam = new byte[22];
            var hciParam = new List<byte>();
            // Prepares the RX for a transfer. Any nonzero status in byte 0 aborts before any image
            // is touched.
            ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_PREPARE_UPDATE);
            if (ret != 0)
            {
                return ret;
            }
            if (rcvDataParam[0] != 0)
            {
                return ErrorCode.ERROR_RX_PREPARE_UPDATE;
            }


            uint updateRevision = 0;

            // Phase 2 is set once, up front; per-image phases come from ProgressNotify.
            SetPhase(DllMain.ProcessPhase.Ph02_Image00TransferStart);

            //各イメージ更新用
            for (int Ecount = dbgStNum; Ecount < imgInfo.Entries.Length; Ecount++)
            {
                // With dbgStNum 0 every entry is processed. Otherwise at most three entries are
                // handled, starting at dbgStNum: dbgStNum 4 handles entries 4, 5 and 6, because 4
                // + 3 > 7 is false.
                if (dbgStNum == 0 || dbgStNum + 3 > Ecount)
                {


                    string nomeStr = imgInfo.Entries[Ecount].GetStringName();
                    hciParam.Clear();
                    // Entries not aimed at the RX are passed over with no message and no progress
                    // phase.
                    if (imgInfo.Entries[Ecount].IsTargetRx)
                    {
                        CallBackMessageLog.Message($"*** Image[{Ecount}:{nomeStr}] transfer start...");

                        #region Image Infoを取る

                        // The first 12 bytes of image_name form the image key. The same bytes stay
                        // at the front of hciParam for the begin request.
                        for (int j = 0; j < 12; j++)
                        {
                            hciParam.Add((byte)(imgInfo.Entries[Ecount].image_name[j]));
                        }

                        bool isRxObjEmpty = true;
                        ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_GET_IMAGE_INFO);
                        if (ret != 0)
                        {
                            return ret;
                        }
                        // Status 0 carries the stored revision in bytes 8 to 11. Status 2 sets the
                        // flag false, which forces a transfer. Any other status is an error.
                        if (rcvDataParam[0] != 0 && rcvDataParam[0] != 2)
                        {
                            return ErrorCode.ERROR_RX_GET_IMAGE_INFO;
                        }
                        else if (rcvDataParam[0] == 2)
                        {
                            isRxObjEmpty = false;
                        }
                        else
                        {
                            // Read in the machine byte order that BitConverter uses.
                            updateRevision = BitConverter.ToUInt32(rcvDataParam, 8);
                        }
                        #endregion



                        // An image is skipped only when the status was 0 and the RX revision is
                        // not lower than the file's. For example, a stored 5 against a file 5 is
                        // skipped, while a stored 4 against 5 is sent.
                        if (isRxObjEmpty && updateRevision >= imgInfo.Entries[Ecount].revision)
                        {
                            CallBackMessageLog.Message($"*** Image[{Ecount}:{nomeStr}] transfer cancelled...");
                            ProgressNotify(Ecount);
                        }
                        else
                        {
                            // Any image that is actually sent makes the final wrap-up required.
                            DoWrapup = true;
                            #region Image begin
                            // Keeps the 12 name bytes and appends the 4-byte revision, giving a
                            // 16-byte begin request.
                            hciParam.RemoveRange(12, hciParam.Count - 12);
                            hciParam.AddRange(BitConverter.GetBytes(imgInfo.Entries[Ecount].revision));
                            ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_BEGIN_IMAGE);
                            if (ret != 0)
                            {
                                return ret;
                            }
                            if (rcvDataParam[0] != 0)
                            {
                                return ErrorCode.ERROR_RX_BEGIN_IMAGE;
                            }
                            #endregion

                            // Counts rejected chunks over the whole image, not per chunk. Ten
                            // rejections in total end the image with ERROR_RETRY_RX_BEGIN.
                            int retryRxBegin = 0;
                            uint offset = 0;
                            uint imageSize = imgInfo.Entries[Ecount].size;
                            uint writeSize = 0;
                            uint chunkSize = 0;
                            CRC32 crc = new CRC32();
                            // The first busy reply starts this stopwatch, and each accepted packet
                            // stops and zeroes it. The 1-second limit therefore counts time since
                            // a busy reply with no packet accepted.
                            var sw = new System.Diagnostics.Stopwatch();
                            while (imageSize > 0)
                            {
                                if (retryRxBegin >= 10)
                                {
                                    return ErrorCode.ERROR_RETRY_RX_BEGIN;
                                }

                                #region Set offset
                                hciParam.Clear();
                                // Each chunk begins by sending the RX its byte offset. A rejected
                                // chunk is resent from the same offset, because offset only moves
                                // on success.
                                hciParam.AddRange(BitConverter.GetBytes(offset));
                                ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_SET_CHUNK_OFFSET);
                                if (ret != 0)
                                {
                                    return ret;
                                }
                                if (rcvDataParam[0] != 0)
                                {
                                    return ErrorCode.ERROR_RX_SET_CHUNK_OFFSET;
                                }
                                #endregion

                                byte sendPktCnt = 0;
                                // Chunks are at most 1024 bytes. For example, a 2500-byte image
                                // goes as 1024, 1024 and 452 bytes.
                                chunkSize = Math.Min(imageSize, 1024u);
                                // Counts every send attempt, busy ones included, so cancellation
                                // is checked once every 100 attempts.
                                int cnt = 0;
                                while (chunkSize > 0)
                                {
                                    if (((cnt + 1) % 100) == 0) // Cancelが遅すぎるので定期的に確認する
                                    {
                                        if (IsCancelled())
                                        {
                                            // Cancellation leaves RxUpdateCore with 0.
                                            return 0;
                                        }
                                    }
                                    if (sw.ElapsedMilliseconds >= 1000)
                                    {
                                        return ErrorCode.ERROR_FOLLOW_CHUNK1_TIMEOUT;
                                    }
                                    // Packets carry at most 20 data bytes. For example, a 452-byte
                                    // chunk goes as 22 full packets and one packet of 12 bytes.
                                    byte dataSize = (byte)Math.Min(chunkSize, 20u);

                                    hciParam.Clear();
                                    // writeSize is the part of this chunk already accepted, so the
                                    // slice begins just after it.
                                    var sendData = imgInfo.Entries[Ecount].data[(int)(offset + writeSize)..(int)(offset + writeSize + dataSize)];
                                    // The packet layout is sequence number, length, then data. The
                                    // sequence restarts at 0 for every chunk, including a resent
                                    // one.
                                    hciParam.Add(sendPktCnt);
                                    hciParam.Add(dataSize);
                                    hciParam.AddRange(sendData);
                                    ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_TRANSFER_CHUNK_SEND);
                                    if (ret != 0)
                                    {
                                        return ret;
                                    }
                                    // A nonzero reply leaves the counters unchanged, so the same
                                    // packet is sent again. Reply 0x06 also adds a 30 ms pause and
                                    // starts the timer.
                                    if (rcvDataParam[0] != 0x00)
                                    {
                                        if (rcvDataParam[0] == 0x06) //BusyならFollow データ送る代わりにGetEventするように変更
                                        {
                                            System.Threading.Thread.Sleep(30);
                                            sw.Start();
                                        }
                                    }
                                    else
                                    {
                                        sw.Reset();
                                        sendPktCnt++;
                                        // chunkSize and writeSize move together, so the inner loop
                                        // ends with writeSize equal to the chunk length.
                                        chunkSize -= dataSize;
                                        writeSize += dataSize;
                                    }
                                    cnt++;
                                }

                                #region Write chunk
                                // The CRC covers exactly the bytes sent for this chunk, from
                                // offset up to offset plus writeSize.
                                byte[] crcBytes = BitConverter.GetBytes(crc.Exec(imgInfo.Entries[Ecount].data[(int)offset..(int)(offset + writeSize)]));
                                hciParam.Clear();
                                hciParam.AddRange(crcBytes);
                                ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_WRITE_CHUNK);
                                if (ret != 0)
                                {
                                    return ret;
                                }
                                // Reply 0 commits the chunk and advances offset. Reply 1 discards
                                // it, and the outer loop resends from the same offset. Any other
                                // reply is an error.
                                if (rcvDataParam[0] != 0 && rcvDataParam[0] != 1)
                                {
                                    return ErrorCode.ERROR_RX_WRITE_CHUNK;
                                }
                                else if (rcvDataParam[0] == 1)
                                {
                                    retryRxBegin++;
                                    writeSize = 0;
                                }
                                else
                                {
                                    imageSize -= writeSize;
                                    offset += writeSize;
                                    writeSize = 0;
                                }
                                #endregion
                            }
                            CallBackMessageLog.Message($"*** Image[{Ecount}:{nomeStr}] transfer end...");
                            // Sets a phase only for the indexes that ProgressNotify lists.
                            ProgressNotify(Ecount);

                            #region Image End
                            hciParam.Clear();
                            // The end request carries the entry's full image size, not a count of
                            // the bytes sent.
                            hciParam.AddRange(BitConverter.GetBytes(imgInfo.Entries[Ecount].size));
                            ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam, hciParam, REQUEST_DATATYPE.RX_END_IMAGE);
                            if (ret != 0)
                            {
                                return ret;
                            }
                            if (rcvDataParam[0] != 0)
                            {
                                return ErrorCode.ERROR_RX_END_IMAGE;
                            }
                            #endregion
                        }
                    }
                }
            }

            //最後にレベルアップ
            hciParam.Clear();
            // Because this is true, the wrap-up command is always sent, and its return code is
            // what this method returns.
            bool dbg_UP = true;



            if (DoWrapup | dbg_UP)
            {
                ret = rxUdObj.RxCommandSendReceiveForWrapUp(OP_CODE.RX_SEND_USER_DATA, ref rcvDataParam);
                return ret;
            }



            return ret;

        }


        /// <summary>
        /// 進捗処理
        /// </summary>
        /// <param name="imgNo"></param>
        private void ProgressNotify(int imgNo)
        {
            // Indexes 0, 5 and anything above 10 set no phase. Index 6 maps to Ph07, one step
            // after index 4 maps to Ph06.
            switch (imgNo)
            {
                case 1:
                    SetPhase(DllMain.ProcessPhase.Ph03_Image01TransferEnd);
                    break;
                case 2:
                    SetPhase(DllMain.ProcessPhase.Ph04_Image02TransferEnd);
                    break;
                case 3:
                    SetPhase(DllMain.ProcessPhase.Ph05_Image03TransferEnd);
                    break;
                case 4:
                    SetPhase(DllMain.ProcessPhase.Ph06_Image04TransferEnd);
                    break;
                case 6:
                    SetPhase(DllMain.ProcessPhase.Ph07_Image06TransferEnd);
                    break;
                case 7:
                    SetPhase(DllMain.ProcessPhase.Ph08_Image07TransferEnd);
                    break;
                case 8:
                    SetPhase(DllMain.ProcessPhase.Ph09_Image08TransferEnd);
                    break;
                case 9:
                    SetPhase(DllMain.ProcessPhase.Ph10_Image09TransferEnd);
                    break;
                case 10:
                    SetPhase(DllMain.ProcessPhase.Ph11_Image10TransferEnd);
                    break;
            }
        }

        /// <summary>
        /// ドングル側のネゴ確認
        /// </summary>
        /// <param name="connect">（out）ドングル側のHS-TX間ネゴ結果</param>
        /// <returns>0:成功</returns>
        public int ConnectCheck(ref bool connect)
        {
            // Replaced by the reply array when the call succeeds. Byte 0 equal to 1 means the
            // TX–RX link is up.
            byte[] hciEvt = Array.Empty<byte>();
            connect = false;
            // Opens the port on demand, so ConnectWait can poll right after a reset.
            if (!rxUdObj.IsOpen)
            {
                RxPortOpen();
            }
            int ret = rxUdObj.HciCommandSendReceive(EVENT_TYPE.GET, EVENT_ID._2GHZ_CONNECT_STATUS, ref hciEvt);
            if (ret == 0 && hciEvt[0] == 1)
            {
                connect = true;
            }
            return ret;
        }

        /// <summary>
        /// 書き込みモードチェンジ
        /// </summary>
        /// <param name="boot"></param>
        /// <returns></returns>
        public int ChangeTxMode(byte boot, bool NoCancelCheck = false)
        {
            byte[] rcvData = Array.Empty<byte>();
            // Any nonzero argument becomes 1.
            boot = (byte)(boot == 0 ? 0 : 1);
            int ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.TX_GET_BOOTMODE, ref rcvData, null, requestDatatype: REQUEST_DATATYPE.NONE, NoCancelCheck);
            if (ret != 0)
            {
                return ret;
            }

            if (rcvData[0] != 0)
            {
                return ErrorCode.ERROR_TX_GET_BOOTMODE;
            }

            // If TX is already in the requested mode, this returns 0 at once, with no reset and no
            // ConnectWait.
            if (rcvData[1] == boot)
            {
                return 0;
            }

            //TXのモード変更
            int retryCnt = 0;
            // Each pass sends the change command, resets the dongle, reopens the port and reads
            // the mode back. A mismatch repeats the pass until retryCnt reaches
            // RETRY_MODE_CHANGE_NUM.
            while (true)
            {
                //TXのモード変更
                //Transfer Modeで消去、アクティベートする前にモードから変更されており
                //一度変更しているので、リトライで変更ステップを踏まないので内部で処理
                List<byte> param = new List<byte>
                {
                    boot
                };

                ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.TX_CHANGE_BOOTMODE, ref rcvData, param, requestDatatype: REQUEST_DATATYPE.NONE, NoCancelCheck);

                if (ret != 0)
                {
                    return ret;
                }
                if (rcvData[0] != 0x00)
                {
                    if (boot == BootMode.NormalBoot)
                    {
                        return ErrorCode.ERROR_TX_CHANGE_BOOT_TO_NORMAL;
                    }
                    return ErrorCode.ERROR_TX_CHANGE_BOOT_TO_OTA;
                }


                //TXのリセット
                if (ret == 0)
                {
                    // DongleReboot already waits TX_REBOOT_WAIT_TIME and reopens the port.
                    // Together with the sleep below, each reset costs at least 60 seconds.
                    if (!DongleReboot())
                    {
                        return CommunicationErrorCode.ERROR_NO_RESPONSE;
                    }

                    System.Threading.Thread.Sleep(TX_REBOOT_WAIT_TIME);

                    // Up to 20 reopen tries, 3 seconds apart. A port that is already open breaks
                    // out before any further wait.
                    for (int i = 0; i < 20; i++)
                    {
                        if (rxUdObj.IsOpen)
                        {
                            break;
                        }
                        else
                        {
                            // A new instance starts without the cancel delegate, so it is assigned
                            // again after each reopen.
                            rxUdObj = new RxUpdateCommunication();
                            RxPortOpen();
                            rxUdObj.CancelCheck = GetIsCancelled;
                        }
                        System.Threading.Thread.Sleep(CONNECTION_WAIT_TIME);
                    }

                    if (!rxUdObj.IsOpen)
                    {
                        return CommunicationErrorCode.ERROR_NO_RESPONSE;
                    }

                    //TXのモード変更確認
                    ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.TX_GET_BOOTMODE, ref rcvData, null, requestDatatype: REQUEST_DATATYPE.NONE, NoCancelCheck);
                    if (ret != 0)
                    {
                        return ret;
                    }
                    if (rcvData[0] != 0)
                    {
                        return ErrorCode.ERROR_TX_GET_BOOTMODE;
                    }
                    if (rcvData[1] == boot)
                    {
                        break;
                    }
                    else
                    {
                        if (retryCnt >= RETRY_MODE_CHANGE_NUM)
                        {
                            return ErrorCode.ERROR_RU_TX_BOOT_MODE_CHANGE_RANGE;
                        }
                    }
                    retryCnt++;
                }
            }

            // After TX reports the new mode, the TX–RX link must come back within ConnectWait's
            // limit.
            ret = ConnectWait();
            if (ret != 0)
            {
                return ret;
            }
            System.Threading.Thread.Sleep(CONNECTION_WAIT_TIME);
            return ret;
        }

        /// <summary>
        /// ドングルをリブート
        /// </summary>
        /// <returns></returns>
        public bool DongleReboot()
        {
            // When the port is closed, opens the shared target port name rather than the last
            // listed port.
            bool ret = false;
            if (!rxUdObj.IsOpen)
            {
                rxUdObj.OpenPort(HciCommunication.TargetPortName);
            }

            // Only a successful reset leads to the wait, disposal and reopen. A failed send
            // returns false and keeps the current instance.
            if (rxUdObj.RxCommandSendReceiveWrap(OP_CODE.TX_RESET, null, requestDatatype: REQUEST_DATATYPE.NONE) == 0)
            {
                System.Threading.Thread.Sleep(TX_REBOOT_WAIT_TIME);
                rxUdObj.Dispose();
                rxUdObj = new RxUpdateCommunication();
                RxPortOpen();
                rxUdObj.CancelCheck = GetIsCancelled;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// モードチェンジ
        /// </summary>
        /// <param name="boot">0:ノーマル 1:OTA</param>
        /// <returns>0:OK</returns>
        public int ChangeRxMode(byte boot, bool NoCancelCheck = false)
        {
            byte[] rcvData = Array.Empty<byte>();

            // Any nonzero argument becomes 1.
            boot = (byte)(boot == 0 ? 0 : 1);
            // The mode read sends one zero parameter byte.
            var hciParam = new List<byte> { (byte)0 };
            int ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvData, hciParam,
                                                        REQUEST_DATATYPE.RX_GET_BOOTMODE, NoCancelCheck);
            if (ret != 0)
            {
                return ret;
            }

            if (rcvData[0] != 0)
            {
                return ErrorCode.ERROR_RX_GET_BOOTMODE;
            }
            if (rcvData[1] == boot)
            {
                return 0;
            }

            int retryCnt = 0;
            while (true)
            {
                hciParam = new List<byte> { boot };
                // The change request goes through the same RX_SEND_USER_DATA opcode, with the boot
                // byte as its parameter.
                ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvData, hciParam,
                                                REQUEST_DATATYPE.RX_CHANGE_BOOTMODE, NoCancelCheck);

                if (rcvData[0] != 0x00)
                {
                    if (boot == BootMode.NormalBoot)
                    {
                        return ErrorCode.ERROR_RX_CHANGE_BOOT_TO_NORMAL;
                    }
                    return ErrorCode.ERROR_RX_CHANGE_BOOT_TO_OTA;
                }

                if (ret == 0)
                {
                    // Queued HCI packets are cleared before the reboot request is sent.
                    rxUdObj.ClearHciPacketQueue();
                    // The reboot reply code is not checked; ConnectWait below overwrites it.
                    ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvData, hciParam, REQUEST_DATATYPE.RX_REBOOT, NoCancelCheck);
                    string reaStr = boot == BootMode.NormalBoot ? "Normal" : "OTA";
                    reaStr = "---- - After reset to change to " + reaStr + " mode, waiting for TX - RX link.";
                    CallBackMessageLog.Message(reaStr);
                    System.Threading.Thread.Sleep(RX_REBOOT_WAIT_TIME);
                }
                ret = ConnectWait();
                if (ret != 0)
                {
                    return ret;
                }

                System.Threading.Thread.Sleep(CONNECTION_WAIT_TIME);
                // The read-back reuses hciParam, which now holds the boot byte.
                ret = rxUdObj.RxCommandSendReceive1Shot(OP_CODE.RX_SEND_USER_DATA, ref rcvData, hciParam,
                                                REQUEST_DATATYPE.RX_GET_BOOTMODE, NoCancelCheck);

                if (ret != 0)
                {
                    return ret;
                }

                // A match ends the loop with ret 0. A mismatch retries until retryCnt reaches
                // RETRY_MODE_CHANGE_NUM, which makes 3 attempts in all.
                if (rcvData[1] == boot)
                {
                    break;
                }
                else if (retryCnt >= RETRY_MODE_CHANGE_NUM)
                {
                    return ErrorCode.ERROR_RU_RX_BOOT_MODE_CHANGE_RANGE;
                }
                retryCnt++;
            }
            return ret;
        }

        /// <summary>
        /// 再起動後の接続待機 30秒タイムアウトあり
        /// </summary>
        /// <returns>0:OK</returns>
        private int ConnectWait()
        {
            bool isConnected = false;
            int ret;
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            while (true)
            {
                // Sleeps before each check, so even a link that is already up costs at least one
                // second.
                System.Threading.Thread.Sleep(1000);
                ret = ConnectCheck(ref isConnected);
                if (ret != 0)
                {
                    return ret;
                }
                if (!isConnected)
                {
                    // Times out after TX_REBOOT_WAIT_TIME, 30 seconds, with ERROR_NO_CONNECTION. A
                    // communication error from ConnectCheck returns at once instead.
                    if (sw.ElapsedMilliseconds >= TX_REBOOT_WAIT_TIME)
                    {
                        return CommunicationErrorCode.ERROR_NO_CONNECTION;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    break;
                }
            }
            return ret;
        }

        #region デバッグ用
        /// <summary>
        /// ドングル単独でHCIパケット送信
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="eventId"></param>
        /// <param name="hciEvtParam"></param>
        /// <returns></returns>
        public bool SelectHciPacket(EVENT_TYPE eventType, EVENT_ID eventId, ref byte[] hciEvtParam)
        {
            // hciEvtParam is assigned only on success; on failure the caller's array is left as it
            // was.
            bool ret = false;
            var rcvParam = new byte[8];
            if (!rxUdObj.IsOpen)
            {
                RxPortOpen();
            }
            if (rxUdObj.HciCommandSendReceive(eventType, eventId, ref rcvParam) == 0)
            {
                hciEvtParam = rcvParam;
                ret = true;
            }
            return ret;
        }


        /// <summary>
        /// ドングル単独でHCIパケット送信
        /// </summary>
        /// <param name="opcode"></param>
        /// <param name="param"></param>
        /// <param name="datatype"></param>
        /// <param name="evtparam"></param>
        /// <returns></returns>
        public bool SelectRxUpPacket(OP_CODE opcode, ref byte[] evtparam, List<byte> param, REQUEST_DATATYPE datatype)
        {
            bool ret = false;
            int result;
            var rcvDataParam = new byte[22];
            if (!rxUdObj.IsOpen)
            {
                RxPortOpen();
            }
            // The update status query goes through its own method, so opcode and param are ignored
            // for it.
            if (datatype == REQUEST_DATATYPE.RX_GET_UPDATE_STATUS)
            {
                result = rxUdObj.RxCommandSendReceive1ShotForUpdStat(ref rcvDataParam);
            }
            else
            {
                result = rxUdObj.RxCommandSendReceive1Shot(opcode, ref rcvDataParam, param, datatype);
            }

            if (result == 0)
            {
                evtparam = rcvDataParam;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Rxのポートを開く
        /// </summary>
        public void RxPortOpen()
        {
            try
            {
                // An empty port list opens nothing, and any exception is swallowed, so callers
                // must check IsOpen themselves.
                usbDevicePortList = rxUdObj.CreatePortList();
                if (usbDevicePortList.Count > 0)
                {
                    // Picks the last port in the list.
                    rxUdObj.OpenPort(usbDevicePortList[usbDevicePortList.Count - 1]);
                }
            }
            catch (System.Exception)
            {
                // ポート作成時にエラーがあっても処理しない
            }
        }

        /// <summary>
        /// コロンをつけた状態でポートをオープン
        /// </summary>
        public void OnlyPortOpen()
        {
            try
            {
                // Opens with an empty port name; exceptions are swallowed as in RxPortOpen.
                rxUdObj.OpenPort(string.Empty);
            }
            catch (System.Exception)
            {
                // ポート作成時にエラーがあっても処理しない
            }
        }
        #endregion

        /// <summary>
        /// キャンセルチェック
        /// </summary>
        /// <returns>プログレスのキャンセル</returns>
        private bool GetIsCancelled()
        {
            // Wrapped as a method so it can be assigned to the communication object's CancelCheck
            // delegate.
            return IsCancelled();
        }
        #endregion
    }
}
