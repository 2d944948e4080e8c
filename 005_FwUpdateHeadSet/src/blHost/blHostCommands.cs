/*
 * Wraps the external bootloader tool. Each command builds a command line starting with the USB ID
 * selector, runs the tool through ExecBlHost and returns its standard output. DidCmdSucceed
 * decides success by looking for "Success." in that output. The byte-array CmdReadMemory parses
 * the hex dump after a "Successful response" line back into bytes. Empty output counts as failure
 * everywhere.
 */
using System;

namespace FwUpdate_HeadSet.blHost
{
    public class blHostCommands : blHostBase
    {
        /// <summary>
        /// CmdReset and CmdFlashEraseAll spell out this same prefix inline instead of using the
        /// constant.
        /// </summary>
        private const string CMN_HDR = "-u 0x054C,0x0E61 -- ";

        private blHostCommands() { }
        public blHostCommands(string blhostName)
        {
            TargetExeFileName = blhostName;
        }

        public string CmdReset()
        {
            string cmd = "-u 0x054C,0x0E61 -- reset";
            return ExecBlHost(cmd);
        }

        public string CmdGetProperty(int tag)
        {
            string cmd = $"{CMN_HDR}get-property {tag}";
            return ExecBlHost(cmd);
        }

        public string CmdSetProperty(int tag, int value)
        {
            string cmd = $"{CMN_HDR}set-property {tag} {value}";
            return ExecBlHost(cmd);
        }

        public string CmdReadMemory(uint addr, uint size, string outputFilename = null!)
        {
            // Address and size are formatted as lower-case hex with 0x, e.g. 0x1000 0x400 for one
            // sector at 0x1000.
            string cmd = $"{CMN_HDR}read-memory 0x{addr:x} 0x{size:x}";
            if (outputFilename != null)
            {
                // Quotes are stripped from the file name before it is wrapped in quotes.
                cmd = cmd + " \"" + outputFilename.Replace("\"", string.Empty) + "\"";
            }
            return ExecBlHost(cmd);
        }
        /// <summary>
        /// Fills buf only when exactly size bytes were parsed; otherwise it returns false and
        /// leaves buf untouched. Lines before "Successful response" are skipped, lines containing
        /// "%" are ignored, and parsing stops at "Completed!". A non-hex token, or a byte beyond
        /// size (its index error is caught), also gives false.
        /// </summary>
        public bool CmdReadMemory(uint addr, uint size, ref byte[] buf)
        {
            var result = false;
            string str = CmdReadMemory(addr, size);
            if ((string.IsNullOrEmpty(str)) || !DidCmdSucceed(str)) { return false; }
            int idx = 0;
            var dstBuf = new byte[size];
            string[] lines = str.Split(new string[] { "\r\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            var swDataLine = false;
            foreach (var line in lines)
            {
                if (swDataLine)
                {
                    if (line.Contains("Completed!"))
                    {
                        break;
                    }
                    if (!line.Contains('%'))
                    {
                        string[] tokens = line.Trim().Split(" ");
                        foreach (var token in tokens)
                        {
                            try
                            {
                                dstBuf[idx] = byte.Parse(token, System.Globalization.NumberStyles.HexNumber);
                                idx++;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    if (line.Contains("Successful response"))
                    {
                        swDataLine = true;
                    }
                }
            }
            if (idx == size)
            {
                buf = dstBuf;
                result = true;
            }
            return result;
        }

        public string CmdWriteMemory(uint addr, string srcFilename)
        {
            string cmd = $"{CMN_HDR}write-memory 0x{addr:x} \"{srcFilename?.Replace("\"", string.Empty)}\"";
            return ExecBlHost(cmd);
        }

        /// <summary>
        /// Sends the data inline as uppercase hex pairs between double braces, so one 1024-byte
        /// sector adds 2048 characters to the command line.
        /// </summary>
        public string CmdWriteMemory(uint addr, byte[] srcBuf)
        {
            string cmd = $"{CMN_HDR}write-memory 0x{addr:x}";
            cmd += " {{";
            foreach (var b in srcBuf)
            {
                cmd += b.ToString("X2");
            }
            cmd += "}}";
            return ExecBlHost(cmd);
        }

        public string CmdFlashEraseSector(uint addr, uint size)
        {
            string cmd = $"{CMN_HDR}flash-erase-region 0x{addr:x} 0x{size:x}";
            return ExecBlHost(cmd);
        }

        public string CmdFlashEraseAll()
        {
            string cmd = "-u 0x054C,0x0E61 -- flash-erase-all";
            return ExecBlHost(cmd);
        }

        /// <summary>
        /// Case-sensitive substring test on the raw tool output.
        /// </summary>
        public static bool DidCmdSucceed(string str)
        {
            return str.Contains("Success.");
        }
    }
}
