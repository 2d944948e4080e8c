using PCWidget.Communication;
using System.IO;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// PrivacyPolicyFirstDisplay.xaml の相互作用ロジック
    /// </summary>
    public partial class PrivacyPolicyFirstDisplay : UserControl
    {
        public PrivacyPolicyFirstDisplay()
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
