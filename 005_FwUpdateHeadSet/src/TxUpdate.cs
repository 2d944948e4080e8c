/*
 * Updates the TX unit's firmware through an external bootloader tool. It brings the device into
 * first-boot mode, reads its partition table and writes the image into the partition named "app"
 * in sector-bounded chunks, verifying each chunk by reading it back. It then resets the device and
 * waits for it to answer a firmware-version request. Device presence is detected by WMI queries
 * over Plug and Play entities, matched on the normal-mode and first-boot device IDs. All flash
 * access goes through the blHostCommands instance given in the constructor, while the mode switch
 * and the post-reset check open the RX communication object and close it in finally.
 */
using System;
using System.Linq;
using System.Management;

namespace FwUpdate_HeadSet
{
    public class TxUpdate : NoticeBase
    {
        /// <summary>
        /// Erase and write unit in bytes. Being a power of two lets addr &amp; (SECTOR_SIZE - 1)
        /// give the offset inside a sector.
        /// </summary>
        private const uint SECTOR_SIZE = 1024U;
        /// <summary>
        /// Clears the low ten bits, rounding an address down to its sector start: 0x1234 &amp;
        /// SECTOR_MASK = 0x1000.
        /// </summary>
        private const uint SECTOR_MASK = ~(SECTOR_SIZE - 1);

        /// <summary>
        /// Only partition-table entries whose name equals this string are taken as the TX firmware
        /// area.
        /// </summary>
        private const string TX_TARGET_PTT_NAME = "app";

        private const string DEV_SEARCH_SCOPE = @"root\CIMV2";
        /// <summary>
        /// Entities from this query are filtered by PNPDeviceID against DEVID_1STBOOT_MODE.
        /// </summary>
        private const string DEV_1STBM_SEARCH_QUERY = "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{745a17a0-74d3-11d0-b6fe-00a0c90f57da}\"";
        /// <summary>
        /// Entities from this query are filtered against DEVID_NORMAL_MODE, and their Name supplies
        /// the COM port.
        /// </summary>
        private const string DEV_NORMAL_SEARCH_QUERY = "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"";

        /// <summary>
        /// Matched as a substring of the upper-cased PNPDeviceID. It carries the same ID pair that
        /// blHostCommands passes to the tool with -u.
        /// </summary>
        private const string DEVID_1STBOOT_MODE = "VID_054C&PID_0E61";
        private const string DEVID_NORMAL_MODE = "VID_054C&PID_0E53";

        /// <summary>
        /// Sent with get-property only to confirm that the bootloader answers when the device is
        /// already in first-boot mode.
        /// </summary>
        private const int TAG_LOADER_VER = 1;

        #region 他のコマンドを知らないクラスからでも1st-bootへ遷移できるように独立化　2024/02/26
        /// <summary>
        /// Returns 0 when the normal-mode device is on the target port, or when a first-boot device
        /// appears within 30 s; only the latter sets TxWas1stBM. Otherwise it returns 107. The flag
        /// is cleared first, so callers never see a stale true.
        /// </summary>
        public static int TxModeConfirm(ref bool TxWas1stBM)
        {
            TxWas1stBM = false;
            if (ExistNormalModeDevice(HciCommunication.TargetPortName)) { return 0; }

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            // Polls about once a second. The stopwatch bounds the whole wait, so a device that
            // never appears costs roughly 30 s.
            while (sw.ElapsedMilliseconds < 30000)
            {
                if(!Exist1stBLModeDevice()) { System.Threading.Thread.Sleep(1000); }
                else
                {
                    TxWas1stBM = true;
                    return 0;
                }
            }
            return 107;
        }
        #endregion

        /// <summary>
        /// Runs every bootloader command. Only the public constructor sets it.
        /// </summary>
        private blHost.blHostCommands bhcObj;

        /// <summary>
        /// Keeps instances from being created without a tool path.
        /// </summary>
        private TxUpdate() { }
        /// <summary>
        /// blhostFileName is the path of the bootloader executable that each command launches.
        /// </summary>
        public TxUpdate(string blhostFileName)
        {
            bhcObj = new blHost.blHostCommands(blhostFileName);
        }

