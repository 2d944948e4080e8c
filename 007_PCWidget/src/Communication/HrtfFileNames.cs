using System.Windows;

using PCWidget.Model;

namespace PCWidget.Communication
{
    /// <summary>
    /// Static fields are initialised top to bottom. PersonalizeHkiFilePath reads the folder and
    /// base name declared above it, so those must stay first.
    /// </summary>
    public static class HrtfFileNames
    {
        public static readonly string PersonalizeBin = @"personalize";

        //--- for game industry demand START ---
        public static readonly string PersonalizeHki = @"personalize";
        //--- for game industry demand END ---

        public static readonly string HrtfPersonalizeFolderPath = @"INZONE_Hub_Data\HRTF_Personalize";

        //--- for game industry demand START ---
        public static readonly string PersonalizeHkiFilePath = HrtfPersonalizeFolderPath + @"\" + PersonalizeHki + HrtfFileExtensions.Hki;
        //--- for game industry demand END ---

        public static readonly string ModelSpecificBaFolderPath = @"INZONE_Hub_Data\HRTF_Default";

        public static readonly string WebView2UserFolderPath = @"UserProfileFolder\INZONEHub\Webbrowser";
    }
}
