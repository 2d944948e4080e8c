using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardDeviceSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardDeviceSettingsView : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeyboardDeviceSettingsView()
		{
			// The device settings are bound in XAML, with no code-behind logic.
			InitializeComponent();
		}
	}
}