        /// <summary>
        /// Returns 0 on success. A caught exception is logged and returns 999.
        /// </summary>
        public int UpDate(ImageInfoManage imgInfo, byte[] imgBuf)
        {
            // Each step has its own error code, and a failed step returns at once, leaving the
            // device in whatever mode it had reached.
            var result = false;
            try
            {
                #region 分離対応 2024/02/26
                // 1st-bootへ遷移させる
                // blHostは現在1st-bootになっているデバイスを特定して処理するため、事前チェック
                // すでに1st-bootになっている時は遷移を行わない
                // コマンド失敗時も上位へエラーを返して終了
                //     分離前には、ツール起動時にファイル情報をもとにチェックを入れていた
                //     分離後は、ツール情報のため、BOOT状態から行わないと必ずFWバージョン情報がAPP不整合となるので問題なので入れる。
                if (Exist1stBLModeDevice())
                {
                    result = true;
                    // The device is already in first-boot mode, so no mode switch is sent. A
                    // get-property round trip checks that the tool can reach it, giving 304 if
                    // not.
                    if (!blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdGetProperty(TAG_LOADER_VER)))
                    {
                        return 304;
                    }
                }
                else
                {
                    // Otherwise the running firmware is asked, over the RX link, to reboot into
                    // first-boot mode, and the code waits for it to appear.
                    if (!Set1stBootMode()) { return 305; }
                }
                result = true;
                #endregion
                // パーテーションテーブルを取得
                var bufPartTable = Array.Empty<byte>();
                // The address and size are fixed by PartitionTableManage, which also parses the
                // bytes.
                if (!bhcObj.CmdReadMemory(PartitionTableManage.PART_TBL_ADDR, PartitionTableManage.PART_TBL_SIZE, ref bufPartTable))
                {
                    return 306;
                }
                var ptmObj = new PartitionTableManage(bufPartTable);
                // イメージファイル内のターゲット情報を取得
                var imgInfos = imgInfo.Entries
                    .Where(elm => !elm.IsTargetRx)
                    .ToArray();
                // Only the first entry not flagged IsTargetRx is written; any others are ignored.
                if (imgInfos.Length == 0) { return 203; }
                // TX本体更新のパーテーション情報を取得
                var ptInfos = ptmObj.Entries
                    .Where(elm => elm.GetStringName() == TX_TARGET_PTT_NAME)
                    .ToArray();
                // Likewise, only the first partition named "app" is used.
                if (ptInfos.Length == 0) { return 204; }
                // 領域チェック
                if (ptInfos[0].size < imgInfos[0].size) { return 205; }
                // 更新
                var rtn = TxUpdateCore(ptInfos[0], imgInfos[0]);
                if (rtn != 0) { return rtn; }
                // 再起動
                if (!blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdReset()))
                {
                    // A 310 here comes after the new image has already been written and verified.
                    return 310;
                }
                result = false;
                // 動作完了まで待つ
                System.Threading.Thread.Sleep(5000);
                //　新FWIDを取得する
                byte[] updateFrWVer = Array.Empty<byte>();
                // Polls for up to about 30 s for the normal-mode device, then asks for the
                // firmware version; 311 means it never answered properly.
                if (!WaitReturnFromReset(ref updateFrWVer))
                {
                    return 311;
                }
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
                // Exceptions escaping any step, such as from WMI or process launch, end here after
                // their message is logged.
                return (int)ErrorCodes.ERR_UNEXPECTED;
            }
            finally
            {
            }

