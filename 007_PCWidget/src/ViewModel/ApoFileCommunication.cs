/*
 * Keeps per-stream settings for game, chat and mic, built from ApoConstants paths in the
 * constructor, and turns UI actions into settings changes. Device selection writes the chosen
 * GUIDs into registry values under HKEY_LOCAL_MACHINE and then runs DeviceUpdater. Virtualizer and
 * EQ changes edit the current draft from DraftModel, call FileOutput.Output, and then apply the
 * draft.
 */
using System;
using Microsoft.Win32;                  // REG_SZ/REG_DWORD
using PCWidget.Model;                   // GetDraft/ApplyDraft
using System.IO;                        // File
using INZONEHub.AppShared.Utility;       // ヘルパー

namespace PCWidget.ViewModel;

/// <summary>
/// ドライバとのデータやり取りをする
/// </summary>
public class ApoFileCommunication
{
    public ApoFileParam gameParam;
    public ApoFileParam chatParam;
    public ApoFileParam micParam;

    public void SetDevice(string gameGuid, string micGuid)
    {
        // Chat follows the game device's GUID, so both render streams point at the same device.
        gameParam.deviceGuid = gameGuid;
        chatParam.deviceGuid = gameGuid;
        micParam.deviceGuid = micGuid;

        // The key is opened writable under HKEY_LOCAL_MACHINE, which normally needs administrator
        // rights. OpenSubKey returns null for a missing key and the ! only silences the warning,
        // so a missing key throws NullReferenceException on the next line.
        var regKey = Registry.LocalMachine.OpenSubKey(ApoSoundDeviceIdMemory.FxPropertiesPath, true)!;
        string lastRenderId = (string)regKey.GetValue(ApoSoundDeviceIdMemory.LastRenderCaptureKey, "")!;
        // The Last and Next values both receive the new game GUID.
        regKey.SetValue(ApoSoundDeviceIdMemory.LastRenderCaptureKey, gameGuid, RegistryValueKind.String);
        regKey.SetValue(ApoSoundDeviceIdMemory.NextRenderCaptureKey, gameGuid, RegistryValueKind.String);


        // The same two values are set on the capture side, using the mic GUID.
        regKey = Registry.LocalMachine.OpenSubKey(ApoSoundDeviceIdMemory.FxPropertiesMicPath, true)!;
        string lastCaptureId = (string)regKey.GetValue(ApoSoundDeviceIdMemory.LastRenderCaptureKey, "")!;
        regKey.SetValue(ApoSoundDeviceIdMemory.LastRenderCaptureKey, micGuid, RegistryValueKind.String);
        regKey.SetValue(ApoSoundDeviceIdMemory.NextRenderCaptureKey, micGuid, RegistryValueKind.String);

        DeviceUpdater updater = new DeviceUpdater();
        updater.UpdateMgr();
    }

    public ApoFileCommunication()
    {
        // Config paths join DataFolderPath and the file name with no separator added, so
        // DataFolderPath must end with one.
        gameParam = new ApoFileParam
        {
            driverPath = ApoConstants.GameFilePath,
            apoExePath = ApoConstants.GameApoExePath,
            apoConfigPath = $"{ApoConstants.DataFolderPath}{ApoConstants.GameApoConfigPath}"
        };

        // Chat reuses the game driver file but has its own APO program and config path.
        chatParam = new ApoFileParam
        {
            driverPath = ApoConstants.GameFilePath,   // 同じファイル
            apoExePath = ApoConstants.ChatApoExePath,
            apoConfigPath = $"{ApoConstants.DataFolderPath}{ApoConstants.ChatApoConfigPath}"
        };
        micParam = new ApoFileParam
        {
            driverPath = ApoConstants.MicFilePath,
            apoExePath = ApoConstants.MicApoExePath,
            apoConfigPath = $"{ApoConstants.DataFolderPath}{ApoConstants.MicApoConfigPath}"
        };
    }

    /// <summary>
    /// Model.Draftに丸めて更新する
    /// </summary>
    public void SetVirtualizer(bool enabled, bool personalized, string model)
    {
        var recent = DraftModel.GetDraft();
        recent.Virtualizer.Enabled = enabled;
        recent.Virtualizer.Personalized = personalized;
        // The model name is kept only when both flags are on; for example, enabled with
        // personalized off stores an empty name.
        recent.Virtualizer.PersonalizedModel = (enabled && personalized) ? model : "";

        FileOutput.Output();
        DraftModel.ApplyDraft(recent);
    }

