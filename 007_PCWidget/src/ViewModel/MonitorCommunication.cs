/*
 * Describes the connected monitors and the display topology. Each Monitor records a handle, a
 * collection index, a model number, two name parts, flags for which settings pages were read and a
 * variation number. From these it derives a region variant and a display name for app-sync.
 * MonitorCommunication holds the monitor and parameter collections along with the current
 * multi-monitor mode. IsValidIndex checks collection indices against MAX_MONITORS.
 */
namespace PCWidget.ViewModel
{
    #region Class MonitorCommunication
    public partial class MonitorCommunication
    {
        #region Class Monitor
        public class Monitor
        {
            public System.IntPtr Handle { get; set; } = System.IntPtr.Zero;
            /// <summary>
            /// -1 until assigned; IsValidIndex accepts -1 as well as 0 and 1.
            /// </summary>
            public int Index { get; set; } = -1;
            public int ModelNumber { get; set; } = 0;
            public string Name { get; set; }
            public string Name2nd { get; set; }
            public bool ReadPagePictureModeSettings { get; set; } = false;
            public bool ReadPageMonitorSettings { get; set; } = false;
            /// <summary>
            /// A public field, not a property; ModelVariationEnum maps it again on every read.
            /// </summary>
            public uint ModelVariationNumber = 0;

            public MODEL_VARIATION ModelVariationEnum
            {
                get
                {
                    // 1 gives EU, 2 gives JP and 3 gives USA; every other number, including the
                    // default 0, gives WW.
                    if (1 == ModelVariationNumber)
                    {
                        return MODEL_VARIATION.EU;
                    }
                    else if (2 == ModelVariationNumber)
                    {
                        return MODEL_VARIATION.JP;
                    }
                    else if (3 == ModelVariationNumber)
                    {
                        return MODEL_VARIATION.USA;
                    }
                    else
                    {
                        return MODEL_VARIATION.WW;
                    }
                }
            }

            public string NameForAppSync
            {
                get
                {
                    // With both parts set, a second part that already contains the first
                    // (case-sensitive) is used alone, and otherwise the two are joined with a
                    // space. Name "X" with Name2nd "X 2" gives "X 2"; Name "X" with Name2nd "Y"
                    // gives "X Y". An empty Name is contained in any string, so Name2nd comes back
                    // alone.
                    if (Name != null && Name2nd != null)
                    {
                        if (Name2nd.Contains(Name))
                        {
                            return Name2nd;
                        }
                        else
                        {
                            return Name + " " + Name2nd;
                        }
                    }

                    // With one part missing the other is used; with both null the result is
                    // NAME_MONITOR_DEVICE_NONE.
                    if (Name == null)
                    {
                        return (Name2nd == null) ? NAME_MONITOR_DEVICE_NONE : Name2nd;
                    }
                    else
                    {
                        return Name;
                    }
                }
            }
        }
        #endregion

        #region Field
        /// <summary>
        /// static readonly, so it is fixed once the type is loaded; IsValidIndex uses it as the
        /// exclusive upper bound.
        /// </summary>
        public static readonly int MAX_MONITORS = 2;  // 最大ディスプレイ数
        public DISPLAYCONFIG_TOPOLOGY_ID multiMonitorMode = DISPLAYCONFIG_TOPOLOGY_ID.NONE;
        public MonitorCollection monitorCollection = new MonitorCollection();
        public MonitorParamCollection monitorParamCollection = new MonitorParamCollection();
        #endregion

        #region Property
        public int ErrorCode { get; }
        public int MonitorNumberPrevious { get; }
        public int MonitorNumberCurrent { get; }
        #endregion


        #region 公開メソッド
        public DISPLAYCONFIG_TOPOLOGY_ID GetMultiMonitorMode()
        {
            return multiMonitorMode;
        }

        public System.IntPtr FromWindow(System.IntPtr hwnd)
        {
            return System.IntPtr.Zero;
        }

        public bool GetVCPFeature(
            int monitorCollectionIndex
            , byte vcpCode
            , ref uint currentValue
            , ref uint maxValue
            , bool eciaLog = true
        )
        {
            return false;
        }

        public bool SetVCPFeature(int monitorCollectionIndex, byte vcpCode, uint newValue)
        {
            return false;
        }

        // モニター情報の取得
        public bool CreateMonitorInfo()
        {
            return false;
        }

        // モニターの機能情報の取得
        public void GetVCPCodePagePictureModeSettings(MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {


        }

        // モニター設定の取得
        public void GetVCPCodePageMonitorSettings(MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {
        }

        // モニター入力の取得
        public void GetInputSourcesSettings(MonitorParamCollection monitorParamCollection, int monitorCollectionIndex)
        {
        }

        // インデックスの正当性を確認する
        public bool IsValidIndex(int index)
        {
            // -1 is accepted along with 0 to MAX_MONITORS - 1. With MAX_MONITORS at 2, -2 gives
            // false, -1, 0 and 1 give true, and 2 gives false.
            if (index < -1)
            {
                return false;
            }
            else if (MAX_MONITORS <= index)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
    #endregion
}