            return 0;
        }

        /// <summary>
        /// Method-group wrapper around the base cancel check, so it can be handed to the RX object
        /// as its CancelCheck delegate.
        /// </summary>
        private bool GetIsCancelled() { return IsCancelled(); }

        #region 他コマンドでも探せるように公開　2024/02/26
        /// <summary>
        /// True as soon as any entity of the first-boot query has a matching PNPDeviceID. No port
        /// is checked, so any such device counts.
        /// </summary>
        public static bool Exist1stBLModeDevice()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(DEV_SEARCH_SCOPE, DEV_1STBM_SEARCH_QUERY))
            {
                var col = searcher.Get();
                foreach (var elm in col)
                {
                    var pnpid = elm.Properties["PNPDeviceID"].Value as String;

                    // A missing or non-string PNPDeviceID gives null and is skipped.
                    if ((pnpid != null) && (pnpid.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Contains(DEVID_1STBOOT_MODE)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 1st-bootへ遷移した機器が他アプリのGUI中にVersionPrepareするので判定方法見直し
        /// <summary>
        /// True only when a normal-mode device's Name contains a COM name exactly equal to port.
        /// For example, a Name ending in "(COM7)" matches "COM7" but not "COM70", and an empty port
        /// never matches.
        /// </summary>
        private static bool ExistNormalModeDevice(string port)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(DEV_SEARCH_SCOPE, DEV_NORMAL_SEARCH_QUERY))
            {
                var col = searcher.Get();
                foreach (var elm in col)
                {
                    var pnpid = elm.Properties["PNPDeviceID"].Value as String;
                    if ((pnpid != null) && pnpid.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Contains(DEVID_NORMAL_MODE))
                    {
                        var name = elm.Properties["Name"].Value as String;
                        if (name != null)
                        {
                            // Takes the first COM<digits> run in the name; a name without one
                            // fails m.Success.
                            var m = System.Text.RegularExpressions.Regex.Match(name, @"COM[0-9]+");
                            if (m.Success && (m.Value == port))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Sends the first-boot command over the RX link, waits a fixed 3 s, then polls for the
        /// first-boot device every 200 ms for up to 30 s. Returns false when no link opens, the
        /// command errors, an exception occurs or the poll times out. The link is closed in every
        /// case.
        /// </summary>
        private bool Set1stBootMode()
        {
            RxUpdateCommunication rxObj = null;
            var result = false;
            try
            {
                rxObj = RxUpdateCommunication.GetOpendRxComObj();

                if (rxObj == null) { return result; }
                // Lets the RX object stop waiting when the update is cancelled.
                rxObj.CancelCheck = GetIsCancelled;

                var rtn = 0;
                var rxData = Array.Empty<byte>();
                rtn = rxObj.RxCommandSendReceive1Shot(OP_CODE.TX_SET_1ST_BOOT_MODE, ref rxData, null, REQUEST_DATATYPE.NONE, true);
                if (rtn != 0) { CallBackMessageLog.Message("[Set1stBootMode()]CommandSendReceiveError:"+rtn.ToString()); return result; }
                System.Threading.Thread.Sleep(3000);
                CallBackMessageLog.Message("[Set1stBootMode()]Wait 3sec for reboot.");

                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Restart();
                while (sw.ElapsedMilliseconds <= 30000)
                {
                    if (Exist1stBLModeDevice())
                    {
                        CallBackMessageLog.Message("[Set1stBootMode()]Exist1stBLModeDevice() is true!!");
                        return true;
                    }
                    System.Threading.Thread.Sleep(200);
                }



            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message("[Set1stBootMode()]Catch Exception :"+ex.Message);
            }
            finally { rxObj?.ClosePort(); }
            CallBackMessageLog.Message("[Set1stBootMode()]Finally return with false.");
            return result;
        }

        /// <summary>
        /// Writes imgInfo.data from ptInfo.stAddr in chunks that never cross a sector boundary and
        /// verifies each chunk by reading it back. It stops early with 1 on cancel, 307 on a failed
        /// write, 308 on a failed read and 309 on a mismatch. Example: a start of 0x1100 with 3000
        /// bytes gives chunks of 768 (up to 0x1400), 1024, 1024 and 184 bytes.
        /// </summary>
        private int TxUpdateCore(PartitionTableManage.PartTableEntry ptInfo, ImageInfoManage.ImageEntry imgInfo)
        {
            uint address;
            var size = (int)(imgInfo.size);
            var idx = 0;
            int length;
            var swLengthFlag = false;
            while (0 < size)
            {
                if (IsCancelled())
                {
                    return 1;     // キャンセル
                }
                // idx serves both as the offset from the partition start and as the index into the
                // image data.
                address = ptInfo.stAddr + (uint)idx;
                // Once the first chunk has brought the address to a boundary, every later chunk
                // starts aligned and takes up to a full sector.
                if (swLengthFlag || ((address & (SECTOR_SIZE - 1)) == 0))
                {  // 先頭がセクタにピッタリor一回下げてるのでセクタサイズで下げる
                    length = Math.Min(size, (int)SECTOR_SIZE);
                }
                else
                {
                    // For an unaligned start, the rest fits in one chunk if it stays in the same
                    // sector, e.g. 0x1100 with 300 bytes. Otherwise the chunk runs only to the
                    // next boundary, e.g. 0x1400 - 0x1100 = 768 bytes.
                    if ((address / SECTOR_SIZE) == ((address + size) / SECTOR_SIZE))
                    {   // 同じセクタに全部入る
                        length = size;
                    }
                    else
                    {
                        // 指定アドレスがおさまるセクタのアドレスまで下げる
                        length = (((int)address + (int)SECTOR_SIZE) & ~(int)(SECTOR_SIZE - 1)) - (int)address;
                    }
                    // Set after the first unaligned chunk so the aligned branch is taken from then
                    // on.
                    swLengthFlag = true;
                }
                // The slice holds exactly the chunk's bytes; WriteMemory may widen it to whole
                // sectors.
                if (!WriteMemory(address, imgInfo.data[idx..(idx + length)]))
                {
                    return 307;
                }
                var verifyBuf = new byte[length];
                if (!bhcObj.CmdReadMemory(address, (uint)length, ref verifyBuf))
                {
                    return 308;
                }
                // The comparison covers only the chunk's own bytes, not the neighbouring bytes
                // restored by read-modify-write.
                if (!verifyBuf.SequenceEqual(imgInfo.data[idx..(idx + length)]))
                {
                    return 309;
                }

                size -= length;
                idx += length;
            }
            return 0;
        }
        /// <summary>
        /// Both addr and buf.Length must be multiples of 4, else it returns false. ReadyRMW then
        /// widens an unaligned range to whole sectors. A failed erase or write, or an exception,
        /// gives false, possibly after some sectors were already rewritten.
        /// </summary>
        private bool WriteMemory(uint addr, byte[] buf)
        {
            var result = false;
            try
            {
                if ((((addr & (4 - 1)) != 0) || ((buf.Length & (4 - 1)) != 0)))
                {
                    return result;  // なおらない
                }

                // パーテーションテーブルを含むセクタはEraseの解放単位より小さいので
                // RMWにて対応する
                if (!ReadyRMW(ref addr, ref buf))
                {
                    return result;  // 更新準備に失敗したので終了
                }
                
                // After ReadyRMW succeeds, addr is sector-aligned and buf is a whole number of
                // sectors, so each pass erases one sector and writes exactly SECTOR_SIZE bytes.
                var size = (uint)buf.Length;
                uint srcIdx = 0;
                // Reused on each pass as the one-sector payload handed to the tool.
                var tmpBuf = new byte[SECTOR_SIZE];
                while (0 < size)
                {
                    // Each sector is erased just before it is written.
                    if (!blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdFlashEraseSector(addr, SECTOR_SIZE)))
                    {
                        return result;
                    }
                    Array.Copy(buf, srcIdx, tmpBuf, 0, SECTOR_SIZE);
                    if (!blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdWriteMemory(addr, tmpBuf)))
                    {
                        return result;
                    }
                    srcIdx += SECTOR_SIZE;
                    addr += SECTOR_SIZE;
                    size -= SECTOR_SIZE;
                }

                result = true;
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Reads the first and/or last sector from flash when either end of the range is unaligned.
        /// It overlays buf at its offset and returns the merged buffer, with addr moved down to the
        /// first sector. Example: addr 0x1100 with 768 bytes reads one sector at 0x1000, replaces
        /// bytes 256 to 1023, and returns addr 0x1000 with 1024 bytes. On a failed read or an
        /// exception it returns false, leaving addr and buf unchanged.
        /// </summary>
        private bool ReadyRMW(ref uint addr, ref byte[] buf)
        {
            var result = false;
            byte[]? prevSectorBuf = null;
            byte[]? lastSectorBuf = null;
            try
            {
                // 書き込み先頭アドレスがセクタ境界でない場合、
                // 最終セクタ直後がセクタ境界でない場合はRMW準備を行う
                var swRMWForPrevSector = (addr % SECTOR_SIZE) != 0;
                // True when the byte after the range is not on a boundary, so the tail of the last
                // sector must be kept.
                var swRMWForLastSector = (((addr + buf.Length) % SECTOR_SIZE) != 0);
                // Inclusive last byte, so a range ending exactly on a boundary stays in the
                // previous sector: 0x1100 + 768 - 1 = 0x13FF.
                var endAddr = (uint)(addr + buf.Length - 1);
                // 読み込みアラインメントを求める
                var prevSecAddr = (addr & SECTOR_MASK);
                var lastSecAddr = (endAddr & SECTOR_MASK);
                // オリジナルバッファの先頭格納位置を決める
                var orgBufFirstIdx = addr - prevSecAddr;
                // When both ends are aligned, buf already covers whole sectors and is used as is.
                if (!(swRMWForPrevSector || swRMWForLastSector))
                {  // RMW不要
                    return true;
                }

                // オリジナルが一つのセクタに収まっていた場合は、最後のセクタを処理する
                if (((orgBufFirstIdx + buf.Length) <= SECTOR_SIZE))
                {
                    // Inside one sector the first and last sectors coincide, so one read at
                    // prevSecAddr suffices and the second read is dropped.
                    swRMWForPrevSector = true;
                    swRMWForLastSector = false;
                }

                // 頭と尻を読んで送り出すバッファにしておく
                var rmwBuf = new byte[(lastSecAddr - prevSecAddr) + SECTOR_SIZE];
                // Sectors between the first and last are not read, because buf supplies all of
                // their bytes.
                if (swRMWForPrevSector)
                {
                    prevSectorBuf = new byte[SECTOR_SIZE];
                    if (!bhcObj.CmdReadMemory(prevSecAddr, SECTOR_SIZE, ref prevSectorBuf))
                    {
                        return false;   // 先頭のセクタ読み込みに失敗
                    }
                    Array.Copy(prevSectorBuf, 0, rmwBuf, 0, prevSectorBuf.Length);
                }
                if (swRMWForLastSector)
                {
                    lastSectorBuf = new byte[SECTOR_SIZE];
                    if (!bhcObj.CmdReadMemory(lastSecAddr, SECTOR_SIZE, ref lastSectorBuf))
                    {
                        return false;   // 最終セクタ読み込みに失敗
                    }
                    Array.Copy(lastSectorBuf, 0, rmwBuf, (int)(lastSecAddr - prevSecAddr), lastSectorBuf.Length);
                }
                // Copied last, so the new data overwrites the flash contents read into the edge
                // sectors.
                Array.Copy(buf, 0, rmwBuf, orgBufFirstIdx, buf.Length);

                // The ref parameters change only after every read has succeeded.
                addr = prevSecAddr;
                buf = rmwBuf;

                result = true;
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Polls every 500 ms, up to 60 times, for the normal-mode device and then for an RX link.
        /// Once a link opens, it asks for the firmware version up to five times. It succeeds only
        /// with a reply of at least 15 bytes, which is stored in version, and the link is closed on
        /// every path.
        /// </summary>
        private bool WaitReturnFromReset(ref byte[] version)
        {
            RxUpdateCommunication rxObj = null;
            var result = false;
            try
            {
                var chkPortName = HciCommunication.TargetPortName;
                for (var i = 0; i < 60; i++)
                {
                    System.Threading.Thread.Sleep(500);
                    // With no port recorded, each serial port name is tested. The first one
                    // hosting the normal-mode device is stored as the shared TargetPortName for
                    // later calls.
                    if (string.IsNullOrEmpty(chkPortName))
                    {   // 他デバイスの影響でExistNormalModeDevice(COMport)のはずが通常デバイスを喪失していると判定してるっぽい 2024.1.24
                        var portNames = System.IO.Ports.SerialPort.GetPortNames();
                        var foundExistDevice = false;
                        foreach (var name in portNames)
                        {
                            if (ExistNormalModeDevice(name))
                            {
                                HciCommunication.TargetPortName = name;
                                foundExistDevice = true;
                                break;
                            }
                        }
                        if (!foundExistDevice) { continue; }
                    }
                    else if (!ExistNormalModeDevice(chkPortName)) { continue; }

                    // A null result keeps polling. If it is still null after the last pass, the
                    // method fails.
                    rxObj = RxUpdateCommunication.GetOpendRxComObj();
                    if (rxObj != null) { break; }
                }
                if (rxObj == null) { return result; }

                // GetFirmWareVersionにて疎通と通常起動状態を確認する。
                rxObj.CancelCheck = GetIsCancelled;

                var rtn = 0;
                // Extra second before the first request once the link is open.
                System.Threading.Thread.Sleep(1000);
                var rxData = Array.Empty<byte>();
                var gotVersion = false;
                for (var i = 0; i < 5; i++)
                {
                    rtn = rxObj.RxCommandSendReceive1Shot(OP_CODE.TX_GET_FW_VER, ref rxData, null, REQUEST_DATATYPE.NONE, false);
                    // Code 857 uses up one of the five attempts and tries again; any other nonzero
                    // code fails at once.
                    if (rtn == 857)
                    {
                        continue;
                    }
                    else if (rtn != 0)
                    {
                        return result;
                    }
                    else
                    {
                        // A successful but short reply also uses up an attempt. The lifted
                        // comparison is false when rxData is null.
                        if (15 <= rxData?.Length)
                        {
                            gotVersion = true;
                            break;
                        }
                    }
                }
                if (gotVersion == false)
                {
                    return result;
                }

                version = rxData;
                result = true;
            }
            catch (Exception ex)
            {
                CallBackMessageLog.Message(ex.Message);
            }
            finally { rxObj?.ClosePort(); }
            return result;
        }

        #region 再送により2回目3回目NGとなると、blhost：リードコマンドFailでVersionPrepareNGが返される対応　2024/02/26
        // 再送対応を実施しているが、blhostに試行させたので永続的に制御したくない
        public bool BridgeSet1stBootMode() { return Set1stBootMode(); }
        /// <summary>
        /// This wrapper and the erase and reset wrappers return true only when the tool output
        /// contains "Success."; exceptions give false.
        /// </summary>
        public bool BridgeEraseAll()
        {
            var result = false;
            try
            {
                if (blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdFlashEraseAll()))
                {
                    result = true;
                }
            }
            catch (Exception) { }
            return result;
        }
        public bool BridgeEraseSector(uint addr, uint size)
        {
            var result = false;
            try
            {
                if (blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdFlashEraseSector(addr, size)))
                {
                    result = true;
                }
            }
            catch (Exception) { }
            return result;
        }
        /// <summary>
        /// A missing file returns false. Otherwise the whole file goes to WriteMemory, so its
        /// 4-byte alignment rule and sector read-modify-write apply.
        /// </summary>
        public bool BridgeWriteMemory(uint addr, string filename)
        {
            var result = false;
            try
            {
                var buf = default(byte[]);
                if (!System.IO.File.Exists(filename)) { return result; }
                using (var fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    var size = (int)fs.Length;
                    buf = new byte[size];
                    fs.Read(buf, 0, size);
                }
                result = WriteMemory(addr, buf);
            }
            catch (Exception) { }
            return result;
        }
        /// <summary>
        /// Unlike the other bridges, exceptions are not caught here.
        /// </summary>
        public bool BridgeReadMemory(uint addr, uint size, ref byte[] buf)
        {
            return bhcObj.CmdReadMemory(addr, size, ref buf);
        }
        public bool BridgeReset()
        {
            var result = false;
            try
            {
                if (blHost.blHostCommands.DidCmdSucceed(bhcObj.CmdReset()))
                {
                    result = true;
                }
            }
            catch (Exception) { }
            return result;
        }
        #endregion

        #region ToolControllerで動作にてTX以外の装置をオープンする場合のエラー対策　2024/09/03
        /// <summary>
        /// Ignores comName and always reports success.
        /// </summary>
        public bool BridgeTXModeChange(string comName)
        {
            return true;
        }
        #endregion
    }
}