    public void SetEqParameter(EqFcNum fc, int step)
    {
        var recent = DraftModel.GetDraft();
        // One step goes to the same band of all three streams, and (int)fc must be a valid index
        // into each EQ array.
        recent.Game.EQ[(int)fc] = step;
        recent.Chat.EQ[(int)fc] = step;
        recent.Mic.EQ[(int)fc] = step;

        FileOutput.Output();
        DraftModel.ApplyDraft(recent);
    }

    public int GetEqParameter(EqFcNum fc)
    {
        var recent = DraftModel.GetDraft();
        // Reads only the game array, since SetEqParameter writes the same step to chat and mic.
        return recent.Game.EQ[(int)fc];
    }

    /// <summary>
    /// These three are plain stored values; nothing in this class writes them to the draft or to
    /// files.
    /// </summary>
    public bool EqEnable { get; set; }

    public DRC DynamicRangeCompression { get; set; }

    public bool AutoGainControl { get; set; }

    /// <summary>
    /// ゲーム用の設定ファイルを出力する
    /// </summary>
    public void MakeGameYamlFile()
    {
        FileOutput.Output();
    }

    /// <summary>
    /// マイク用の設定ファイルを出力する
    /// </summary>
    public void MakeMicYamlFile()
    {
        // Makes the same call as MakeGameYamlFile; nothing here selects mic-only output.
        FileOutput.Output();
    }

    public static class EqParamTable
    {
        /// <summary>
        /// Each band table is one row of seven values, with columns named by EqTablePrmIndex: gain,
        /// Q, then b0, b1, b2, a1 and a2.
        /// </summary>
        public static readonly decimal[,] Table31_5 = { {-9.6M,1.25M, -0.00634765625M,-0.0126953125M, -0.00634765625M, 1.8616333007813M ,-0.88848876953125M } };
        public static readonly decimal[,] Table63   = { {-9.6M,1.25M,  0.00787353515625M, 0.0157470703125M, 0.00787353515625M, 1.685302734375M,-0.88861083984375M } };
        public static readonly decimal[,] Table125  = { {-9.6M,1.25M,  0.03125M, 0.0625M, 0.03125M, 1.8496704101563M, -0.88482666015625M} };
        public static readonly decimal[,] Table250  = { {-9.6M,1.25M,  0.12414550781250M, 0.24829101562500M, 0.12414550781250M, 1.8508911132813M, -0.87622070312500M } };
        public static readonly decimal[,] Table500  = { {-9.6M,1.25M,  0.49313354492188M, 0.98626708984375M, 0.49313354492188M, 1.8669433593750M,-0.87103271484375M } };
        public static readonly decimal[,] Table1000 = { {-9.6M,1.25M,  -0.18084716796875M,-0.36169433593750M, -0.18084716796875M, 1.6702270507813M, -0.86669921875000M } };
        public static readonly decimal[,] Table2000 = { {-9.6M, 1.25M, -0.18719482421875M,-0.37438964843750M, -0.18719482421875M, 1.6840820312500M,-0.87142944335938M } };
        public static readonly decimal[,] Table4000 = { {-9.6M, 1.25M, 0.95324707031250M, 1.90649414062500M , 0.95324707031250M ,1.7072143554688M,-0.87908935546875M } };
        public static readonly decimal[,] Table8000 = { {-9.6M, 1.25M, 3.84765625000000M, 7.69531250000000M , 3.84765625000000M ,1.7933349609375M, -0.87939453125000M } };
        public static readonly decimal[,] Table16000 = { {-9.6M, 1.25M,-23.57421875000000M, 47.14843750000000M, -23.57421875000000M, 1.7642822265625M,-0.87908935546875M} };

#pragma warning disable IDE0060
        /// <summary>
        /// Ignores step and returns 0, the only row that each table holds.
        /// </summary>
        public static int StepToIndex(int step)
        {
            return 0;
        }
#pragma warning restore IDE0060
    }

    public enum EqFcNum
    {
        /// <summary>
        /// The ten bands take values 0 to 9, matching the ten tables. The two reserved entries are
        /// 10 and 11, and fcNum is 12, the count of entries before it.
        /// </summary>
        fc31_5, fc63, fc125, fc250, fc500, fc1000, fc2000, fc4000, fc8000, fc16000, fcReserved1, fcReserved2, fcNum,
    };

#pragma warning disable CA1069
enum EqTablePrmIndex
{
    /// <summary>
    /// Values 0 to 6 index the seven columns of each EqParamTable row.
    /// </summary>
    idxGain, idxQ, idxB0, idxB1, idxB2, idxA1, idxA2
};
#pragma warning restore CA1069

};
