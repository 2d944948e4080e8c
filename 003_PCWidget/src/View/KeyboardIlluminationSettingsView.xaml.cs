using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardIlluminationSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardIlluminationSettingsView : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeyboardIlluminationSettingsView()
		{
			// The illumination settings are bound in XAML, with no code-behind logic.
			InitializeComponent();
		}
	}
}
