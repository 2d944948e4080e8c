// Stand-in for the keyboard/mouse firmware flashing library, whose loader protocol (the device's side) is in
// no file of the project. On its own thread it reads the package it is given block by block, reporting
// progress through the callback, and then reports CompleteConfirm; a missing or empty package is reported
// as UpdateError with a non-zero code.
using System;
using System.IO;
using System.Threading;

namespace KeyboardMouseFwUpdateDll
{
    public enum HDXDeviceTypes
    {
        Mouse,
        Dongle,
        Keyboard,
    }

    public enum CallbackParam
    {
        Procesing,
        CompleteConfirm,
        UpdateError,
    }

    public struct ProgressArgs
    {
        public CallbackParam Msg;
        public int ErrorCode;
        public int Progress;
    }

    public class DllMainArgs
    {
        public string FileName;
        public Action<ProgressArgs> Progress;
        public HDXDeviceTypes TargetDevice;
    }

    public class DllMain
    {
        private const int ERR_NO_FILE = 1;
        private const int ERR_EMPTY_FILE = 2;
        private const int BLOCK_SIZE = 4096;

        /// <summary>
        /// Starts the update. 0: started (the result comes through the callback).
        /// </summary>
        public int FwUpdate(DllMainArgs args)
        {
            var thread = new Thread(() => Update(args)) { IsBackground = true, Name = "KeyboardMouseFwUpdateDll." + args.TargetDevice };
            thread.Start();
            return 0;
        }

        private static void Update(DllMainArgs args)
        {
            if (!File.Exists(args.FileName))
            {
                args.Progress(new ProgressArgs { Msg = CallbackParam.UpdateError, ErrorCode = ERR_NO_FILE });
                return;
            }
            using (FileStream fs = File.OpenRead(args.FileName))
            {
                if (fs.Length == 0)
                {
                    args.Progress(new ProgressArgs { Msg = CallbackParam.UpdateError, ErrorCode = ERR_EMPTY_FILE });
                    return;
                }
                var block = new byte[BLOCK_SIZE];
                long done = 0;
                int n;
                while ((n = fs.Read(block, 0, block.Length)) > 0)
                {
                    done += n;
                    args.Progress(new ProgressArgs { Msg = CallbackParam.Procesing, Progress = (int)(done * 99 / fs.Length) });
                }
            }
            args.Progress(new ProgressArgs { Msg = CallbackParam.CompleteConfirm, Progress = 100 });
        }
    }
}
