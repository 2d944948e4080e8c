using PCWidget.Communication;
using System.IO;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// PrivacyPolicyFromSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class PrivacyPolicyFromSettingView : UserControl
    {
        public PrivacyPolicyFromSettingView()
        {
            InitializeComponent();

            // The privacy policy downloaded from the server (the dialog opens only when it exists)
            if (File.Exists(EciaServerProtocol.PpDescriptionPath))
            {
                using Stream stream = File.OpenRead(EciaServerProtocol.PpDescriptionPath);
                TextField.Selection.Load(stream, System.Windows.DataFormats.Rtf);
            }
        }
    }
}
